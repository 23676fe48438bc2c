/*
 * An info view for all events that does no work of its own; SetContext replaces its DataContext,
 * so every binding in its markup resolves against the object passed in.
 */
using System.Windows.Controls;
using System.Windows.Media.Effects;

using Alsarel.UI.ModePanel.Module.Common.ViewModel;
using Alsarel.UI.ModePanel.Module.Common.View;

namespace Alsarel.UI.ModePanel.Module.Info
{
    public partial class AllEventsInfoView : UserControl, IAllEventsInfoView
    {
        public AllEventsInfoView()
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
