/*
 * An album info view whose SetContext replaces its DataContext. SetSubView puts the given view
 * into the SubView content area and collapses selectedInfo while a sub view is present; passing
 * null clears the area and shows selectedInfo again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

using Alsarel.UI.ModePanel.Module.Common.ViewModel;
using Alsarel.UI.ModePanel.Module.Common.View;

namespace Alsarel.UI.ModePanel.Module.Info
{
	public partial class AlbumInfoView : UserControl, IAlbumInfoView
	{
		public AlbumInfoView()
		{
			this.InitializeComponent();
		}

		#region IInfoSubView Implementation

		public void SetContext(object newContext)
		{
			this.DataContext = newContext;
		}

		#endregion

        #region IInfoCompositeView Implementation

        public void SetSubView(object view)
        {
            SubView.Content = view;

            // The two areas are exclusive: SetSubView(x) collapses selectedInfo, and
            // SetSubView(null) makes it visible.
            selectedInfo.Visibility = (view == null)?Visibility.Visible:Visibility.Collapsed;
        }

        #endregion
    }
}
