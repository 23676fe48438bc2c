/*
 * Code-behind for the presentation panel. Its only logic keeps the view model as the DataContext,
 * and the getter yields null when the context holds any other type.
 */
using System.Windows.Controls;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;

namespace Alsarel.UI.ModePanel.Module
{
    /// <summary>
    /// Interaction logic for PresentationView.xaml
    /// </summary>
    public partial class PresentationView : UserControl, IPresentationView
    {
        public PresentationView()
        {
            InitializeComponent();
        }

        public IPresentationViewModel ViewModel
        {
            get { return DataContext as IPresentationViewModel; }
            set { DataContext = value; }
        }
    }
}
