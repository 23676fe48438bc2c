using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Navigation;
using Alsarel.UI.Models;

namespace Alsarel
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : Window, IAboutView
    {
        public AboutView()
        {
            InitializeComponent();
            alsarelIncLogo.Source = (System.Windows.Media.ImageSource)Alsarel.UI.Common.Behaviors.Utilities.GetUriImageSource(Alsarel.Resources.Common.Properties.Resources.AlsarelLogoAbout);
        }

        public IAboutViewModel ViewModel
        {
            get { return DataContext as IAboutViewModel; }
            set { DataContext = value; }
        }

        public void CloseView()
        {
            Close();
        }

        /// <summary>
        /// Show the About dialog to the user
        /// </summary>
        public bool ShowView(object vmContext)
        {
            // vmContext must not be null. Any context with a readable "View" property holding a
            // Window becomes the dialog's owner. Otherwise the dialog opens without an owner.
            PropertyInfo pInfo = vmContext.GetType().GetProperty("View");
            if (pInfo != null)
            {
                object objOwner = pInfo.GetValue(vmContext, null);
                if (objOwner is Window)
                {
                    this.Owner = objOwner as Window;
                }
            }

            // Blocks until the dialog closes. The method returns true whatever the dialog result.
            ShowDialog();

            return true;
        }

        /// <summary>
        /// Opens the clicked link and closes the About dialog
        /// </summary>
        private void Link_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // OriginalString keeps file paths such as "<program folder>\Legal\..." unchanged, so the shell
            // opens them with the associated application.
            Process.Start(new ProcessStartInfo(e.Uri.OriginalString));
            e.Handled = true;
            // Closing goes through the view model, which calls back into CloseView.
            ViewModel.Close();
        }
    }
    
}
