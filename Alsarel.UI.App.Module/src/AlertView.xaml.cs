/*
 * Code-behind for the alert dialog, a WPF Window whose DataContext holds its IAlertViewModel.
 * ShowView opens it modally, optionally at a fixed width, and returns true once it closes;
 * CloseView closes it. Hyperlinks in its content open their address through a new process.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;
using Alsarel.UI.Models;
using Alsarel.UI.Common.Extension;

namespace Alsarel.UI.App.Module
{
    /// <summary>
    /// Interaction logic for AlertView.xaml
    /// </summary>
    public partial class AlertView : Window, IAlertView
    {
        public AlertView()
        {
            InitializeComponent();
        }

        public IAlertViewModel ViewModel
        {
            get { return DataContext as IAlertViewModel; }
            set { DataContext = value; }
        }

        public void CloseView()
        {
            Close();
        }

        /// <summary>
        /// Modal: the caller reads SelectResult as soon as this returns.
        /// </summary>
        public bool ShowView(object MyContext)
        {
            this.SetOwnerFrom(MyContext);
            ShowDialog();
            return true;
        }

        public bool ShowView(object MyContext, bool useLargeDialog)
        {
            if (useLargeDialog)
            {
                // Equal minimum and maximum fix the width at 640 device-independent units and
                // leave the height alone.
                MinWidth = MaxWidth = 640;
            }
            return ShowView(MyContext);
        }

        private void Link_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops the link's own navigation from going any further.
            e.Handled = true;
        }
    }
}
