using System.Windows;
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.App.Module.Common.ViewModel.Export;
using Alsarel.UI.Common.Extension;

namespace Alsarel.UI.App.Module.Export
{
    /// <summary>
    /// Interaction logic for EditCopyView.xaml
    /// </summary>
    public partial class EditCopyView : Window, IEditCopyView
    {
        public EditCopyView()
        {
            InitializeComponent();
        }

        public IEditCopyViewModel ViewModel
        {
            get { return DataContext as IEditCopyViewModel; }
            set { DataContext = value; }
        }

        public void CloseView()
        {
            Close();
        }

        /// <summary>
        /// Modal: the view model's caller reads SelectedOption as soon as this returns.
        /// </summary>
        public bool ShowView(object MyContext)
        {
            this.SetOwnerFrom(MyContext);
            ShowDialog();
            return true;
        }
    }
}
