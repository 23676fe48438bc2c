/*
 * Code-behind for the settings window, a WPF Window bound to its ISettingsViewModel through
 * DataContext. ShowView opens it modally and returns true once it closes.
 */
using System.Windows;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.Common.Extension;

namespace Alsarel.UI.App.Module
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : Window, ISettingsView
    {
        public SettingsView()
        {
            InitializeComponent();
        }

        public ISettingsViewModel ViewModel
        {
            get { return DataContext as ISettingsViewModel; }
            set { DataContext = value; }
        }

        public void CloseView()
        {
            Close();
        }

        public bool ShowView(object MyContext)
        {
            this.SetOwnerFrom(MyContext);
            // This blocks until the window closes, so the owner has to be set first.
            ShowDialog();
            return true;
        }
    }
}
