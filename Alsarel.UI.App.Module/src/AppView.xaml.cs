using System.Windows.Controls;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.App.Module.Common.ViewModel;

namespace Alsarel.UI.App.Module
{
    /// <summary>
    /// Interaction logic for AppView.xaml: the body of a main window, which the shell shows.
    /// </summary>
    public partial class AppView : UserControl, IAppView
    {
        public AppView()
        {
            InitializeComponent();
        }

        public IAppViewModel ViewModel
        {
            get { return DataContext as IAppViewModel; }
            set { DataContext = value; }
        }
    }
}
