using System.Windows;
using System.Windows.Controls;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.App.Module.Share;
using Alsarel.UI.Models;

namespace Alsarel.UI.App.Module
{
    /// <summary>
    /// Interaction logic for LoginView.xaml: the sign-in panel that the app and share views show
    /// while their login view model's ShowView is set.
    /// </summary>
    public partial class LoginView : UserControl, ILoginView
    {
        public LoginView()
        {
            InitializeComponent();
        }

        public ILoginViewModel ViewModel
        {
            get { return DataContext as ILoginViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// The view model signs in with the token that this puts into its FacebookToken.
        /// </summary>
        public bool LoginFacebook(string facebookLoginUri)
        {
            return ExternalLoginView.LoginFacebook(facebookLoginUri, this, ViewModel as IFacebookLoginViewModel);
        }

        /// <summary>
        /// A PasswordBox's password cannot be bound, so it is handed on at each change.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            LoginViewModel vm = ViewModel as LoginViewModel;
            if (vm != null)
            {
                vm.Password = passwordBox.Password;
            }
        }
    }
}
