/*
 * An attached property makes a ListBoxItem scroll itself into view whenever it becomes selected:
 * setting it true subscribes to the item's Selected event, and setting it false unsubscribes. A
 * separate extension method, ScrollToCenterOfView, centres an item's container in the viewport. It
 * finds the ScrollContentPresenter and the IScrollInfo that does the scrolling, then sets offsets
 * that put the container's centre in the middle. If the container isn't generated yet, it falls
 * back to ScrollIntoView and retries once at Loaded priority. FindAncestor is a standalone
 * visual-tree walk upward.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace Alsarel.UI.Common.Behaviors
{
	public static class ListBoxItemIntoViewBehavior
	{
		/// <summary>
		/// The default is false, and the callback runs only when the value actually changes, so
		/// setting true twice does not subscribe the handler twice.
		/// </summary>
		public static readonly DependencyProperty IsBroughtIntoViewWhenSelectedProperty =
		DependencyProperty.RegisterAttached("IsBroughtIntoViewWhenSelected",
		typeof(bool), typeof(ListBoxItemIntoViewBehavior),
		new UIPropertyMetadata(false, OnIsBroughtIntoViewWhenSelectedChanged));

		public static bool GetIsBroughtIntoViewWhenSelected(ListBoxItem listBoxItem)
		{
			return (bool)listBoxItem.GetValue(IsBroughtIntoViewWhenSelectedProperty);
		}

		public static void SetIsBroughtIntoViewWhenSelected(ListBoxItem listBoxItem, bool value)
		{
			listBoxItem.SetValue(IsBroughtIntoViewWhenSelectedProperty, value);
		}

		static void OnIsBroughtIntoViewWhenSelectedChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
		{
			ListBoxItem item = depObj as ListBoxItem;
			if (item == null)
				return;

			// Guards the unboxing below against a non-bool value.
			if (e.NewValue is bool == false)
				return;

			if ((bool)e.NewValue)
				item.Selected += OnListBoxItemSelected;
			else
				item.Selected -= OnListBoxItemSelected;
		}

		static void OnListBoxItemSelected(object sender, RoutedEventArgs e)
		{
			// Only react to the Selected event raised by the ListBoxItem
			// whose IsSelected property was modified.  Ignore all ancestors
			// who are merely reporting that a descendant's Selected fired.
			if (!ReferenceEquals(sender, e.OriginalSource))
				return;

			ListBoxItem item = e.OriginalSource as ListBoxItem;
			if (item != null)
				item.BringIntoView();
		}

		/// <summary>
		/// The starting element itself is tested first, so an element that is already a T is
		/// returned unchanged; null comes back once the walk passes the visual root.
		/// </summary>
		public static T FindAncestor<T>(DependencyObject from) where T : class
		{
			if (from == null)
				return null;
			var candidate = from as T;
			return candidate ?? FindAncestor<T>(VisualTreeHelper.GetParent(from));
		}

		public static void ScrollToCenterOfView(this ItemsControl itemsControl, object item)
		{
			// Scroll immediately if possible
			if (!itemsControl.TryScrollToCenterOfView(item))
			{
				// Otherwise wait until everything is loaded, then scroll
				if (itemsControl is ListBox) ((ListBox)itemsControl).ScrollIntoView(item);
				// Loaded priority runs after layout, when ScrollIntoView has had a chance to
				// generate the container; the retry's result is ignored, so if it still fails
				// nothing more happens.
				itemsControl.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => itemsControl.TryScrollToCenterOfView(item)));
			}
		}

		static bool TryScrollToCenterOfView(this ItemsControl itemsControl, object item)
		{
			// Find the container
			var container = itemsControl.ItemContainerGenerator.ContainerFromItem(item) as UIElement;
			// No container means the item isn't generated, for example when it is virtualized
			// away, or isn't in this control.
			if (container == null) return false;
			// Find the ScrollContentPresenter
			ScrollContentPresenter presenter = null;
			// The walk stops at the ItemsControl so that only a presenter from this control's own
			// template is used, never one from an outer ScrollViewer.
			for (Visual v = container; v != null && v != itemsControl; v = VisualTreeHelper.GetParent(v) as Visual)
				if ((presenter = v as ScrollContentPresenter) != null) break;
			// With CanContentScroll false the presenter scrolls physically itself; otherwise the
			// scroller is the content, or the panel hosted by an ItemsPresenter, falling back to
			// the presenter.
			if (presenter == null) return false;
			// Find the IScrollInfo
			var scrollInfo =
			!presenter.CanContentScroll ? presenter :
			presenter.Content as IScrollInfo ??
			FirstVisualChild(presenter.Content as ItemsPresenter) as IScrollInfo ??
			presenter;
			// Compute the center point of the container relative to the scrollInfo
			Size size = container.RenderSize;
			// Adding the offsets turns a viewport-relative centre into an extent-relative one: a
			// centre at y 40 with VerticalOffset 300 becomes 340.
			Point center = container.TransformToAncestor((Visual)scrollInfo).Transform(new Point(size.Width / 2, size.Height / 2));
			center.Y += scrollInfo.VerticalOffset;
			center.X += scrollInfo.HorizontalOffset;
			// Adjust for logical scrolling
			if (scrollInfo is StackPanel || scrollInfo is VirtualizingStackPanel)
			{
				// Stack panels scroll logically in item units, so the item's centre along the
				// stacking axis is its index plus half: index 7 gives 7.5.
				double logicalCenter = itemsControl.ItemContainerGenerator.IndexFromContainer(container) + 0.5;
				Orientation orientation = scrollInfo is StackPanel ? ((StackPanel)scrollInfo).Orientation : ((VirtualizingStackPanel)scrollInfo).Orientation;
				if (orientation == Orientation.Horizontal)
					center.X = logicalCenter;
				else
					center.Y = logicalCenter;
			}
			// Scroll the center of the container to the center of the viewport
			if (scrollInfo.CanVerticallyScroll) scrollInfo.SetVerticalOffset(CenteringOffset(center.Y, scrollInfo.ViewportHeight, scrollInfo.ExtentHeight));
			if (scrollInfo.CanHorizontallyScroll) scrollInfo.SetHorizontalOffset(CenteringOffset(center.X, scrollInfo.ViewportWidth, scrollInfo.ExtentWidth));
			return true;
		}
		static double CenteringOffset(double center, double viewport, double extent)
		{
			// Clamps between 0 and extent minus viewport: with viewport 200 and extent 1000,
			// centre 340 gives 240, centre 950 gives 800, and centre 50 gives 0.
			return Math.Min(extent - viewport, Math.Max(0, center - viewport / 2));
		}
		static DependencyObject FirstVisualChild(Visual visual)
		{
			if (visual == null) return null;
			// Used to reach the items panel hosted inside an ItemsPresenter.
			if (VisualTreeHelper.GetChildrenCount(visual) == 0) return null;
			return VisualTreeHelper.GetChild(visual, 0);
		}
	}
}
