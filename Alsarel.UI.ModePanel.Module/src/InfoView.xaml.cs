/*
 * The main info view, whose ViewModel property is a typed view of DataContext. Assigning it sets
 * the binding context for the markup. Reading it returns null if the context is missing or not an
 * IInfoViewModel.
 */
#region

using System.Windows.Controls;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;

#endregion

namespace Alsarel.UI.ModePanel.Module
{
    /// <summary>
    /// Interaction logic for InfoView.xaml
    /// </summary>
    public partial class InfoView : UserControl, IInfoView
    {
        #region IInfoView Members

        public IInfoViewModel ViewModel
        {
            get { return DataContext as IInfoViewModel; }
            set { DataContext = value; }
        }

        #endregion

        #region Constructors

        public InfoView()
        {
            this.InitializeComponent();
        }

        #endregion
    }
}
