/*
 * Code-behind for the help window, a WPF Window bound to its IHelpViewModel through DataContext.
 * ShowView opens it modally and returns true only after it closes; CloseView ends the dialog.
 */
using System.Windows;
using Alsarel.UI.App.Module.Common.View.Help;
using Alsarel.UI.App.Module.Common.ViewModel.Help;
using Alsarel.UI.Common.Extension;

namespace Alsarel.UI.App.Module.Help
{
    /// <summary>
    /// Interaction logic for HelpView.xaml
    /// </summary>
    public partial class HelpView : Window, IHelpView
    {
        public HelpView()
        {
            InitializeComponent();
        }

        public IHelpViewModel ViewModel
        {
            // Gives null until a help view model is assigned.
            get { return DataContext as IHelpViewModel; }
            set { DataContext = value; }
        }

        public void CloseView()
        {
            Close();
        }

        public bool ShowView(object MyContext)
        {
            this.SetOwnerFrom(MyContext);
            ShowDialog();
            return true;
        }
    }
}
