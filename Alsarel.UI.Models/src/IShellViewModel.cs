/*
 * Shell view model contract, paired with IShellView through their View and ViewModel properties.
 * It carries the selected pictures and albums, the picture collection, selected ModelBase items,
 * undo and redo flags, the current context and library, and startup flags. It also offers commands
 * for loading a library, closing an album view, selecting all, migrating the DB, the picker and
 * context checks.
 */
using LFWrapper;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alsarel.UI.Common;


namespace Alsarel.UI.Models
{
    public interface IShellViewModel
    {
        IShellView View { get; set; }

        ObservableCollection<IPicture> SelectedPics { get; set; }

        ObservableCollection<IAlbum> SelectedAlbums { get; set; }

        IObservableNativeCollection<IPicture> Pictures { get; set; }

        IList<ModelBase> SelectedFxData { get; set; }

        bool CanUndo { get; set; }
        bool CanRedo { get; set; }
        /// <summary>
        /// CanUndoDfx and CanRedoDfx are flags kept apart from CanUndo and CanRedo.
        /// </summary>
        bool CanUndoDfx { get; set; }
        bool CanRedoDfx { get; set; }

        void LoadLibrary(ILibrary library);
        object CurrentContext { get; set; }
        ILibrary CurrentLibrary { get; set; }

        bool AppInitializing { get; set; }
        bool LibraryLoadFailed { get; set; }

        void CloseAlbumView(IAlbumWindowViewModel albumWindowViewModel);

        void SelectAll();
        void SetActiveWindow();

        void MigrateDB(string migrationPath);

        bool HandlePicker(bool isOn);
        bool CanHandlePicker();

        bool IsDepthEditorContext();
        bool IsCropContext();
        bool IsDepthFXContext();
    }
}
