/*
 * An info view for all pictures. SetContext replaces its DataContext, and SetSubView places a sub
 * view in the SubView content area. selectedInfo is collapsed while a sub view is shown and
 * visible when null is passed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

using Alsarel.UI.ModePanel.Module.Common.ViewModel;
using Alsarel.UI.ModePanel.Module.Common.View;

namespace Alsarel.UI.ModePanel.Module.Info
{
	public partial class AllPicturesInfoView : UserControl, IAllPicturesInfoView
	{
		public AllPicturesInfoView()
		{
			this.InitializeComponent();
		}

		#region IInfoSubView Implementation

		public void SetContext(object newContext)
		{
			this.DataContext = newContext;
		}

		#endregion

        #region IInfoCompositeView Implementation

        public void SetSubView(object view)
        {
            SubView.Content = view;
            // When view is null, SubView is left empty and selectedInfo takes its place; any other
            // view hides selectedInfo.
            selectedInfo.Visibility = (view == null)?Visibility.Visible:Visibility.Collapsed;
        }

        #endregion

	}
}
