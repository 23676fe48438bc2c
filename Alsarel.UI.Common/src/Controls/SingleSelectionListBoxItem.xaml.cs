namespace Alsarel.UI.Common.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

 
        /// <summary>
        /// A list item that ignores mouse-enter while the left button is down, so dragging across
        /// items does not move the selection.
        /// </summary>
        public class SingleSelectionListBoxItem : ListBoxItem
    {
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            var parentListBox = ItemsControl.ItemsControlFromItemContainer(this) as ListBox;

            // only enable mouse entry highlighting if no item is pressed 
            // -> prevents switching selection while drag is in progress
            if (IsMouseOver && parentListBox != null && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // Skipping the base call suppresses the hover-driven selection change for this
                // entry.
                return;
            }

            base.OnMouseEnter(e);
            
        }
    }
}
