/*
 * Code-behind for a WPF window that lists picture thumbnails in PictureThumbs next to a text box
 * with a help-text overlay. ShowView gives the window an owner taken from the caller's context and
 * shows it, and ViewModel only reads and writes DataContext. The focus, text and mouse handlers
 * hide the help TextBlock while its box is focused or holds text, so each TextBox and its help
 * TextBlock must sit inside one shared Grid.
 */
using Alsarel.UI.App.Module.Common.View.Share;
using Alsarel.UI.App.Module.Common.ViewModel.Share;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Interfaces;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Alsarel.UI.App.Module.Share
{
    /// <summary>
    /// Interaction logic for Share500pxView.xaml
    /// </summary>
    public partial class Share500pxView : Window, IShare500pxView
    {
        public Share500pxView()
        {
            InitializeComponent();
            this.SetValue(DragDropHelper.IsDropWindowProperty, true);
        }

        public IShare500pxViewModel ViewModel
        {
            // The as cast yields null when DataContext is unset or holds another type.
            get { return this.DataContext as IShare500pxViewModel; }
            set { this.DataContext = value; }
        }

        public void CloseView()
        {
            this.Close();
        }

        public bool ShowView(object vmContext)
        {
            // vmContext must not be null; if its runtime type has no public property named View,
            // the window is shown with no owner.
            System.Reflection.PropertyInfo pinfo = vmContext.GetType().GetProperty("View");
            if (pinfo != null)
            {
                object obj = pinfo.GetValue(vmContext, null);
                // A View value that is null or not a Window leaves Owner unchanged.
                if (obj is Window)
                    Owner = obj as Window;
            }
            // Show returns at once, unlike ShowDialog, so the true result says nothing about what
            // the user did.
            Show();
            return true;
        }

        private void SelectAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            PictureThumbs.SelectAll();
        }

        void ListBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            PictureThumbs.UnselectAll();
        }

        void OnListBoxItemContainerFocused(object sender, RoutedEventArgs e)
        {
            var lbi = sender as ListBoxItem;
            // The sender is cast unchecked, so this handler must only be attached to ListBoxItem
            // containers.
            lbi.IsSelected = true;
        }

        void DescrBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBlock tb = GetHelpTextBlock(sender as DependencyObject);
            if (tb != null)
            {
                tb.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void DescrHelpTextBlock_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TextBox tb = GetHelpTextBox(sender as DependencyObject);
            if (tb != null)
            {
                tb.Focus();
            }
            TextBlock htb = sender as TextBlock;
            htb.Visibility = System.Windows.Visibility.Hidden;
        }

        private void descrText_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBlock tb = GetHelpTextBlock(sender as DependencyObject);
            if (tb != null)
            {
                TextBox box = GetHelpTextBox(sender as DependencyObject);
                if (box != null)
                {
                    // Example: leaving the box with length 0 shows the help text again, while
                    // leaving it with "a" keeps it hidden.
                    tb.Visibility = box.Text.Length > 0 ?
                        System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
                }
            }
        }

        private void descrText_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBlock tb = GetHelpTextBlock(sender as DependencyObject);
            if (tb != null)
            {
                tb.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private TextBlock GetHelpTextBlock(DependencyObject sender)
        {
            TextBlock tb = null;
            // Null when no Grid encloses the sender; otherwise whatever Utilities.FindVisualChild
            // finds under that Grid.
            Grid grid = Utilities.FindVisualParent<Grid>(sender);
            if (grid != null)
            {
                tb = Utilities.FindVisualChild<TextBlock>(grid);
            }
            return tb;
        }
        private TextBox GetHelpTextBox(DependencyObject sender)
        {
            TextBox tb = null;
            Grid grid = Utilities.FindVisualParent<Grid>(sender);
            if (grid != null)
            {
                tb = Utilities.FindVisualChild<TextBox>(grid);
            }
            return tb;
        }
    }
}
