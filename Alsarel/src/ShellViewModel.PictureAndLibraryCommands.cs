/*
 * Implements the picture, library and import commands of the shell view model as pairs of Execute
 * and CanExecute handlers. Most handlers read the shared selection (SelectedPics and
 * _selectedPics) and CurrentContext, which may be an album, picture-list, single-picture or
 * library view model. They then either publish a Prism event through EventAggregator or call
 * _libraryProvider, so subscribers and the provider do the actual work. Opening and creating
 * libraries goes through folder and file dialogs, App.CheckLibraryVersion and _libraryProvider,
 * and a folder accepted by IsGlycerineLibrary is migrated into a new or the current library. Most
 * CanExecute methods test the same preconditions their handlers test.
 */
using LFWrapper;
using Alsarel;
using Alsarel.Resources.Common.Properties;
using Alsarel.UI.App.Module.Common.ViewModel.Export;
using Alsarel.UI.App.Module.Common.ViewModel.Import;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Common.Extension;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;
using Unity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using ListBox = System.Windows.Controls.ListBox;
using System.Windows.Forms;
using Microsoft.Practices.Prism;


namespace Alsarel
{
    public partial class ShellViewModel : ViewModelBase, IShellViewModel, IWindowModel
    {
        /// <summary>
        /// Acts as a single toggle whose meaning depends on context. In a picture list filtered to
        /// "Rejected", or in a single picture opened from such a list, it un-rejects. In album,
        /// list or picture views it rejects. In a depth FX context it acts on SelectedFxData
        /// instead of pictures.
        /// </summary>
        private void OnDoRejectUnrejectCommand(object arg)
        {
            // && binds tighter than ||, so this reads as (list view filtered to Rejected) or
            // (picture view whose parent list is filtered to Rejected). The filter name is
            // compared without regard to case.
            if (CurrentContext is IPicturesViewModel && (CurrentContext as IPicturesViewModel).CurrentFilter.Equals("Rejected", StringComparison.InvariantCultureIgnoreCase) || CurrentContext is IPictureViewModel && (CurrentContext as IPictureViewModel).ParentContext is IPicturesViewModel && ((CurrentContext as IPictureViewModel).ParentContext as IPicturesViewModel).CurrentFilter.Equals("Rejected", StringComparison.InvariantCultureIgnoreCase))
            {
                // The payload is the context view model, not a picture list, so subscribers work
                // out which pictures are affected.
                EventAggregator.GetEvent<UnRejectPicturesEvent>().Publish(new AlsarelUIEventArgs() { Context = this, Payload = CurrentContext });
            }
            else
            {
                if (!IsDepthFXContext())
                {
                    if (CurrentContext is IAlbumViewModel || CurrentContext is IPicturesViewModel || CurrentContext is IPictureViewModel)
                    {
                        if (_selectedPics != null)
                        {
                            EventAggregator.GetEvent<RejectPicturesEvent>().Publish(new AlsarelUIEventArgs() { Context = this, Payload = CurrentContext });
                        }
                    }
                }
                else if (IsDepthFXContext() && SelectedFxData != null && SelectedFxData.Count > 0)
                {
                    // A null or empty argument becomes string.Empty, so it falls through to the
                    // on/off toggle below.
                    string selectedFXActionValue = string.IsNullOrEmpty((string)arg) ? string.Empty : (string)arg;
                    // Only the exact action "ModifiedDelete", in any case, cuts the selected FX
                    // data. Every other value toggles it.
                    if (selectedFXActionValue.Equals("ModifiedDelete", StringComparison.InvariantCultureIgnoreCase))
                    {
                        EventAggregator.GetEvent<CutFxDataEvent>().Publish(new AlsarelUIEventArgs() { Context = this, Payload = SelectedFxData });
                    }
                    else
                    {
                        EventAggregator.GetEvent<ToggleOnOffEvent>().Publish(new AlsarelUIEventArgs() { Context = this, Payload = SelectedFxData });
                    }
                }
            }
        }

