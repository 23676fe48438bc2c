/*
 * An info view for a single event with no logic of its own; SetContext replaces its DataContext,
 * which every binding in its markup then uses.
 */
using System.Windows.Controls;
using System.Windows.Media.Effects;

using Alsarel.UI.ModePanel.Module.Common.ViewModel;
using Alsarel.UI.ModePanel.Module.Common.View;

namespace Alsarel.UI.ModePanel.Module.Info
{
    public partial class EventInfoView : UserControl, IEventInfoView
    {
        public EventInfoView()
        {
            this.InitializeComponent();
        }

        #region IInfoSubView Implementation

        public void SetContext(object newContext)
        {
            this.DataContext = newContext;
        }

        #endregion

    }
}
