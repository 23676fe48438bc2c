/*
 * Code-behind for the mode panel that builds its XAML content and exposes its data context as an
 * IModePanelViewModel, which reads as null for any other type.
 */
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;

namespace Alsarel.UI.ModePanel.Module
{
    /// <summary>
    /// Interaction logic for ModePanelView.xaml
    /// </summary>
    public partial class ModePanelView : IModePanelView
    {
        public ModePanelView()
        {
            InitializeComponent();
        }

        public IModePanelViewModel ViewModel
        {
            get { return DataContext as IModePanelViewModel; }
            set { DataContext = value; }
        }

    }
}
