/*
 * A device info view whose SetContext replaces its DataContext. Its only other logic handles a
 * release-notes hyperlink: it passes the link's address to the operating system instead of letting
 * WPF navigate.
 */
#region

using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Navigation;
using Alsarel.UI.ModePanel;
using Alsarel.UI.ModePanel.Module;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;

#endregion

namespace Alsarel.UI.ModePanel.Module.Info
{
	public partial class DeviceInfoView : UserControl, IDeviceInfoView
	{
		public DeviceInfoView()
		{
			this.InitializeComponent();
		}

		#region IInfoSubView Implementation

		public void SetContext(object newContext)
		{
			this.DataContext = newContext;
		}

		#endregion

		#region event handlers
        private void releaseNotesLink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The absolute URI is given to Process.Start, so the link opens outside this window.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops the Hyperlink from also trying to navigate inside
            // its own host.
            e.Handled = true;
        }
		#endregion
	}
}
