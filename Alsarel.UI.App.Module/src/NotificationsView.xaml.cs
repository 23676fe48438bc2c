using System.Windows.Controls;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.App.Module.Common.ViewModel;

namespace Alsarel.UI.App.Module
{
    /// <summary>
    /// Interaction logic for NotificationsView.xaml: the notices panel that the shell shows.
    /// </summary>
    public partial class NotificationsView : UserControl, INotificationsView
    {
        public NotificationsView()
        {
            InitializeComponent();
        }

        public INotificationsViewModel ViewModel
        {
            get { return DataContext as INotificationsViewModel; }
            set { DataContext = value; }
        }
    }
}
