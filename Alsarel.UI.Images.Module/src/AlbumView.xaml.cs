/*
 * Shows an album's pictures in a list bound to the view model that is set as the DataContext, and
 * lets callers select all of them, clear the selection, or select one picture and scroll to it.
 * Before the context menu opens, the view tells the view model which picture it applies to, or
 * null when the click was not on a picture.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;

namespace Alsarel.UI.Images.Module
{
    /// <summary>
    /// The pictures of one album as a grid of thumbnails.
    /// </summary>
    public partial class AlbumView : UserControl, IAlbumView
    {
        public AlbumView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// This is the DataContext cast to the interface, so it reads null while the DataContext
        /// holds anything else.
        /// </summary>
        public IAlbumViewModel ViewModel
        {
            get { return this.DataContext as IAlbumViewModel; }
            set { this.DataContext = value; }
        }

        public void SelectAll()
        {
            this.picturesList.SelectAll();
        }

        public void UnSelectAll()
        {
            this.picturesList.UnselectAll();
        }

        /// <summary>
        /// A null picture clears the selection without scrolling, because ScrollIntoView needs an
        /// item.
        /// </summary>
        public void ShowPicture(IPicture currentPicture)
        {
            this.picturesList.SelectedItem = currentPicture;
            if (currentPicture != null)
            {
                this.picturesList.ScrollIntoView(currentPicture);
            }
        }

        /// <summary>
        /// The thumbnails reload themselves when a picture's thumbnail changes; the grid is drawn
        /// again.
        /// </summary>
        public void UpdateThumbs()
        {
            this.picturesList.InvalidateVisual();
        }

        private void picturesList_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The original source is the innermost element under the click; walking up to its
            // ListBoxItem finds the picture whose thumbnail holds it.
            ListBoxItem item = Utilities.FindVisualParent<ListBoxItem>((DependencyObject)e.OriginalSource);
            this.ViewModel.UpdateMenuContext(item == null ? null : item.DataContext as IPicture);
        }

        private void albumName_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.albumName.IsEditing = true;
        }
    }
}
