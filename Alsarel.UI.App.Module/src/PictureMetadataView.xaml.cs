/*
 * Code-behind for the picture metadata window, a WPF Window bound to its IPictureMetadataViewModel
 * through DataContext. ShowView blocks in ShowDialog and returns true once the window closes.
 */
using System.Windows;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.Common.Extension;

namespace Alsarel.UI.App.Module
{
    /// <summary>
    /// Interaction logic for PictureMetadataView.xaml
    /// </summary>
    public partial class PictureMetadataView : Window, IPictureMetadataView
    {
        public PictureMetadataView()
        {
            InitializeComponent();
        }

        public IPictureMetadataViewModel ViewModel
        {
            // Reads null while no view model is set, since as gives null for any other
            // DataContext.
            get { return DataContext as IPictureMetadataViewModel; }
            set { DataContext = value; }
        }

        public void CloseView()
        {
            Close();
        }

        public bool ShowView(object MyContext)
        {
            this.SetOwnerFrom(MyContext);
            ShowDialog();
            return true;
        }
    }
}
