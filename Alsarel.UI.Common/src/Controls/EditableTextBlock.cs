using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Alsarel.UI.Common.Controls
{
    /// <summary>
    /// Shows Text as a text block; OnEditNameCommand turns it into a text box. Enter or leaving
    /// the box writes the new text back, Escape keeps the old one. IsEditing follows the state,
    /// so a view model can bind its "name changing" flag to it.
    /// </summary>
    public class EditableTextBlock : ContentControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(EditableTextBlock),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsEditingProperty = DependencyProperty.Register("IsEditing", typeof(bool), typeof(EditableTextBlock),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsEditingChanged));

        private readonly TextBlock _textBlock = new TextBlock();
        private readonly TextBox _textBox = new TextBox();

        public EditableTextBlock()
        {
            // Bound one way from Text, so the block always shows the current value.
            _textBlock.SetBinding(TextBlock.TextProperty, new Binding("Text") { Source = this });
            _textBox.KeyDown += TextBox_KeyDown;
            _textBox.LostKeyboardFocus += TextBox_LostKeyboardFocus;
            Content = _textBlock;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }

        public void OnEditNameCommand(object param)
        {
            IsEditing = true;
        }

        private static void OnIsEditingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditableTextBlock etb = (EditableTextBlock)d;
            if ((bool)e.NewValue)
            {
                // The box starts from Text on every edit, so nothing from a cancelled edit carries
                // over.
                etb._textBox.Text = etb.Text;
                etb.Content = etb._textBox;
                // Focus and selection go through the dispatcher so the box is in the tree before
                // it takes focus. Focusing it in this callback, before layout, may not take.
                etb._textBox.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    etb._textBox.Focus();
                    etb._textBox.SelectAll();
                }));
            }
            else
            {
                etb.Content = etb._textBlock;
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                EndEdit(true);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                EndEdit(false);
                e.Handled = true;
            }
        }

        private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            EndEdit(true);
        }

        private void EndEdit(bool commit)
        {
            // Escape turns IsEditing off and swaps the box out, and the focus loss that follows
            // calls this again. The guard stops that second call from committing.
            if (IsEditing)
            {
                if (commit)
                {
                    Text = _textBox.Text;
                }
                // Text is written before the flag falls, so a view model bound to both already has
                // the new name when IsEditing turns false.
                IsEditing = false;
            }
        }
    }
}
