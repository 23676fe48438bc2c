/*
 * Code-behind for a WPF post view that exposes its DataContext as the view model and shows a help
 * prompt only while the description box is empty.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.App.Module.Common.ViewModel;

namespace Alsarel.UI.App.Module
{
    /// <summary>
    /// Interaction logic for PostView.xaml
    /// </summary>
    public partial class PostView : UserControl, IPostView
    {
        public PostView()
        {
            InitializeComponent();
        }

        public IPostViewModel ViewModel
        {
            // The "as" cast yields null when no view model is set.
            get { return DataContext as IPostViewModel; }
            set { DataContext = value; }
        }

        private void descriptionBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Hidden keeps the prompt's layout space, unlike Collapsed.
            helpTextBlock.Visibility = (postDescription.Text.Length > 0) ? Visibility.Hidden : Visibility.Visible;
        }

        private void helpTextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the prompt moves focus to the description box.
            postDescription.Focus();
        }
    }
}
