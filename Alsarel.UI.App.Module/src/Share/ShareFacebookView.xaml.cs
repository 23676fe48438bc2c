/*
 * Code-behind for a WPF window that lets the user pick pictures from the PictureThumbs list and
 * type text in a box overlaid by a help TextBlock. The window exposes its DataContext as the view
 * model, and ShowView parents it to the View property of the given context before showing it
 * modelessly. Every help-text handler finds its partner control through the nearest enclosing
 * Grid, so the help TextBlock appears only while the box is unfocused and empty.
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
    /// Interaction logic for ShareFacebookView.xaml
    /// </summary>
    public partial class ShareFacebookView : Window, IShareFacebookView
    {
        public ShareFacebookView()
        {
            InitializeComponent();
            this.SetValue(DragDropHelper.IsDropWindowProperty, true);
        }

        public IShareFacebookViewModel ViewModel
        {
            // Null is returned if DataContext holds anything other than this view model type.
            get { return this.DataContext as IShareFacebookViewModel; }
            set { this.DataContext = value; }
        }

        public void CloseView()
        {
            this.Close();
        }

        public bool ShowView(object vmContext)
        {
            // GetType is called directly, so a null vmContext throws here.
            System.Reflection.PropertyInfo pinfo = vmContext.GetType().GetProperty("View");
            if (pinfo != null)
            {
                object obj = pinfo.GetValue(vmContext, null);
                if (obj is Window)
                    Owner = obj as Window;
            }
            // Non-modal: control returns to the caller before the window closes, and the method
            // reports true in every case.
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
            // Selecting on focus means moving through items by keyboard also selects them; a
            // sender that is not a ListBoxItem throws here.
            lbi.IsSelected = true;
        }

        void DescrBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBlock tb = GetHelpTextBlock(sender as DependencyObject);
            if (tb != null)
            {
                // Hidden keeps the TextBlock's layout space, so the box does not move when the
                // help text disappears.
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
            // The clicked TextBlock is hidden even when its Grid holds no TextBox to focus.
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
                    // Only an empty box (Text.Length 0) makes the help text visible again on
                    // leaving.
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
            // Returns null if no Grid is found above the sender.
            Grid grid = Utilities.FindVisualParent<Grid>(sender);
            if (grid != null)
            {
                tb = Utilities.FindVisualChild<TextBox>(grid);
            }
            return tb;
        }
    }
}
