/*
 * Holds a WPF window where the user enters a title and a description and picks picture thumbnails
 * to share. Its view model lives in DataContext. Placeholder help text blocks over the title and
 * description boxes are hidden while their box has focus or text, and shown again when focus
 * leaves an empty box. The description handlers find their help block and text box by walking up
 * to the enclosing Grid. The title handlers use named fields directly. ShowView opens the window
 * modelessly and can attach an owner window taken from the caller's context.
 */
namespace Alsarel.UI.App.Module.Share
{
    using Alsarel.UI.App.Module.Common.View.Share;
    using Alsarel.UI.App.Module.Common.ViewModel.Share;
    using Alsarel.UI.Common.Behaviors;
    using Alsarel.UI.Common.Interfaces;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Alsarel.UI.Common.Controls;

    public partial class ShareAlsarelView : Window, IShareAlsarelView, IPopupView
    {
        public ShareAlsarelView()
        {
            this.InitializeComponent();
            // The logo element exists only after InitializeComponent, so its image source is set
            // here rather than before.
            this.alsarelIncLogo.Source = Utilities.GetUriImageSource(Alsarel.Resources.Common.Properties.Resources.AlsarelLogoShare);  
        }

        /// <summary>
        /// Reads DataContext with "as", so this returns null when DataContext holds an object of
        /// another type.
        /// </summary>
        public IShareAlsarelViewModel ViewModel
        {
            get
            {
                return DataContext as IShareAlsarelViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        public void CloseView()
        {
            this.Close();
        }

        /// <summary>
        /// By reflection, any context with a public property named View whose value is a Window
        /// becomes the owner. Otherwise the window opens without an owner. Show returns at once,
        /// and the method returns true in every case.
        /// </summary>
        public bool ShowView(object vmContext)
        {
            var owner = vmContext.GetType().GetProperty("View");
            if (owner != null)
            {
                var ownerWindow = owner.GetValue(vmContext, null);
                if (ownerWindow is Window)
                {
                    this.Owner = ownerWindow as Window;
                }

            }
            this.Show();
            return true;
        }

        #region IShareAlsarelView Members

        /// <summary>
        /// Passing false always hides the description hint. Passing true shows it only when
        /// descrText is empty; for example, text "a" gives Hidden.
        /// </summary>
        public void UpdateHelpText(bool bShouldShow)
        {
            if (!bShouldShow)
            {
                this.descrhelpTextBlock.Visibility = Visibility.Hidden;

            }
            else
            {
                this.descrhelpTextBlock.Visibility = (this.descrText.Text.Length > 0 ? Visibility.Hidden : Visibility.Visible);
            }
        }

        #endregion

        private void SelectAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.PictureThumbs.SelectAll();
        }

        private void ListBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.PictureThumbs.UnselectAll();
        }

        /// <summary>
        /// Focusing an item container selects that item, so keyboard focus and selection move
        /// together.
        /// </summary>
        private void OnListBoxItemContainerFocused(object sender, RoutedEventArgs e)
        {
            (sender as ListBoxItem).IsSelected = true;
        }

        /// <summary>
        /// Any text change hides the hint, even when the change leaves the box empty. LostFocus
        /// restores it later.
        /// </summary>
        private void DescrBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var b = GetHelpTextBlock(sender as DependencyObject);

            if (b != null)
            {
                b.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// A click on the placeholder is passed on as focus to the TextBox in the same Grid, so the
        /// user can type where the hint was.
        /// </summary>
        private void DescrHelpTextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var b = GetHelpTextBox(sender as DependencyObject);

            if (b != null)
            {
                b.Focus();
            }

            (sender as TextBlock).Visibility = Visibility.Hidden;
        }

        #region descrText
        /// <summary>
        /// The visibility changes only when both the help block and the text box are found;
        /// otherwise it is left as it was.
        /// </summary>
        private void descrText_LostFocus(object sender, RoutedEventArgs e)
        {
            var b = GetHelpTextBlock(sender as DependencyObject);

            if (b != null)
            {
                var tBox = GetHelpTextBox(sender as DependencyObject);
                if( tBox != null)
                {
                    b.Visibility = tBox.Text.Length > 0 ? Visibility.Hidden : Visibility.Visible;
                }
            }
        }
        
        private void descrText_GotFocus(object sender, RoutedEventArgs e)
        {
            var b = GetHelpTextBlock(sender as DependencyObject);

            if (b != null)
            {
                b.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        #endregion descrText
        #region Help Text methods

        /// <summary>
        /// Returns null when the sender has no Grid ancestor, so every caller checks for null.
        /// </summary>
        private TextBlock GetHelpTextBlock(DependencyObject sender)
        {
            TextBlock helpTextBlock = null;

            var parent = Utilities.FindVisualParent<Grid>(sender);

            if (parent != null)
            {
                helpTextBlock = Utilities.FindVisualChild<TextBlock>(parent);
            }

            return helpTextBlock;
        }

        private TextBox GetHelpTextBox(DependencyObject sender)
        {
            TextBox retVal = null;

            var parent = Utilities.FindVisualParent<Grid>(sender);

            if (parent != null)
            {
                retVal = Utilities.FindVisualChild<TextBox>(parent);
            }

            return retVal;
        }

        private void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            Utils.HandleSpecialKeys(e.OriginalSource as TextBox, e);
        }
        #endregion
        /// <summary>
        /// The title hint is reached through named fields, not through the Grid lookup that the
        /// description hint uses.
        /// </summary>
        private void TitleHelpTextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.titleText.Focus();
            this.helpTextTitleBlock.Visibility = Visibility.Hidden;
        }

        private void titleText_LostFocus(object sender, RoutedEventArgs e)
        {
            this.helpTextTitleBlock.Visibility = (this.titleText.Text.Length > 0 ? Visibility.Hidden : Visibility.Visible); 
        }

        private void titleText_GotFocus(object sender, RoutedEventArgs e)
        {
            this.helpTextTitleBlock.Visibility = Visibility.Hidden; 
        }

        /// <summary>
        /// Returns the title text as typed, which can be empty.
        /// </summary>
        public string GetNewWebStoryName()
        {
            return this.titleText.Text;
        }
    }
}
