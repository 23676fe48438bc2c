/*
 * Extension methods scroll a ListBox until the container for a data item is shown, and return that
 * ListBoxItem or null. Each public method first tries the container that already exists. Otherwise
 * its private backing method finds the virtualizing panel by a depth-first visual search and turns
 * the item into an index. It then has the panel realize that index and reads the new container.
 * The stack path works only when the items panel is MyVirtualizingStackPanel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Alsarel.UI.Common.Controls;

namespace Alsarel.UI.Common.Extension
{
    public static class BringIntoViewExtension
    {
        //Virtualizing Stack Panel Item
        public static ListBoxItem BringVSPItemIntoView(this ListBox listBox, object item)
        {
            var listBoxItem = (ListBoxItem)listBox.ItemContainerGenerator.ContainerFromItem(item);
            // Only a visible existing container returns early, and it is scrolled even then; an
            // invisible one goes through the index path below.
            if (listBoxItem != null && listBoxItem.IsVisible == true)
            {
                listBoxItem.BringIntoView();
                return listBoxItem;
            }
            return BringItemIntoView(listBox, item);
        }

        //Virtualizing Stack Panel Item Backing
        private static ListBoxItem BringItemIntoView(this ItemsControl container, object item)
        {
            // Only MyVirtualizingStackPanel or a subclass matches, so a plain
            // VirtualizingStackPanel takes the branch below, giving null for unrealized items.
            var virtualizingStackPanel = FindVisualChild<MyVirtualizingStackPanel>(container);

            if (virtualizingStackPanel == null)
            {
                var cachedSelectedListBoxItem = (ListBoxItem)container.ItemContainerGenerator.ContainerFromItem(item);
                if (cachedSelectedListBoxItem == null)
                {
                    return null;
                }
                cachedSelectedListBoxItem.BringIntoView();
                return cachedSelectedListBoxItem;
            }
            var desiredIndex = virtualizingStackPanel.GetItemIndex(item);
            // Invoke blocks until the call runs at ContextIdle, after pending higher-priority work
            // such as layout, so the container for the index exists before the next line reads it.
            virtualizingStackPanel.Dispatcher.Invoke(DispatcherPriority.ContextIdle, new Action<int>(virtualizingStackPanel.BringIntoViewWithIndex), desiredIndex);
            var listBoxItem = (ListBoxItem)container.ItemContainerGenerator.ContainerFromIndex(desiredIndex);
            if (listBoxItem != null)
            {
                listBoxItem.Dispatcher.Invoke(DispatcherPriority.ContextIdle, new Action(listBoxItem.BringIntoView));
            }
            return listBoxItem;
        }

        //Virtualizing Tile Panel Item
        public static ListBoxItem BringVTPItemIntoView(this ListBox listBox, object item)
        {
            var listBoxItem = (ListBoxItem)listBox.ItemContainerGenerator.ContainerFromItem(item);
            if (listBoxItem != null)
            {
                // Unlike the stack path, an existing container is returned whether visible or not,
                // and only an invisible one is asked to scroll.
                if (listBoxItem.IsVisible == false)
                {
                    listBoxItem.BringIntoView();
                }
                return listBoxItem;
            }
            return BringTileItemIntoView(listBox, item);
        }

        //Virtualizing Tile Panel Item Backing
        private static ListBoxItem BringTileItemIntoView(this ItemsControl container, object item)
        {
            var virtualizingTilePanel =
                FindVisualChild<VirtualizingTilePanel>(container);
            if (virtualizingTilePanel == null)
            {
                var listBoxItem = (ListBoxItem)container.ItemContainerGenerator.ContainerFromItem(item);
                if (listBoxItem == null)
                {
                    return null;
                }
                listBoxItem.BringIntoView();
                return listBoxItem;
            }
            var desiredIndex = virtualizingTilePanel.GetItemIndex(item);
            virtualizingTilePanel.Dispatcher.Invoke(DispatcherPriority.ContextIdle, new Action<int>(virtualizingTilePanel.BringIntoViewWithIndex), desiredIndex);
            var desiredListBoxItem = (ListBoxItem)container.ItemContainerGenerator.ContainerFromIndex(desiredIndex);
            if (desiredListBoxItem != null)
            {
                desiredListBoxItem.Dispatcher.Invoke(DispatcherPriority.ContextIdle, new Action(desiredListBoxItem.BringIntoView));
            }
            return desiredListBoxItem;
        }

        /// <summary>
        /// Pre-order depth-first search: each child is tested before its subtree, the first match
        /// wins, the root itself is never tested, and null means no match.
        /// </summary>
        private static T FindVisualChild<T>(this Visual visual) where T : Visual
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(visual); i++)
            {
                var child = (Visual)VisualTreeHelper.GetChild(visual, i);
                if (child == null)
                {
                    continue;
                }
                var correctlyTyped = child as T;
                if (correctlyTyped != null)
                {
                    return correctlyTyped;
                }
                var descendent = FindVisualChild<T>(child);
                if (descendent != null)
                {
                    return descendent;
                }
            }
            return null;
        }
    }

    public class MyVirtualizingStackPanel : VirtualizingStackPanel
    {
        public int GetItemIndex(object item)
        {
            // A null item gives 0; an item not found leaves i at the item count, e.g. 5 for five
            // items, one past the last index.
            var i = 0;
            if (item == null)
                return 0;
            var itemsControl = ItemsControl.GetItemsOwner(this);
            foreach (var obj in itemsControl.Items)
            {
                // Both sides are typed object, so this is reference equality: an equal but
                // distinct instance never matches.
                if (obj == item)
                    break;
                i++;
            }
            return i;
        }

        public void BringIntoViewWithIndex(int index)
        {
            // BringIndexIntoView is protected; this public wrapper lets the extension class pass
            // it as an Action<int>.
            BringIndexIntoView(index);
        }
    }
}
