using System.Windows;
using Alsarel.UI.App.Module.Common.View.Import;
using Alsarel.UI.App.Module.Common.ViewModel.Import;
using Alsarel.UI.Common.Extension;

namespace Alsarel.UI.App.Module.Import
{
    /// <summary>
    /// Interaction logic for ImportImageView.xaml. A Window: the view model makes it the owner of
    /// its file dialog.
    /// </summary>
    public partial class ImportImageView : Window, IImportImageView
    {
        public ImportImageView()
        {
            InitializeComponent();
        }

        public IImportImageViewModel ViewModel
        {
            get { return DataContext as IImportImageViewModel; }
            set { DataContext = value; }
        }

        public void CloseView()
        {
            Close();
        }

        /// <summary>
        /// Modal: the caller reads ImportImages as soon as this returns.
        /// </summary>
        public bool ShowView(object MyContext)
        {
            this.SetOwnerFrom(MyContext);
            ShowDialog();
            return true;
        }
    }
}