        /// <summary>
        /// Plain reject with no toggling. It publishes RejectPicturesEvent only for album, list or
        /// picture contexts that have a selection.
        /// </summary>
        private void OnRejectCommand(object arg)
        {
            if (CurrentContext is IAlbumViewModel || CurrentContext is IPicturesViewModel || CurrentContext is IPictureViewModel)
            {
                if (_selectedPics != null)
                {
                    EventAggregator.GetEvent<RejectPicturesEvent>().Publish(new AlsarelUIEventArgs() { Context = this, Payload = CurrentContext });
                }
            }
        }
        /// <summary>
        /// Enabled when at least one selected picture is not rejected, and never while a library
        /// view is current. Ratings of 0 or above count as not rejected, so a selection rated {-1,
        /// 3} enables the command.
        /// </summary>
        private bool CanRejectCommand(object param)
        {
            bool result = false;
            if (SelectedPics != null && SelectedPics.Count > 0)
            {
                int unrejectedPics = _selectedPics.Where(pic => pic.Rating >= 0).ToList().Count;
                result = unrejectedPics > 0;
            }
            return !(CurrentContext is ILibrary) && result;
        }


        /// <summary>
        /// Publishes only when the selection holds at least one picture with rating -1, which is
        /// the rejected marker that CanUnRejectCommand also tests. Album contexts are not accepted
        /// here, unlike in reject.
        /// </summary>
        private void OnUnRejectCommand(object arg)
        {
            if (CurrentContext is IPicturesViewModel || CurrentContext is IPictureViewModel)
            {
                if (_selectedPics != null)
                {
                    int rejectedPics = _selectedPics.Where(pic => pic.Rating == -1).ToList().Count;
                    if (rejectedPics > 0)
                    {
                        EventAggregator.GetEvent<UnRejectPicturesEvent>().Publish(new AlsarelUIEventArgs() { Context = this, Payload = CurrentContext });
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors CanRejectCommand for the opposite state. A mixed selection rated {-1, 3} enables
        /// both reject and un-reject.
        /// </summary>
        private bool CanUnRejectCommand(object param)
        {
            bool result = false;
            if (SelectedPics != null && SelectedPics.Count > 0)
            {
                int rejectedPics = _selectedPics.Where(pic => pic.Rating == -1).ToList().Count;
                result = rejectedPics > 0;
            }
            return !(CurrentContext is ILibrary) && result;
        }

        /// <summary>
        /// The command argument selects the direction. "Clockwise" in any case passes true to
        /// RotatePictures, and any other text passes false.
        /// </summary>
        private void OnRotateCommand(object arg)
        {
            if (_selectedPics != null)
            {
                string direction = arg.ToString();
                _libraryProvider.RotatePictures(_selectedPics, direction.Equals("Clockwise", StringComparison.InvariantCultureIgnoreCase));
            }
        }
        private bool CanRotateCommand(object param)
        {
            return !(CurrentContext is ILibrary) && SelectedPics != null && SelectedPics.Count > 0;
        }

        private void OnBatchProcessCommand(object arg)
        {
        }
        private bool CanBatchProcessCommand(object param)
        {
            return false;
        }

        private void OnCancelAllCommand(object arg)
        {
        }

        private bool CanCancelAllCommand(object param)
        {
            return false;
        }

        private void OnCancelSelectedCommand(object arg)
        {
        }

        private bool CanCancelSelectedCommand(object param)
        {
            return false;
        }

        /// <summary>
        /// Sends only the pictures that are not read-only for reprocessing. A selection made up
        /// entirely of read-only pictures produces no provider call.
        /// </summary>
        private void OnProcessCommand(object param)
        {
            if (SelectedPics != null && SelectedPics.Count > 0)
            {
                IList<IPicture> picList = new List<IPicture>();
                foreach (IPicture pic in SelectedPics)
                {
                    if (!pic.IsReadOnly)
                    {
                        picList.Add(pic);
                    }
                }
                if (picList.Count > 0)
                {
                    _libraryProvider.ReprocessPictures(picList);
                }
            }
        }

        /// <summary>
        /// HasNonReadOnly lets the command enable as soon as one selected picture is writable,
        /// which matches the filtering done in OnProcessCommand.
        /// </summary>
        private bool CanProcessCommand(object param)
        {
            return (SelectedPics != null && SelectedPics.Count > 0 && SelectedPics.HasNonReadOnly());
        }

        /// <summary>
        /// Hands the selection to _libraryProvider for external editing. Read-only pictures may
        /// first be replaced by editable duplicates, depending on the user's choice in the
        /// edit-copy dialog.
        /// </summary>
        private void OnEditInPhotoshopCommand(object param)
        {
            int readOnlyPics = SelectedPics.Where(p => p.IsReadOnly).ToList().Count;
            bool doEdit = true;
            bool copyFireflies = false;
            // Set only when the edit starts from a single-picture view and passed on to the
            // provider as its last argument.
            bool readOnlyAlbums = false;

            // The edit-copy dialog is shown only when the selection has read-only pictures.
            // CopyWithEdit sends duplicates of those instead, and Cancel aborts the whole edit.
            if (readOnlyPics > 0)
            {
                // If the container yields no dialog view model, doEdit stays true and
                // copyFireflies stays false, so the edit goes ahead with the originals.
                var confirmModalVM = _container.Resolve<IEditCopyViewModel>();
                if (confirmModalVM != null)
                {
                    confirmModalVM.MyContext = this;
                    confirmModalVM.ShowEditChoices();
                    doEdit = confirmModalVM.SelectedOption != EditCopyOption.Cancel;
                    copyFireflies = confirmModalVM.SelectedOption == EditCopyOption.CopyWithEdit;
                }


            }
            if (doEdit)
            {
                // The album receives any duplicates. In a single-picture view it is the parent
                // album, if the picture was opened from one.
                IAlbum album = null;
                if (CurrentContext is IAlbumViewModel)
                {
                    album = (CurrentContext as IAlbumViewModel).CurrentAlbum;
                }
                else if (CurrentContext is IPictureViewModel)
                {
                    readOnlyAlbums = true;
                    IPictureViewModel vm = CurrentContext as IPictureViewModel;
                    if (vm != null && vm.ParentContext is IAlbumViewModel)
                    {
                        IAlbumViewModel avm = vm.ParentContext as IAlbumViewModel;
                        if (avm != null)
                        {
                            album = avm.CurrentAlbum;
                        }
                    }
                }
                IList<IPicture> toEditPics = new List<IPicture>();

                foreach (IPicture pic in SelectedPics)
                {
                    IPicture addToPhotoshopPic = pic;
                    // Only read-only pictures are duplicated, and only when CopyWithEdit was
                    // chosen. Writable pictures are sent as they are.
                    if (copyFireflies && pic.IsReadOnly)
                    {
                        IPicture newPic = pic.Duplicate();
                        // The copy is named from the original plus the EditPostfix resource and
                        // joins the album only when one is known. The copy, not the original, goes
                        // into the edit list.
                        newPic.Name = Alsarel.UI.Common.Behaviors.Utilities.PostfixName(pic.Name, Alsarel.Resources.Common.Properties.Resources.EditPostfix);
                        if (album != null)
                        {
                            album.AddPicture(newPic);
                        }
                        addToPhotoshopPic = newPic;

                    }
                    toEditPics.Add(addToPhotoshopPic);
                }

                _libraryProvider.EditInPhotoshop(this, toEditPics, album, readOnlyAlbums);
            }
        }
        /// <summary>
        /// Whether editing is possible is decided wholly by the provider from the current
        /// selection.
        /// </summary>
        private bool CanEditInPhotoshopCommand(object param)
        {
            return _libraryProvider.CanSendToPhotoshop(SelectedPics);
           
        }

        /// <summary>
        /// Duplicates pictures. Called with no argument, it uses CurrentContext to find the target
        /// list. Called with an IPictureList argument, it uses that list, and also treats it as the
        /// album when it is an IAlbum.
        /// </summary>
        private void OnDuplicateCommand(object param)
        {
            bool readOnlyAlbums = false;
            IPictureList pictureList = null;
            IAlbum currentAlbum = null;
            // Starts with the selection. A single-picture view swaps this for a one-element list
            // holding the displayed picture.
            IList<IPicture> pictures = SelectedPics;
            if (param == null)
            {
                if (CurrentContext is IAlbumViewModel)
                {
                    currentAlbum = (CurrentContext as IAlbumViewModel).CurrentAlbum;
                    pictureList = currentAlbum;
                }
                else if (CurrentContext is IPicturesViewModel)
                {
                    pictureList = (CurrentContext as IPicturesViewModel).CurrentPicList;
                }
                else if (CurrentContext is IPictureViewModel)
                {
                    // Marks the single-picture case. This both allows duplication without a
                    // picture list and triggers the SelectPicEvent at the end.
                    readOnlyAlbums = true;
                    IPictureViewModel vm = CurrentContext as IPictureViewModel;
                    if (vm != null)
                    {
                        pictures = new List<IPicture>();
                        pictures.Add(vm.CurrentPicture);

                        if (vm.ParentContext is IAlbumViewModel)
                        {
                            IAlbumViewModel avm = vm.ParentContext as IAlbumViewModel;
                            if (avm != null)
                            {
                                currentAlbum = avm.CurrentAlbum;
                            }
                        }
                    }
                }
            }
            else
            {
                // A non-null argument that is not an IPictureList leaves pictureList null, so no
                // duplicates are made.
                if (param is IPictureList)
                {
                    pictureList = param as IPictureList;
                    if (param is IAlbum)
                    {
                        currentAlbum = param as IAlbum;
                    }
                }
            }

            IPicture newPic = null;
            // Duplication needs either a target list or the single-picture case. Copies get the
            // CopyPostfix resource in their name and are added to currentAlbum only when one was
            // found.
            if (pictureList != null || readOnlyAlbums)
            {
                foreach (IPicture pic in pictures)
                {
                    newPic = pic.Duplicate();
                    newPic.Name = Alsarel.UI.Common.Behaviors.Utilities.PostfixName(pic.Name, Alsarel.Resources.Common.Properties.Resources.CopyPostfix);
                    if (currentAlbum != null)
                    {
                        currentAlbum.AddPicture(newPic);
                    }
                }
            }  
            
            // newPic holds the last copy made. In a single-picture view that is the only copy, and
            // publishing it selects the duplicate.
            if (readOnlyAlbums && newPic != null)
            {
                EventAggregator.GetEvent<SelectPicEvent>().Publish(new AlsarelUIEventArgs() { Context = this, Payload = newPic });
            }
        }

        private bool CanDuplicateCommand(object param)
        {
            return !(CurrentContext is ILibrary) && (SelectedPics != null && SelectedPics.Count > 0);
        }

        /// <summary>
        /// Upgrades only pictures that are writable, not of the excluded NGPictureCameraModel
        /// value, and whose view-parameter version ModelUtilities does not report as current.
        /// </summary>
        private void OnUpgradeCommand(object param)
        {
            if (SelectedPics != null)
            {
                IList<IPicture> picList = new List<IPicture>();
                foreach (IPicture pic in SelectedPics)
                {
                    if (pic.CameraModel != NGPictureCameraModel.Firefly && !pic.IsReadOnly && !ModelUtilities.IsCurrentVersion(pic.ViewParameters.version))
                    {
                        picList.Add(pic);
                    }
                }
                if (picList.Count > 0)
                {
                    _libraryProvider.UpgradePictures(picList);
                }
            }
        }

        /// <summary>
        /// Each condition is checked across the whole selection on its own. The command can
        /// therefore be enabled when no single picture meets all three, in which case
        /// OnUpgradeCommand builds an empty list and makes no call.
        /// </summary>
        private bool CanUpgradeCommand(object param)
        {
            return (SelectedPics != null && SelectedPics.Count > 0 && SelectedPics.HasNonReadOnly() && SelectedPics.HasNonFirefly() && SelectedPics.HasOldVersions());
        }

        private void OnAddAlbumCommand(object arg)
        {
            if (_currentLibrary != null)
            {
                // GetUniqueAlbumName starts from the DefaultNewAlbumName resource so the new album
                // never clashes with an existing name. ShouldEditName then opens the new album
                // with its name ready for editing.
                string newAlbumName = _currentLibrary.GetUniqueAlbumName(Alsarel.Resources.Common.Properties.Resources.DefaultNewAlbumName);
                IAlbum newAlbum = _currentLibrary.CreateAlbum(newAlbumName);
                this.EventAggregator.GetEvent<SwitchToAlbumEvent>().Publish(new AlsarelUINewAlbumEventArgs() { Context = this, Payload = newAlbum, ShouldEditName = true });
            }
        }
        private bool CanAddAlbumCommand(object arg)
        {
            return !LibraryLoadFailed;
        }

        /// <summary>
        /// Creates a uniquely named album, publishes the move of the selection into it, and then
        /// switches to it. The move event is published before the switch.
        /// </summary>
        private void OnMoveToNewAlbumCommand(object arg)
        {
            string newAlbumName = _currentLibrary.GetUniqueAlbumName(Alsarel.Resources.Common.Properties.Resources.DefaultNewAlbumName);
            IAlbum newAlbum = _currentLibrary.CreateAlbum(newAlbumName);
            this.EventAggregator.GetEvent<MoveToAlbumEvent>().Publish(new AlsarelUIEventArgs() { Context = this, Payload = newAlbum });
            this.EventAggregator.GetEvent<SwitchToAlbumEvent>().Publish(new AlsarelUINewAlbumEventArgs() { Context = this, Payload = newAlbum, ShouldEditName = true });
        }
        private bool CanMoveToNewAlbumCommand(object param)
        {
            return (SelectedPics != null && SelectedPics.Count > 0);
        }

        /// <summary>
        /// The "All" payload asks subscribers to show the library's full picture list.
        /// </summary>
        private void OnShowAllPicturesCommand(object arg)
        {
            this.EventAggregator.GetEvent<ShowPictureLibraryEvent>().Publish(new AlsarelUIEventArgs() { Context = this, Payload = "All" });
        }

        private void OnRestoreCommand(object param)
        {
            this.EventAggregator.GetEvent<RestoreDepthMapEvent>().Publish(new AlsarelUIEventArgs() { Context = this });
        }
        /// <summary>
        /// Restore and save share this rule: both are enabled only in the depth-map editor, and
        /// only while its editor view model reports CanUndo.
        /// </summary>
        private bool CanRestoreCommand(object param)
        {
            bool result = false;
            if(IsDepthEditorContext())
            {
                result = (CurrentContext as IPictureViewModel).DepthMapEditorVM.CanUndo;
            }
            return result;
        }

        private void OnSaveCommand(object param)
        {
            EventAggregator.GetEvent<SaveDepthMapEvent>().Publish(new AlsarelUIEventArgs() { Context = this });
        }
        private bool CanSaveCommand(object param)
        {
            bool result = false;
            if(IsDepthEditorContext())
            {
                result = (CurrentContext as IPictureViewModel).DepthMapEditorVM.CanUndo;
            }
            return result;
        }

        private void OnNewBrowserCommand(object arg)
        {
            OpenNewWindow(_currentLibrary);
        }

        /// <summary>
        /// The can-execute state depends on the recent-library count, so it is raised again after
        /// clearing to disable this command.
        /// </summary>
        private void OnClearRecentLibraryCommand(object obj)
        {
            _appModel.ClearRecentLibraries();
            ClearRecentLibraryCommand.RaiseCanExecuteChanged();
        }
        private bool CanClearRecentLibraryCommand(object arg)
        {
            return CurrentApp.RecentLibraries.Count > 0;
        }

        /// <summary>
        /// The argument is the library path. A blank path does nothing, and a path equal to the
        /// current library, ignoring case, opens another window on it instead of reopening it.
        /// </summary>
        private void OnOpenRecentLibraryCommand(object arg)
        {
            string libraryPath = arg.ToString();
            if (!String.IsNullOrWhiteSpace(libraryPath))
            {
                if (_currentLibrary != null && libraryPath.Equals(_currentLibrary.Path, StringComparison.InvariantCultureIgnoreCase))
                {
                    OpenNewWindow(_currentLibrary);
                    return;
                }
                // The library is opened only when CheckLibraryVersion returns true.
                bool askConversionPermission = App.CheckLibraryVersion(this, libraryPath);
                if (askConversionPermission)
                {
                    _libraryProvider.OpenLibrary(this, libraryPath);
                }
            }
        }

        /// <summary>
        /// Shows the folder dialog repeatedly until the user cancels or picks a folder that
        /// CheckLibraryVersion accepts. A rejected folder leaves result true, so the dialog opens
        /// again.
        /// </summary>
        private void OnOpenLibraryCommand(object arg)
        {
            bool result = true;
            while (result)
            {
                FolderBrowserDialog diag = new FolderBrowserDialog();
                // The dialog starts at the last folder opened, and that folder is only updated
                // once a choice is accepted.
                diag.SelectedPath = _appModel.LastOpenLibraryFolder;

                diag.Description = Alsarel.Resources.Common.Properties.Resources.ImportSelectDirectory;

                DialogResult dr = diag.ShowDialog((this.View as Window).AsWin32Window());
                if (dr == DialogResult.OK)
                {
                    string selectedFilePath = diag.SelectedPath;
                    bool askConversionPermission = App.CheckLibraryVersion(this, selectedFilePath);
                    if (askConversionPermission)
                    {
                        _appModel.LastOpenLibraryFolder = selectedFilePath;
                        result = false;
                        // A folder recognised by IsGlycerineLibrary is not opened directly. A new
                        // library is created under the user's Pictures folder, in a Libraries
                        // subfolder named after the assembly's product attribute.
                        if (IsGlycerineLibrary(selectedFilePath))
                        {
                            String libName = Alsarel.UI.Common.Behaviors.Utilities.GetLibraryName(selectedFilePath);
                            string productName = ((AssemblyProductAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute), false)).Product;
                            var newLibParentPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), productName, "Libraries");
                            var newPath = Path.Combine(newLibParentPath, libName + ".lytrolibrary");
                            // If a library folder with that name already exists, a numbered name
                            // is chosen instead. In that case the directory is not created here,
                            // and CreateLibrary receives the path.
                            if(!Directory.Exists(newPath))
                                Directory.CreateDirectory(newPath);
                            else
                            {
                                newPath = GetUniqueFolderName(newLibParentPath, libName);
                            }
                            // These record that a migration from the selected folder is pending,
                            // and they are set before CreateLibrary is called.
                            _isMigrationPending = true;
                            _migrationPath = selectedFilePath;
                            _libraryProvider.CreateLibrary(this, newPath);
                        }
                        else
                        {
                            _libraryProvider.OpenLibrary(this, selectedFilePath);
                            
                        }
                    }
                }
                else
                {
                    result = false;
                }
            }
        }

        /// <summary>
        /// Returns a path under newPath of the form name(n) plus the library extension, where n is
        /// one more than the highest number found. Any folder whose name begins with newLibName
        /// counts. In OnOpenLibraryCommand the unnumbered folder already exists, so the search
        /// always finds at least one match.
        /// </summary>
        private string GetUniqueFolderName(string newPath, string newLibName)
        {
            string newName = String.Empty;
            string[] folders = Directory.GetDirectories(newPath, newLibName + "*.lytrolibrary");
            
            if (folders != null && folders.Count() > 0)
            {
                int max = 0;
                foreach (string filePath in folders)
                {
                    //Get the index for extension 
                    int extIndex = filePath.IndexOf(").lytrolibrary");
                    // The number is read from between the last '(' before the first ")." plus
                    // extension marker and that marker. Folders with no such marker, such as the
                    // unnumbered one, add nothing.
                    if (extIndex != -1)
                    {
                        int start = extIndex;
                        for (int i = extIndex; i > 0; --i)
                        {
                            if (filePath[i] == '(')
                            {
                                start = i;
                                break;
                            }
                        }
                        string numberStr = filePath.Substring(start + 1, extIndex - start - 1);
                        int number;
                        // Text that does not parse as an integer is ignored. With folders Trip and
                        // Trip(2), max becomes 2.
                        if (Int32.TryParse(numberStr, out number))
                        {
                            max = Math.Max(max, number);
                        }
                    }
                }
                // Incrementing continues past names that already exist, so with Trip and Trip(2)
                // present the result is Trip(3). With only Trip present, the result is Trip(1).
                do
                {
                    max++;
                    newName = String.Format("{0}({1}).lytrolibrary", newLibName, max);
                } while (Directory.Exists(Path.Combine(newPath, newName)));
            }
            return Path.Combine(newPath, newName);
        }

        private void OnNewLibraryCommand(object arg)
        {
            
            SaveFileDialog diag = new SaveFileDialog();
            diag.AddExtension = false;
            diag.CheckFileExists = false;
            diag.Filter = String.Format("{0} (*.{1})|*.{1}", Alsarel.Resources.Common.Properties.Resources.AlsarelLibrary, Alsarel.Resources.Common.Properties.Resources.LibraryExt);
            diag.FilterIndex = 1;
            DialogResult dr = diag.ShowDialog();
            if (dr == DialogResult.OK)
            {
                // The extension is removed from the chosen name, so choosing D\Trip plus the
                // library extension creates the library at D\Trip.
                string selectedPath = Path.Combine(Path.GetDirectoryName(diag.FileName), Path.GetFileNameWithoutExtension(diag.FileName));
                _libraryProvider.CreateLibrary(this, selectedPath);
            }
        }

        /// <summary>
        /// Runs the import dialog, then branches on the chosen import type. Folder and file imports
        /// create a new uniquely named album and switch to it. Depth-map imports attach maps to
        /// existing pictures.
        /// </summary>
        private void OnImportCommand(object arg)
        {
            IImportImageViewModel avm = _container.Resolve<IImportImageViewModel>();
            if (avm != null)
            {
                avm.MyContext = this;
                avm.Import();


                // Nothing is imported unless the dialog reports ImportImages.
                if (avm.ImportImages)
                {
                    if (avm.ImportParams == UIImportType.Folder)
                    {
                        string selectedPath = avm.InputDirectory;
                        // A folder that is itself a recognised library is migrated into the
                        // current library rather than imported as pictures. The dialog and
                        // migration flags are raised first.
                        if (IsGlycerineLibrary(selectedPath))
                        {
                            IsShowingDialog = true;
                            IsMigrating = true;
                            _libraryProvider.MigrateLibrary(this, CurrentLibrary, selectedPath, false);
                        }
                        else
                        {
                            string defaultNewAlbumName = Alsarel.Resources.Common.Properties.Resources.DefaultNewAlbumName;
                            string newAlbumName = CurrentLibrary.GetUniqueAlbumName(defaultNewAlbumName);
                            IAlbum newAlbum = CurrentLibrary.CreateAlbum(newAlbumName);
                            _libraryProvider.ImportLFPs(CurrentLibrary, selectedPath, newAlbum);
                            this.EventAggregator.GetEvent<SwitchToAlbumEvent>().Publish(new AlsarelUINewAlbumEventArgs() { Context = this, Payload = newAlbum, ShouldEditName = true });
                        }
                    }
                    else if (avm.ImportParams == UIImportType.Files)
                    {
                        // Only files with these three extensions are kept, and the album is
                        // created only if at least one file remains.
                        string[] properExtensions = new[] { ".lfp", ".lfr", ".lfx" };
                        IList<string> selectedFiles = new List<string>();

                        foreach (string dir in avm.Files)
                        {
                            if (Alsarel.UI.Common.Behaviors.Utilities.IsProperExtension(properExtensions, Path.GetExtension(dir)))
                            {
                                selectedFiles.Add(dir);
                            }
                        }
                        if (selectedFiles.Count > 0)
                        {
                            string newAlbumName = Alsarel.Resources.Common.Properties.Resources.DefaultNewAlbumName;
                            string uniqeAlbumName = CurrentLibrary.GetUniqueAlbumName(newAlbumName);
                            IAlbum newAlbum = CurrentLibrary.CreateAlbum(uniqeAlbumName);
                            _libraryProvider.ImportLFPs(CurrentLibrary, selectedFiles.ToArray(), newAlbum);
                            this.EventAggregator.GetEvent<SwitchToAlbumEvent>().Publish(new AlsarelUINewAlbumEventArgs() { Context = this, Payload = newAlbum, ShouldEditName = true });
                        }
                    }
                    else if (avm.ImportParams == UIImportType.DepthMap)
                    {
                        // Depth maps are matched by file name without extension against each
                        // picture's Id, ignoring case. They are matched only against pictures in
                        // the Recents special album. A file abc plus the depth extension therefore
                        // goes to the picture whose Id is ABC.
                        string[] properExtensions = new[] { "."+Alsarel.Resources.Common.Properties.Resources.depthExt };
                        IList<string> selectedFiles = new List<string>();

                        foreach (string dp in avm.Files)
                        {
                            if (Alsarel.UI.Common.Behaviors.Utilities.IsProperExtension(properExtensions, Path.GetExtension(dp)))
                            {
                                selectedFiles.Add(dp);
                            }
                        }

                        if (selectedFiles.Count > 0)
                        {
                            
                            IPictureList specialAlbum = CurrentLibrary.GetSpecialAlbum(NGPictureListFilter.Recents); 
                            int totalPics = 0;
                            foreach (IPicture pic in specialAlbum.Pictures)
                            {
                                List<string> fPath =
                                    selectedFiles.Where(
                                        x =>
                                            Path.GetFileNameWithoutExtension(x)
                                                .Equals(pic.Id, StringComparison.InvariantCultureIgnoreCase))
                                        .ToList();
                                if (fPath != null && fPath.Count > 0)
                                {
                                    // When several files match one picture, only the first in
                                    // selection order is imported.
                                    string sDimFullPath = fPath[0];
                                    _libraryProvider.ImportDepthMap(pic, sDimFullPath);
                                    totalPics++;
                                }
                            }
                            // The analytics event is recorded once, with the number of pictures
                            // that received a depth map, and only if that number is above zero.
                            if (totalPics > 0)
                            {
                                NGAnalyticsSession.GetInstance().AddEvent(NGAnalyticsSession.EventType.Import, true, totalPics);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets the user pick one or more .tar calibration archives and imports each of them in
        /// turn.
        /// </summary>
        private void OnImportCalibrationDataCommand(object param)
        {
            OpenFileDialog diag = new OpenFileDialog();
            diag.Filter = String.Format("{0} (*.tar)|*.tar", Alsarel.Resources.Common.Properties.Resources.CalibrationData);
            diag.Multiselect = true;
            diag.Title = Alsarel.Resources.Common.Properties.Resources.ImportCalibrationData;
            DialogResult dr = diag.ShowDialog((this.View as Window).AsWin32Window());
            if (dr == DialogResult.OK)
            {
                // The dialog filter does not stop a typed name with another extension, so the
                // extension is checked again here.
                string[] properExtensions = { ".tar" };
                IList<string> selectedFiles = new List<string>();

                foreach (string dp in diag.FileNames)
                {
                    if (Alsarel.UI.Common.Behaviors.Utilities.IsProperExtension(properExtensions, Path.GetExtension(dp)))
                    {
                        selectedFiles.Add(dp);
                    }
                }

                if (selectedFiles.Count > 0)
                {

                    foreach (string s in selectedFiles)
                    {
                        Alsarel.UI.NGCalibrationDataImportExport.ImportCalibrationData(s);
                    }
                }
            }
        }
        private bool CanImportCalibrationDataCommand(object param)
        {
            return true;
        }
    }
}
