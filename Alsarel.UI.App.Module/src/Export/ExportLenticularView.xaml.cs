using System.Windows;
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.App.Module.Common.ViewModel.Export;
using Alsarel.UI.Common.Extension;

namespace Alsarel.UI.App.Module.Export
{
    /// <summary>
    /// Interaction logic for ExportLenticularView.xaml
    /// </summary>
    public partial class ExportLenticularView : Window, IExportLenticularView
    {
        public ExportLenticularView()
        {
            InitializeComponent();
        }

        public IExportLenticularViewModel ViewModel
        {
            get { return DataContext as IExportLenticularViewModel; }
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
