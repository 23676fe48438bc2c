using System.Windows;
using System.Windows.Controls;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Controls;
using Alsarel.UI.Common.Interfaces;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;

namespace Alsarel.UI.Images.Module
{
    /// <summary>
    /// The albums of the library as covers.
    /// </summary>
    public partial class EventsView : UserControl, IEventsView
    {
        public EventsView()
        {
            this.InitializeComponent();
        }

        public IEventsViewModel ViewModel
        {
            get { return this.DataContext as IEventsViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// The cover becomes the current one, so the name it gets is checked against the library's
        /// other albums when the rename ends.
        /// </summary>
        public void InitiateRename(IAlbumCover _currentAlbum)
        {
            this.albumsList.SelectedItem = _currentAlbum;
            this.albumsList.ScrollIntoView(_currentAlbum);
            this.albumsList.UpdateLayout();
            var item = this.albumsList.ItemContainerGenerator.ContainerFromItem(_currentAlbum) as ListBoxItem;
            if (item != null)
            {
                var etb = Utilities.FindVisualChild<EditableTextBlock>(item);
                if (etb != null)
                {
                    etb.OnEditNameCommand(null);
                }
            }
        }

        /// <summary>
        /// The covers are made again, so each shows its album's picture as it is now.
        /// </summary>
        public void RefreshThumbs()
        {
            this.albumsList.Items.Refresh();
        }

        private void albumsList_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            ListBoxItem item = Utilities.FindVisualParent<ListBoxItem>((DependencyObject)e.OriginalSource);
            this.ViewModel.UpdateMenuContext(item == null ? null : item.DataContext as IAlbumCover);
        }
    }
}
