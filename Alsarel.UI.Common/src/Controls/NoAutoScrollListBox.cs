using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Alsarel.UI.Common.Controls
{
    /// <summary>
    /// A list box that does not scroll an item into view when the item is selected or focused, and
    /// whose selection can be replaced in one call.
    /// </summary>
    public class NoAutoScrollListBox : ListBox
    {
        public NoAutoScrollListBox()
        {
            AddHandler(FrameworkElement.RequestBringIntoViewEvent, new RequestBringIntoViewEventHandler(OnItemRequestBringIntoView));
        }

        /// <summary>
        /// Selects exactly the given items; null clears the selection.
        /// </summary>
        public void UpdateSelections(IList<object> selectedItems)
        {
            if (selectedItems == null)
            {
                UnselectAll();
            }
            else
            {
                SetSelectedItems(selectedItems);
            }
        }

        private void OnItemRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            if (e.OriginalSource is ListBoxItem)
            {
                e.Handled = true;
            }
        }
    }
}
