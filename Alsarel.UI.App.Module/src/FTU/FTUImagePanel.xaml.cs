using System.Windows.Controls;
using Alsarel.UI.App.Module.Common.View.FTU;

namespace Alsarel.UI.App.Module.FTU
{
    /// <summary>
    /// Interaction logic for FTUImagePanel.xaml: a page of the tour that shows one picture.
    /// </summary>
    public partial class FTUImagePanel : UserControl, IFTUImagePanel
    {
        public FTUImagePanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The address of the picture.
        /// </summary>
        public string PanelImage
        {
            get { return panelImage.DataContext as string; }
            set { panelImage.DataContext = value; }
        }
    }
}
