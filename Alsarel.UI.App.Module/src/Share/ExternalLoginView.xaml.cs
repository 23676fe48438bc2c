using System;
using System.Windows;
using System.Windows.Navigation;
using Alsarel.UI.App.Module.Common.View.Share;
using Alsarel.UI.App.Module.Common.ViewModel.Share;
using Alsarel.UI.Models;

namespace Alsarel.UI.App.Module.Share
{
    /// <summary>
    /// Interaction logic for ExternalLoginView.xaml. Shown modally by the caller; it opens the
    /// view model's login page and closes once the view model recognises a page as the answer.
    /// </summary>
    public partial class ExternalLoginView : Window, IExternalLoginView
    {
        public ExternalLoginView()
        {
            InitializeComponent();
        }

        public IExternalLoginViewModel ViewModel
        {
            get { return DataContext as IExternalLoginViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Signs in to Facebook in a login window over the given element's window and hands the
        /// token to the target view model; true when the user signed in.
        /// </summary>
        internal static bool LoginFacebook(string facebookLoginUri, DependencyObject ownerElement, IFacebookLoginViewModel target)
        {
            LoginFacebookViewModel loginVM = new LoginFacebookViewModel { LoginUri = facebookLoginUri };
            ExternalLoginView view = new ExternalLoginView { ViewModel = loginVM };
            view.Owner = Window.GetWindow(ownerElement);
            view.ShowDialog();
            if (loginVM.LoginResult && target != null)
            {
                target.FacebookToken = loginVM.AccessToken;
            }
            return loginVM.LoginResult;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            loginBrowser.Navigate(new Uri(ViewModel.LoginUri));
        }

        private void LoginBrowser_Navigated(object sender, NavigationEventArgs e)
        {
            if (ViewModel.ParseResponse(e.Uri))
            {
                Close();
            }
        }
    }
}
