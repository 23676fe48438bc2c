using System.Windows;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.App.Module.Share;
using Alsarel.UI.Models;
using Alsarel.UI.Common.Extension;

namespace Alsarel.UI.App.Module
{
    /// <summary>
    /// Interaction logic for SharePicsView.xaml
    /// </summary>
    public partial class SharePicsView : Window, ISharePicsView
    {
        public SharePicsView()
        {
            InitializeComponent();
        }

        public ISharePicsViewModel ViewModel
        {
            get { return DataContext as ISharePicsViewModel; }
            set { DataContext = value; }
        }

        public void CloseView()
        {
            Close();
        }

        /// <summary>
        /// Modeless, like the other share windows: the share goes on while the user works.
        /// </summary>
        public bool ShowView(object MyContext)
        {
            this.SetOwnerFrom(MyContext);
            Show();
            return true;
        }

        public bool LoginFacebook(string facebookLoginUri)
        {
            return ExternalLoginView.LoginFacebook(facebookLoginUri, this, ViewModel as IFacebookLoginViewModel);
        }

        /// <summary>
        /// What the user typed or picked in the story box names a new story.
        /// </summary>
        public string GetNewWebStoryName()
        {
            return titleText.Text;
        }

        /// <summary>
        /// The description hint shows while a new story is being made.
        /// </summary>
        public void UpdateHelpText(bool bShouldShow)
        {
            descrhelpTextBlock.Visibility = bShouldShow ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
