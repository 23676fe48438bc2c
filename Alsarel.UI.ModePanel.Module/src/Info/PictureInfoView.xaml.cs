/*
 * Code-behind for a picture info panel that receives its data context through SetContext and
 * manages a caption text box with an overlaid help hint. The hint is collapsed while the caption
 * has focus, hidden when the caption holds text, and visible only when it is empty and unfocused.
 * Text changes, focus changes and clicks on the hint each apply these rules again. Key presses go
 * to the shared special-key handler, and hyperlink clicks open the link's absolute URI through the
 * shell.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Alsarel.UI.Common.Controls;
using Alsarel.UI.ModePanel.Module.Common.View;

namespace Alsarel.UI.ModePanel.Module.Info
{
    /// <summary>
    /// Interaction logic for PictureInfoView.xaml
    /// </summary>
    public partial class PictureInfoView : IPictureInfoView
    {
        public PictureInfoView()
        {
            InitializeComponent();
        }

        public void SetContext(object newContext)
        {
            DataContext = newContext;
        }

        private void CaptionBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (captionText.IsFocused)
            {
                helpTextBlock.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Hidden keeps the hint's layout space while invisible, whereas Collapsed removes
                // it; for example, text "a" gives Hidden and empty text gives Visible.
                helpTextBlock.Visibility = (captionText.Text.Length > 0) ? Visibility.Hidden : Visibility.Visible;
            }
        }
        private void helpTextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Focusing first raises GotFocus, which collapses the hint; the explicit collapse
            // covers the case where focus was already on the caption.
            captionText.Focus();
            helpTextBlock.Visibility = Visibility.Collapsed;
        }

        private void captionText_KeyDown(object sender, KeyEventArgs e)
        {
            Utils.HandleSpecialKeys(sender as TextBox, e);
        }

        private void captionText_GotFocus(object sender, RoutedEventArgs e)
        {
            helpTextBlock.Visibility = Visibility.Collapsed;
        }

	    private void captionText_LostFocus(object sender, RoutedEventArgs e)
	    {
		    helpTextBlock.Visibility = (captionText.Text.Length > 0) ? Visibility.Hidden : Visibility.Visible;
	    }

        private void Link_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // UseShellExecute is left at its default, so how the URI opens depends on the
            // runtime's default for that flag.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops it routing further after the link has been opened
            // here.
            e.Handled = true;
        }
    }
}
