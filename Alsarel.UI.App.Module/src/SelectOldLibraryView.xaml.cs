using System.Windows;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.Common.Extension;

namespace Alsarel.UI.App.Module
{
    /// <summary>
    /// Interaction logic for SelectOldLibraryView.xaml. A Window: the view model makes it the
    /// owner of its folder browser.
    /// </summary>
    public partial class SelectOldLibraryView : Window, ISelectOldLibraryView
    {
        public SelectOldLibraryView()
        {
            InitializeComponent();
        }

        public ISelectOldLibraryViewModel ViewModel
        {
            get { return DataContext as ISelectOldLibraryViewModel; }
            set { DataContext = value; }
        }

        public void CloseView()
        {
            Close();
        }

        /// <summary>
        /// Modal; the result is the view model's, which its commands set before closing.
        /// </summary>
        public bool ShowView(object MyContext)
        {
            this.SetOwnerFrom(MyContext);
            ShowDialog();
            return ViewModel.SelectResult;
        }
    }
}
