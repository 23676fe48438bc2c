/*
 * Code-behind for a filter list area whose handlers do four things. The add-mask, add-effect and
 * operations buttons open their context menus anchored at the clicked button. Mouse-wheel input on
 * a list box is passed on to the element that contains it. A list selection change is stopped from
 * bubbling and handed to the view model of the nearest enclosing DepthFXToolbarView.
 * Bring-into-view requests from the effects list are swallowed.
 */
#region

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Alsarel.UI.Common.Controls;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;

#endregion

namespace Alsarel.UI.ModePanel.Module
{
	public partial class FilterContainerControl
	{
		public FilterContainerControl()
		{
			this.InitializeComponent();
		}

		private void ListBox_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			// forward parent
			if (!e.Handled)
			{
				// Marking the original event handled keeps the list box from consuming the wheel
				// itself, so only the copy raised on the parent below takes effect.
				e.Handled = true;

				// The copy keeps the original device, timestamp and delta and names the list box
				// as its source, so handlers further out see an ordinary wheel event.
				var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
				{
					RoutedEvent = UIElement.MouseWheelEvent,
					Source = sender
				};

				UIElement parent = ((Control)sender).Parent as UIElement;
				parent.RaiseEvent(eventArg);
			}
		}

		private void addMaskBtn_Click(object sender, RoutedEventArgs e)
		{
			// The placement target is set before opening so the menu appears next to the button.
			this.maskMenu.PlacementTarget = this.addMaskBtn;
			this.maskMenu.IsOpen = true;
		}

		private void addEffectBtn_Click(object sender, RoutedEventArgs e)
		{
			this.effectMenu.PlacementTarget = this.addEffectBtn;
			this.effectMenu.IsOpen = true;
		}

		private void opsBtn_Click(object sender, RoutedEventArgs e)
		{
			var button = sender as Button;
			if (null != button)
			{
				// The menu comes from whichever button was clicked, so one handler can serve any
				// button that carries a ContextMenu; a click on a button without one does nothing.
				var ctxMenu = button.ContextMenu;
				if (null != ctxMenu)
				{
					ctxMenu.PlacementTarget = button;
					ctxMenu.IsOpen = true;
				}
			}
		}

		private void dofRangeSlider_Loaded(object sender, RoutedEventArgs e)
		{
			var slider = sender as RangeSlider;
		}

		private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var box = sender as ListBox;

			if (null != box)
			{
				// stop bubble
				e.Handled = true;

				DepthFXToolbarView parentView = box.FindVisualParent<DepthFXToolbarView>();
				if (null != parentView)
				{
					var viewModel = parentView.DataContext as IDepthFXToolbarViewModel;

					// A null selection, or an item that is not a ModelBase, reaches
					// UpdateSelection as null.
					Alsarel.UI.Common.ModelBase selected = null;
					if (null != box.SelectedItem)
					{
						selected = box.SelectedItem as Alsarel.UI.Common.ModelBase;
					}
					viewModel.UpdateSelection(selected);
				}
			}
		}

		// this prevents scrollviewer from thinking the selected thumbnail should be scrolled within the thumbnail area to
		// bring the focus 1st so fully visible.  The list box handles it correctly
		private void fxDataList_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
		{
			e.Handled = true;
		}
	}
}
