using System.Windows;
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.App.Module.Common.ViewModel.Export;
using Alsarel.UI.Common.Extension;

namespace Alsarel.UI.App.Module.Export
{
    /// <summary>
    /// Interaction logic for ExportMovieView.xaml
    /// </summary>
    public partial class ExportMovieView : Window, IExportMovieView
    {
        public ExportMovieView()
        {
            InitializeComponent();
        }

        public IExportMovieViewModel ViewModel
        {
            get { return DataContext as IExportMovieViewModel; }
            set { DataContext = value; }
        }

        public void CloseView()
        {
            Close();
        }

        /// <summary>
        /// Modal: the view model's caller reads ExportMovies as soon as this returns.
        /// </summary>
        public bool ShowView(object MyContext)
        {
            this.SetOwnerFrom(MyContext);
            ShowDialog();
            return true;
        }
    }
}
