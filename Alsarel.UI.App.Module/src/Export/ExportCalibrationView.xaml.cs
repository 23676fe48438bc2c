using System.Windows;
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.App.Module.Common.ViewModel.Export;
using Alsarel.UI.Common.Extension;

namespace Alsarel.UI.App.Module.Export
{
    /// <summary>
    /// Interaction logic for ExportCalibrationView.xaml
    /// </summary>
    public partial class ExportCalibrationView : Window, IExportCalibrationView
    {
        public ExportCalibrationView()
        {
            InitializeComponent();
        }

        public IExportCalibrationViewModel ViewModel
        {
            get { return DataContext as IExportCalibrationViewModel; }
            set { DataContext = value; }
        }

        public void CloseView()
        {
            Close();
        }

        /// <summary>
        /// Modal: the view model's caller reads ExportCalibrationData as soon as this returns.
        /// </summary>
        public bool ShowView(object MyContext)
        {
            this.SetOwnerFrom(MyContext);
            ShowDialog();
            return true;
        }
    }
}
