/*
 * Code-behind for the library pane, exposed to its view model through the ViewModel property,
 * which wraps DataContext. Selection helpers map filter tags to named list items, and rename
 * helpers find an album's list container and start editing its EditableTextBlock. During a drag,
 * enter and over events move the dragged adorner in window coordinates and replace the insertion
 * adorner on whichever list lies under the pointer. Leave removes that adorner. Drop clears both
 * adorners and either uploads a new web album or adds the data through the view model's
 * IDropTarget. The _insertionAdorner field is the state these handlers share.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Controls;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;
using Alsarel.UI.Models;

namespace Alsarel.UI.ModePanel.Module
{
    /// <summary>
    /// Interaction logic for LibraryView.xaml
    /// </summary>
    public partial class LibraryView : ILibraryView
    {
        /// <summary>
        /// The insertion adorner currently shown; it is passed by ref so the helper can store the
        /// one it creates, and it is removed on drag over, leave and drop.
        /// </summary>
        private AddToItemAdorner _insertionAdorner = null;

        public LibraryView()
        {
            InitializeComponent();
        }

        public ILibraryViewModel ViewModel
        {
            // Returns null when DataContext is not an ILibraryViewModel.
            get { return DataContext as ILibraryViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Stops the inner list consuming the wheel and re-raises a new event with the same device,
        /// timestamp and delta on outerScroll, so the whole pane scrolls.
        /// </summary>
        private void AlbumListBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            outerScroll.RaiseEvent(eventArg);
        }

        #region ILibraryView Members

        public void SelectAllAlbums()
        {
            AllAlbumsListBox.SelectedIndex = 0;
        }
        public void SelectAllPictures()
        {
            allPicsListBoxItem.IsSelected = true;
        }
        public void SelectFilteredAlbum(string tag)
        {
            // A tag matching no case leaves the selection unchanged.
            switch( tag )
            {
                case "All":
                    allPicsListBoxItem.IsSelected = true;
                    break;
                case "LastImported":
                    LastImported.IsSelected = true;
                    break;
                case "Flagged":
                    Flagged.IsSelected = true;
                    break;
                case "Rejected":
                    Rejected.IsSelected = true;
                    break;
                case "LastWeek":
                    LastWeek.IsSelected = true;
                    break;
                case "LastMonth":
                    LastMonth.IsSelected = true;
                    break;
            }
        }

        public void InitiateRename(IAlbum album)
        {
            // ContainerFromItem gives null when the album has no generated container, and then no
            // rename starts.
            var item = AlbumListBox.ItemContainerGenerator.ContainerFromItem(album) as ListBoxItem;
            if (item != null)
            {
                var etb = Utilities.FindVisualChild<EditableTextBlock>(item);
                if (etb != null)
                {
                    // The edit command is invoked directly with a null parameter to switch the
                    // text block into edit mode.
                    etb.OnEditNameCommand(null);
                }
            }
        }

        public void InitiateWebAlbumRename(IWebAlbum album)
        {
            var item = WebAlbumListBox.ItemContainerGenerator.ContainerFromItem(album) as ListBoxItem;
            if (item != null)
            {
                var etb = Utilities.FindVisualChild<EditableTextBlock>(item);
                if (etb != null)
                {
                    etb.OnEditNameCommand(null);
                }
            }
        }

        #endregion

        public void ShowAlbum(IAlbum album)
        {
        }

        private void stackPanel_PreviewDragEnter(object sender, DragEventArgs e)
        {
            e.Handled = true;
            // A copy effect is reported to the drag source for every drop target in this pane.
            e.Effects = DragDropEffects.Copy;
            var win = Window.GetWindow(this);
            var point = e.GetPosition(win);
            // The dragged adorner is placed on the first DockPanel found in the window's visual
            // tree, at the pointer position relative to the window.
            var vData =  Utilities.FindVisualChild<DockPanel>(win);
            DragDropHelper.ShowDraggedAdorner(point, vData, false);
            UpdateInsertionAdorner(e);
        }

        private void stackPanel_DragOver(object sender, DragEventArgs e)
        {
            var win = Window.GetWindow(this);
            var point = e.GetPosition(win);
            var vData = Utilities.FindVisualChild<DockPanel>(win);
            DragDropHelper.ShowDraggedAdorner(point, vData, false);

            // The previous insertion adorner is removed before a new one is created, so only one
            // shows as the pointer crosses lists.
            DragDropHelper.Instance.RemoveInsertionAdorner(_insertionAdorner);
            UpdateInsertionAdorner(e);
            e.Handled = true;
        }

        private void StackPanel_DragLeave(object sender, DragEventArgs e)
        {
            DragDropHelper.Instance.RemoveInsertionAdorner(_insertionAdorner);
            e.Handled = true;
        }

        private void StackPanel_Drop(object sender, DragEventArgs e)
        {
            // Only data in the "DragDropItemsControl" format is processed; other drops are just
            // marked handled.
            string fmt = DataFormats.GetDataFormat("DragDropItemsControl").Name;
            var data = e.Data.GetData(fmt);
            if (data != null)
            {
                DragDropHelper.RemoveDraggedAdorner();
                DragDropHelper.Instance.RemoveInsertionAdorner(_insertionAdorner);

                var pos = e.GetPosition(WebAlbumList);
                // ReSharper disable UnusedVariable
                var posA = e.GetPosition(AlbumList);
                var posPL = e.GetPosition(playlistList);
                // ReSharper restore UnusedVariable
                if (pos.Y >= 0 && pos.Y < WebAlbumList.ActualHeight)
                {
                    // Only the Y offset is tested; for example, pos.Y 40 with an ActualHeight of
                    // 120 uploads a new web album, while pos.Y -5 falls through to the else
                    // branch.
                    ViewModel.UploadNewWebAlbum(data);
                }
                else
                {
                    var dropTarget = ViewModel as IDropTarget;
                    if (dropTarget != null)
                    {
                        // The data is handed over with null and false for the remaining arguments,
                        // and only when the view model implements IDropTarget.
                        dropTarget.AddNew(null, null, data, false, null);
                    }
                }
            }

            e.Handled = true;
        }

        private void UpdateInsertionAdorner(DragEventArgs e)
        {
            // Lists are tried in order: albums, playlists, web albums, then libDockPanel as the
            // fallback. Only Y is compared, so a point beside a list but within its height still
            // counts as over it.
            var pos = e.GetPosition(WebAlbumList);
            var posA = e.GetPosition(AlbumList);
            var posPL = e.GetPosition(playlistList);
            if (posA.Y >= 0 && posA.Y < AlbumList.ActualHeight)
            {
                DragDropHelper.Instance.CreateInsertionAdorner( AlbumList, ref _insertionAdorner, true);
            }
            else if (posPL.Y >= 0 && posPL.Y < playlistList.ActualHeight)
            {
                DragDropHelper.Instance.CreateInsertionAdorner(playlistList, ref _insertionAdorner, true);
            }
            else if (pos.Y >= 0 && pos.Y < WebAlbumList.ActualHeight)
            {
                DragDropHelper.Instance.CreateInsertionAdorner(WebAlbumList, ref _insertionAdorner, true);
            }
            else
            {
                // Positions outside all three lists highlight the whole pane.
                DragDropHelper.Instance.CreateInsertionAdorner(libDockPanel, ref _insertionAdorner, true);
            }
        }
    }
}
