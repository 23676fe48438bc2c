using System.Windows.Controls;
using Alsarel.UI.App.Module.Common.View.Help;
using Alsarel.UI.App.Module.Common.ViewModel.Help;

namespace Alsarel.UI.App.Module.Help
{
    /// <summary>
    /// Interaction logic for ContextHelpView.xaml: the context help of the picture page, shown in
    /// the app view while the context help view model holds it.
    /// </summary>
    public partial class ContextHelpView : UserControl, IPicturePageContextHelp
    {
        public ContextHelpView()
        {
            InitializeComponent();
        }

        public IContextHelpViewModel ViewModel
        {
            get { return DataContext as IContextHelpViewModel; }
            set { DataContext = value; }
        }
    }
}
