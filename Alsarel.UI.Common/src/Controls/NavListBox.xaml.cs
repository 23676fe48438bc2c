/*
 * Lets the Space key keep routing as unhandled: the handler is registered with handledEventsToo,
 * so it runs even after ListBox marks the key handled, and then it clears Handled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Alsarel.UI.Common.Controls
{
    public class NavListBox : ListBox
    {
        public NavListBox()
        {
            AddHandler(KeyDownEvent, new RoutedEventHandler(HandleHandledKeyDown), true);
        }

        public void HandleHandledKeyDown(object sender, RoutedEventArgs e)
        {
            KeyEventArgs keyArgs = e as KeyEventArgs;

            if (keyArgs.Key == Key.Space)
            {
                keyArgs.Handled = false;
            }
        }
    }
}
