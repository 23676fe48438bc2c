using System.Windows;
using System.Windows.Controls;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;

namespace Alsarel.UI.Images.Module
{
    /// <summary>
    /// The pictures of a smart list (all, flagged, last imported...) as a grid of thumbnails.
    /// </summary>
    public partial class PicturesView : UserControl, IPicturesView
    {
        public PicturesView()
        {
            this.InitializeComponent();
        }

        public IPicturesViewModel ViewModel
        {
            get { return this.DataContext as IPicturesViewModel; }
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
            ListBoxItem item = Utilities.FindVisualParent<ListBoxItem>((DependencyObject)e.OriginalSource);
            this.ViewModel.UpdateMenuContext(item == null ? null : item.DataContext as IPicture);
        }
    }
}
