using System.Windows.Controls;
using Alsarel.UI.App.Module.Common.View.FTU;

namespace Alsarel.UI.App.Module.FTU
{
    /// <summary>
    /// Interaction logic for FTUPanel3.xaml: the page of the tour with text of its own.
    /// </summary>
    public partial class FTUPanel3 : UserControl, IFTUPanel3
    {
        public FTUPanel3()
        {
            InitializeComponent();
        }
    }
}
