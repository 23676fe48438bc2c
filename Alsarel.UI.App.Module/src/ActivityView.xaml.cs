using System.Windows.Controls;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.App.Module.Common.ViewModel;

namespace Alsarel.UI.App.Module
{
    /// <summary>
    /// Interaction logic for ActivityView.xaml: the activity panel that the shell shows.
    /// </summary>
    public partial class ActivityView : UserControl, IActivityView
    {
        public ActivityView()
        {
            InitializeComponent();
        }

        public IActivityViewModel ViewModel
        {
            get { return DataContext as IActivityViewModel; }
            set { DataContext = value; }
        }
    }
}
