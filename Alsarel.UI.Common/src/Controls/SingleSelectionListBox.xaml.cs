namespace Alsarel.UI.Common.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The single selection list box.
    /// </summary>
        public class SingleSelectionListBox : ListBox
    {
        /// <summary>
        /// The get container for item override.
        /// </summary>
        /// <returns>
        /// The <see cref="DependencyObject"/>.
        /// </returns>
        protected override DependencyObject GetContainerForItemOverride()
        {          
            // Every generated container uses the item type that blocks hover selection while the
            // button is held.
            return new SingleSelectionListBoxItem();
        }
    }
}
