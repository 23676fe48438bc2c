/*
 * Code-behind for a web album info panel that edits the current web album's description in a
 * caption text box with an overlaid hint. SetContext sets the data context and copies the
 * description into the box. LostFocus writes the text back, so the album changes only when focus
 * leaves the box. The hint is collapsed while the box is focused, hidden when it holds text, and
 * visible otherwise. Return moves focus to the next control, which triggers that write-back, and
 * other keys go to the shared special-key handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Alsarel.UI.Common.Controls;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;

namespace Alsarel.UI.ModePanel.Module.Info
{
    /// <summary>
    /// Interaction logic for webAlbumInfoView.xaml
    /// </summary>
    public partial class WebAlbumInfoView : IWebAlbumInfoView
    {
        public WebAlbumInfoView()
        {
            InitializeComponent();
        }

        public void SetContext(object newContext)
        {
            DataContext = newContext;
            // The context must be an IWebAlbumViewModel whose CurrentWebAlbum is set; otherwise
            // model is null and the next line throws.
            IWebAlbumViewModel model = DataContext as IWebAlbumViewModel;
            // Setting Text raises TextChanged, which refreshes the hint when the box is not
            // focused.
            captionText.Text = model.CurrentWebAlbum.Description;
        }

        private void CaptionBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (captionText.IsFocused)
            {
                helpTextBlock.Visibility = Visibility.Collapsed;
            }
            else
            {
                helpTextBlock.Visibility = (captionText.Text.Length > 0) ? Visibility.Hidden : Visibility.Visible;
            }
        }
        private void helpTextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            captionText.Focus();
            helpTextBlock.Visibility = Visibility.Collapsed;
        }

        private void captionText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Leaving the box raises LostFocus, which commits the description; handling the
                // key keeps Return out of the text.
                captionText.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true;
            }
            else
            {
                Utils.HandleSpecialKeys(sender as TextBox, e);
            }

        }

        private void captionText_GotFocus(object sender, RoutedEventArgs e)
        {
            helpTextBlock.Visibility = Visibility.Collapsed;
        }

        private void captionText_LostFocus(object sender, RoutedEventArgs e)
        {
            helpTextBlock.Visibility = (captionText.Text.Length > 0) ? Visibility.Hidden : Visibility.Visible;
            IWebAlbumViewModel model = DataContext as IWebAlbumViewModel;
            // The album is updated only here, on focus loss, not on each keystroke.
            model.CurrentWebAlbum.Description = captionText.Text;
        }

    }
}
