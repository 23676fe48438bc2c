using System.Windows;
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.App.Module.Common.ViewModel.Export;
using Alsarel.UI.Common.Extension;

namespace Alsarel.UI.App.Module.Export
{
    /// <summary>
    /// Interaction logic for ExportImageView.xaml
    /// </summary>
    public partial class ExportImageView : Window, IExportImageView
    {
        public ExportImageView()
        {
            InitializeComponent();
        }

        public IExportImageViewModel ViewModel
        {
            get { return DataContext as IExportImageViewModel; }
            set { DataContext = value; }
        }

        public void CloseView()
        {
            Close();
        }

        /// <summary>
        /// Modal: the view model's caller reads ExportImages as soon as this returns.
        /// </summary>
        public bool ShowView(object MyContext)
        {
            this.SetOwnerFrom(MyContext);
            ShowDialog();
            return true;
        }
    }
}
