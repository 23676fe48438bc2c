using System.Windows;
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.App.Module.Common.ViewModel.Export;
using Alsarel.UI.Common.Extension;

namespace Alsarel.UI.App.Module.Export
{
    /// <summary>
    /// Interaction logic for ExportTimelapseView.xaml
    /// </summary>
    public partial class ExportTimelapseView : Window, IExportTimelapseView
    {
        public ExportTimelapseView()
        {
            InitializeComponent();
        }

        public IExportTimelapseViewModel ViewModel
        {
            get { return DataContext as IExportTimelapseViewModel; }
            set { DataContext = value; }
        }

        public void CloseView()
        {
            Close();
        }

        /// <summary>
        /// Modal: the view model's caller reads ExportMovie as soon as this returns.
        /// </summary>
        public bool ShowView(object MyContext)
        {
            this.SetOwnerFrom(MyContext);
            ShowDialog();
            return true;
        }

        /// <summary>
        /// Keeps the frame being played in sight in the frame list.
        /// </summary>
        public void UpdatePlayhead()
        {
            if (ViewModel != null && ViewModel.CurrentPicture != null)
            {
                framesList.ScrollIntoView(ViewModel.CurrentPicture);
            }
        }
    }
}
