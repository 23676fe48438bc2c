using System.Windows.Controls;
using Alsarel.UI.App.Module.Common.View.Help;

namespace Alsarel.UI.App.Module.Help
{
    /// <summary>
    /// Interaction logic for CalibrationHelpView.xaml: the help panel on calibration data.
    /// </summary>
    public partial class CalibrationHelpView : UserControl, ICalibrationHelp
    {
        public CalibrationHelpView()
        {
            InitializeComponent();
        }
    }
}
