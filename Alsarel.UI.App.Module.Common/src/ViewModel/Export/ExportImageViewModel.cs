/*
 * Runs the dialog where the user picks an export format, a target folder and output file names for
 * a set of pictures, and records the choices for the caller. Export builds the list of format
 * descriptions, maps each one to a UIExportType, preselects the type used last and shows the view.
 * Choosing a type sets ExportParams, switches the file-name, movie and lenticular panels on or
 * off, and picks the file extension. OK builds one output name per picture, makes the names unique
 * and checks them against files already in the folder, asking the user how to handle any that
 * collide. If validation passes it stores the folder and type in the app model and sets
 * ExportImages.
 */
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.IO;

namespace Alsarel.UI.App.Module.Common.ViewModel.Export
{
    using Alsarel.Resources.Common.Properties;
    /// <summary>
    /// The results of the dialog are ExportImages, ExportParams, ExportNames and RenamingOption.
    /// They are filled in by the time OK closes the view.
    /// </summary>
    public class ExportImageViewModel : ViewModelBase, IExportImageViewModel
    {
        #region Data
        private IUnityContainer _container;
        private IAppModel _appModel;
        /// <summary>
        /// File extension for the selected type, set by GetExtension. It is empty for types that
        /// are not written as a single named file. ValidateNames applies it to every name it checks
        /// on disk.
        /// </summary>
        private string _ext = string.Empty;
        private string _fileLocation = string.Empty;
        /// <summary>
        /// Prefix that multi-picture exports start from until the user edits it.
        /// </summary>
        private string _FilePrefix = Resources.MultiplePictures;
        private string _FileName = string.Empty;
        /// <summary>
        /// Name and prefix saved when the file-name panel is hidden, so they come back when it is
        /// shown again.
        /// </summary>
        private string _lastFileName = string.Empty;
        private string _lastPrefix = string.Empty;
        /// <summary>
        /// Output names without folder or extension, one per picture in PicsToExport order. They
        /// are rebuilt on every ValidateNames call and left empty when the file-name panel is
        /// hidden.
        /// </summary>
        private IList<string> _ExportNames;
        private ObservableCollection<IPicture> _picsToExport;
        private ObservableCollection<string> _ExportTypes = new ObservableCollection<string>();
        private string _SelectedExportType;
        private PrefixOption _SelectedPrefixOption;
        private bool _ShowSingleFile = true;
        private bool _ShowFileNameOptions = true;
        private ExportWarningOption _RenamingOption;

        private bool _ShowMoreOptions;
        private bool _ShowMovieOptions;
        private bool _ShowLenticularOptions;

        private IExportMovieViewModel _ExportMovieOptions;
        private IExportLenticularViewModel _ExportLenticularOptions;
 
        /// <summary>
        /// Maps each display string in ExportTypes to its export type. The description text is the
        /// key, so two formats must never produce the same description.
        /// </summary>
        private Dictionary<string, UIExportType> _mappedExportTypes = new Dictionary<string, UIExportType>();
        #endregion

        #region Properties
        public IExportImageView View { get; set; }
        
        /// <summary>
        /// Starts false. Only OK after a successful ValidateNames sets it true, and Cancel sets it
        /// false.
        /// </summary>
        public bool ExportImages { get; private set; }

        public IAppModel CurrentApp
        {
            get
            {
                return _appModel;
            }
            set
            {
                if (_appModel != value)
                {
                    _appModel = value;
                    OnPropertyChanged("CurrentApp");
                }
            }
        }

        public IExportMovieViewModel ExportMovieOptions
        {
            get { return _ExportMovieOptions; }
            private set
            {
                if (_ExportMovieOptions != value)
                {
                    _ExportMovieOptions = value;
                    OnPropertyChanged("ExportMovieOptions");
                }
            }
        }

        public IExportLenticularViewModel ExportLenticularOptions
        {
            get { return _ExportLenticularOptions; }
            private set
            {
                if (_ExportLenticularOptions != value)
                {
                    _ExportLenticularOptions = value;
                    OnPropertyChanged("ExportLenticularOptions");
                }
            }
        }

        /// <summary>
        /// Drives the panels, the extension and the saved LastExportType. It is reset from
        /// SelectedExportType whenever that changes.
        /// </summary>
        public UIExportType ExportParams { get; set; }
              
        public string FileLocation
        {
            get 
            { 
                return _fileLocation; 
            }
            set 
            {
                if (_fileLocation != value)
                {
                    _fileLocation = value;
                    OnPropertyChanged("FileLocation");
                    // OK's enabled state depends on the folder, the name and the prefix, so each
                    // of those setters re-queries it.
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string FileName
        {
            get { return _FileName; }
            set
            {
                if (_FileName != value)
                {
                    _FileName = value;
                    OnPropertyChanged("FileName");
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }
        
        public string FilePrefix
        {
            get { return _FilePrefix; }
            set
            {
                if (_FilePrefix != value)
                {
                    _FilePrefix = value;
                    OnPropertyChanged("FilePrefix");
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public IList<string> ExportNames
        {
            get
            {
                return _ExportNames;
            }
            private set
            {
                if (_ExportNames != value)
                {
                    _ExportNames = value;
                    OnPropertyChanged("ExportNames");
                }
            }
        }

        public ObservableCollection<IPicture> PicsToExport
        {
            get
            {
                return _picsToExport;
            }
            set
            {
                if (_picsToExport != value)
                {
                    _picsToExport = value;
                    OnPropertyChanged("PicsToExport");
                }
            }
        }

        public ObservableCollection<string> ExportTypes
        {
            get
            {
                return _ExportTypes;
            }
            set
            {
                if (_ExportTypes != value)
                {
                    _ExportTypes = value;
                    OnPropertyChanged("ExportTypes");
                }
            }
        }

        public string SelectedExportType
        {
            get { return _SelectedExportType; }
            set 
            {
                if (_SelectedExportType != value)
                {
                    _SelectedExportType = value;
                    OnPropertyChanged("SelectedExportType");
                    // ExportParams must be updated first, because ConfigureMoreOptions and
                    // GetExtension both read it rather than the selected string.
                    ExportParams = GetSelectedExport();
                    ConfigureMoreOptions();
                    GetExtension();
                }
            }
        }

        public bool ShowFileNameOptions
        {
            get
            {
                return _ShowFileNameOptions;
            }
            set
            {
                if (_ShowFileNameOptions != value)
                {
                    _ShowFileNameOptions = value;
                    OnPropertyChanged("ShowFileNameOptions");

                    // Hiding the name options clears the name and prefix, but IsFileNameOK treats
                    // a hidden panel as valid, so OK is not blocked. For example, with name "IMG"
                    // and a Bundle selected, "IMG" is stashed and FileName becomes empty.
                    // Switching back to a JPEG type restores "IMG".
                    if (!_ShowFileNameOptions)
                    {
                        _lastFileName = _FileName;
                        _lastPrefix = _FilePrefix;

                        FileName = FilePrefix = string.Empty;
                    }
                    else
                    {
                        // Restoring goes through the public setters, so OK's enabled state is
                        // re-queried.
                        FileName = _lastFileName;
                        FilePrefix = _lastPrefix;
                    }
                }
            }
        }
        
        public bool ShowMoreOptions
        {
            get { return _ShowMoreOptions; }
            set
            {
                if (_ShowMoreOptions != value)
                {
                    _ShowMoreOptions = value;
                    OnPropertyChanged("ShowMoreOptions");
                }
            }
        }

        public bool ShowMovieOptions
        {
            get { return _ShowMovieOptions; }
            set
            {
                if (_ShowMovieOptions != value)
                {
                    _ShowMovieOptions = value;
                    OnPropertyChanged("ShowMovieOptions");
                }
            }
        }

        public bool ShowLenticularOptions
        {
            get { return _ShowLenticularOptions; }
            set
            {
                if (_ShowLenticularOptions != value)
                {
                    _ShowLenticularOptions = value;
                    OnPropertyChanged("ShowLenticularOptions");
                }
            }
        }

        public bool ShowSingleFile
        {
            get
            {
                return _ShowSingleFile;
            }
            set
            {
                if (_ShowSingleFile != value)
                {
                    _ShowSingleFile = value;
                    OnPropertyChanged("ShowSingleFile");
                }
            }
        }
              
        public PrefixOption SelectedPrefixOption
        {
            get { return _SelectedPrefixOption; }
            set
            {
                if (_SelectedPrefixOption != value)
                {
                    _SelectedPrefixOption = value;
                    OnPropertyChanged("SelectedPrefixOption");
                }
            }
        }

        public ExportWarningOption RenamingOption
        {
            get { return _RenamingOption; }
            set
            {
                if (_RenamingOption != value)
                {
                    _RenamingOption = value;
                    OnPropertyChanged("RenamingOption");
                }
            }
        }
      
        #endregion
        #region Commands
        public AppCommand<object> OkCommand { get; set; }
        public AppCommand<object> CancelCommand { get; set; }
        public AppCommand<object> SelectFileCommand { get; set; } 
        #endregion
        #region Constructor
        public ExportImageViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IUnityContainer container,
            IExportImageView view, IAppModel appModel)
            : base(eventAggr, regMgr)
        {
            _container = container;
            CurrentApp = appModel;

            ExportParams = UIExportType.RefocusedJpeg;

            // The field is written directly because the FileLocation setter calls OkCommand, which
            // is not created until the end of this constructor.
            if (!string.IsNullOrWhiteSpace(_appModel.LastExportFolder))
            {
                _fileLocation = _appModel.LastExportFolder;
            }

            View = view;
            View.ViewModel = this;

            CancelCommand = new AppCommand<object>(OnCancelCommand);
            // CanOkCommand decides when OK is enabled. The property setters call
            // RaiseCanExecuteChanged to re-evaluate it.
            OkCommand = new AppCommand<object>(OnOkCommand, CanOkCommand);
            SelectFileCommand = new AppCommand<object>(OnSelectFileCommand);
        } 
        #endregion
        #region Methods
        /// <summary>
        /// Precondition: call this once per instance, with MyContext already set to an
        /// IWindowModel. GetExportTypes appends to the list and to the map, and Dictionary.Add
        /// throws on a key that is already present.
        /// </summary>
        public void Export(IList<IPicture> pics)
        {
            // The pictures must be stored before GetExportTypes, whose read-only checks decide
            // which raw and depth-map formats appear.
            PicsToExport = new ObservableCollection<IPicture>(pics);
            GetExportTypes();
      
            if (PicsToExport.Count == 1)
            {
                // The name is set after GetExportTypes has selected the first type, which shows
                // the name panel. If the last-used type then hides the panel, this name is stashed
                // and restored later.
                FileName = PicsToExport[0].Name;
            }

            ShowSingleFile = (PicsToExport.Count == 1);
            // If the last-used type is not in this list, for example an internal-only type in a
            // non-internal build, the first entry is selected.
            SelectedExportType = SelectLastExportType(_appModel.LastExportType);

            View.ShowView(MyContext);
        }

        /// <summary>
        /// Each helper view model is resolved from the container only once and then reused, taking
        /// this dialog's context when it is created. The movie options receive the pictures and
        /// type on every selection. The lenticular options receive the pictures only when first
        /// created.
        /// </summary>
        private void GetExtraOptions()
        {
            if (ShowMovieOptions)
            {
                if (ExportMovieOptions == null)
                {
                    ExportMovieOptions = _container.Resolve<IExportMovieViewModel>();
                    ExportMovieOptions.MyContext = this.MyContext;
                }

                ExportMovieOptions.ShowOptions(PicsToExport, ExportParams);
            }
            else if (ShowLenticularOptions)
            {
                if (ExportLenticularOptions == null)
                {
                    ExportLenticularOptions = _container.Resolve<IExportLenticularViewModel>();
                    ExportLenticularOptions.MyContext = this.MyContext;
                    ExportLenticularOptions.ShowOptions(PicsToExport);
                }
            }
        }

        private void ConfigureMoreOptions()
        {
            // These four types have no file name to edit. In GetExtension each of them also gets
            // an empty extension.
            ShowFileNameOptions = ((ExportParams != UIExportType.Bundle) && (ExportParams != UIExportType.ExplodedTiffStackFolder) &&
                (ExportParams != UIExportType.Lenticular) && (ExportParams != UIExportType.DepthMap));

            ShowMovieOptions = ((ExportParams == UIExportType.PNGMovie)
                || (ExportParams == UIExportType.H264Movie)
                || (ExportParams == UIExportType.AnimatedGIF));

            ShowLenticularOptions = ((ExportParams == UIExportType.Lenticular));

            // The movie and lenticular flags must be set before GetExtraOptions, which reads them
            // to decide what to resolve.
            ShowMoreOptions = (ShowMovieOptions || ShowLenticularOptions);
            GetExtraOptions();
        }

        /// <summary>
        /// Types without a case here, such as PNGMovie, AnimatedGIF and Lenticular, fall to the
        /// default and get an empty extension.
        /// </summary>
        private void GetExtension()
        {
            _ext = string.Empty;

            switch (ExportParams)
            {
                case UIExportType.XRawLfp:
                    _ext = Resources.lfxExt;
                    break;

                case UIExportType.Bundle:
                    _ext = string.Empty;
                    break;

                case UIExportType.DepthMap:
                    _ext = string.Empty;
                    break;

                case UIExportType.ExplodedTiffStackFolder:
                    _ext = string.Empty;
                    break;

                case UIExportType.H264Movie:
                    _ext = Resources.h264MovieExt;
                    break;

                case UIExportType.Jps3dJpegStereo:
                    _ext = Resources.StereoJpegExt;
                    break;

                case UIExportType.AdjustableWarpStackLfp:
                    _ext = Resources.lfpExt;
                    break;

                case UIExportType.RawLfp:
                    _ext = Resources.lfrExt;
                    break;

                case UIExportType.RefocusedJpeg:
                    _ext = Resources.jpegExt;
                    break;

                case UIExportType.RedCyanExtendedFocusJpeg:
                    _ext = Resources.jpegExt;
                    break;

                case UIExportType.PackagedStackForUpload:
                    _ext = Resources.lfpExt;
                    break;
                case UIExportType.StillTiff:
                    _ext = Resources.tiffExt;
                    break;
                case UIExportType.AdjustableXRawLfp:
                    _ext = Resources.lfxExt;
                    break;
                default:
                    _ext = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Falls back to RefocusedJpeg when the selected string is not a known description.
        /// </summary>
        private UIExportType GetSelectedExport()
        {
            UIExportType export = UIExportType.RefocusedJpeg;

            if (_mappedExportTypes.ContainsKey(_SelectedExportType))
            {
                export = _mappedExportTypes[_SelectedExportType];
            }

            return export;
        }

        /// <summary>
        /// Each export type is mapped at most once, so the first match is the only match whatever
        /// order the dictionary enumerates in.
        /// </summary>
        private string SelectLastExportType(UIExportType lastExportType)
        {
            string selection = ExportTypes[0];

            foreach (var kvp in _mappedExportTypes)
            {
                if (kvp.Value == lastExportType)
                {
                    selection = kvp.Key;
                    break;
                }
            }

            return selection;
        }

        private void CloseView()
        {
            View.CloseView();
        }

        /// <summary>
        /// Builds the display list and the map in step. The counter i must advance exactly once for
        /// each string added to ExportTypes, or descriptions would map to the wrong types.
        /// </summary>
        private void GetExportTypes()
        {           
            int i = 0;

            ExportTypes.Add(GetExportDescription(Resources.RefocusedJpeg, Resources.jpegExt));
            ExportTypes.Add(GetExportDescription(Resources.RedCyanExtendedFocusJpeg, Resources.jpegExt));
            ExportTypes.Add(GetExportDescription(Resources.StereoJpeg, Resources.StereoJpegExt));
            ExportTypes.Add(GetExportDescription(Resources.Tiff, Resources.tiffExt));

            _mappedExportTypes.Add(ExportTypes[i++], UIExportType.RefocusedJpeg);
            _mappedExportTypes.Add(ExportTypes[i++], UIExportType.RedCyanExtendedFocusJpeg);
            _mappedExportTypes.Add(ExportTypes[i++], UIExportType.Jps3dJpegStereo);
            _mappedExportTypes.Add(ExportTypes[i++], UIExportType.StillTiff);

            // Internal-only formats, the warp stacks, the upload package, the picture bundle and
            // the animated GIF, appear only when the window reports an internal build.
            bool isInternal = IsInternalBuild();

            if (isInternal)
            {
                ExportTypes.Add(GetExportDescription(Resources.WarpStack, Resources.lfpExt));
                ExportTypes.Add(GetExportDescription(Resources.PackageStackLfpForUpload, Resources.lfpExt));
                ExportTypes.Add(Resources.PictureBundle);
                _mappedExportTypes.Add(ExportTypes[i++], UIExportType.AdjustableWarpStackLfp);
                _mappedExportTypes.Add(ExportTypes[i++], UIExportType.PackagedStackForUpload);
                _mappedExportTypes.Add(ExportTypes[i++], UIExportType.Bundle);
            }
            
            // With two pictures, one of them read-only, the raw formats and the depth map both
            // appear. When every picture is read-only, neither appears. An empty list shows the
            // raw formats but not the depth map, because AllReadOnly and HasNonReadOnly both
            // return false for it.
            if (!AllReadOnly())
            {
                ExportTypes.Add(GetExportDescription(Resources.XRawLfp, Resources.lfxExt));
                _mappedExportTypes.Add(ExportTypes[i++], UIExportType.XRawLfp);

                if (isInternal)
                {
                    ExportTypes.Add(GetExportDescription(Resources.XRawAdjustableLfp, Resources.lfxExt));
                    _mappedExportTypes.Add(ExportTypes[i++], UIExportType.AdjustableXRawLfp);
                }

                ExportTypes.Add(GetExportDescription(Resources.RawLfp, Resources.lfrExt));
                _mappedExportTypes.Add(ExportTypes[i++], UIExportType.RawLfp);
            }

            if (HasNonReadOnly())
            {
                ExportTypes.Add(Resources.DepthMap);
                _mappedExportTypes.Add(ExportTypes[i++], UIExportType.DepthMap);
            }
            
            ExportTypes.Add(Resources.EditableLivingPicture);
            _mappedExportTypes.Add(ExportTypes[i++], UIExportType.ExplodedTiffStackFolder);

            ExportTypes.Add(GetExportDescription(Resources.H264Movie, Resources.h264MovieExt));
            _mappedExportTypes.Add(ExportTypes[i++], UIExportType.H264Movie);

            ExportTypes.Add(Resources.PNGMovie);
            _mappedExportTypes.Add(ExportTypes[i++], UIExportType.PNGMovie);

            if (isInternal)
            {
                ExportTypes.Add(GetExportDescription(Resources.AnimatedGIF, Resources.GIFMovie));
                // ConfigureMoreOptions treats the animated GIF as a movie type.
                _mappedExportTypes.Add(ExportTypes[i++], UIExportType.AnimatedGIF);
            }

            ExportTypes.Add(Resources.Lenticular);
            _mappedExportTypes.Add(ExportTypes[i++], UIExportType.Lenticular);

            // Selecting the first entry runs the SelectedExportType setter, which sets
            // ExportParams, the panels and the extension for RefocusedJpeg.
            SelectedExportType = ExportTypes[0];
        }

        /// <summary>
        /// For example, format text "X" with extension "jpg" gives "X (*.jpg)".
        /// </summary>
        private string GetExportDescription(string fmt, string ext)
        {
            return string.Format("{0} (*.{1})", fmt, ext);
        }

        /// <summary>
        /// Returns false for a null or empty list.
        /// </summary>
        private bool AllReadOnly()
        {
            bool allReadOnly = false;

            if ((PicsToExport != null) && (PicsToExport.Count > 0))
            {
                var rPics = PicsToExport.Where(p => p.IsReadOnly);
                int readOnlyCount = rPics.ToList().Count;

                allReadOnly = (readOnlyCount == PicsToExport.Count);
            }

            return allReadOnly;
        }

        /// <summary>
        /// Returns false for a null or empty list.
        /// </summary>
        private bool HasNonReadOnly()
        {
            bool hasNonReadOnly = false;

            if (PicsToExport != null)
            {
                foreach (IPicture p in PicsToExport)
                {
                    if (!p.IsReadOnly)
                    {
                        hasNonReadOnly = true;
                        break;
                    }
                }
            }

            return hasNonReadOnly;
        }

        /// <summary>
        /// Precondition: MyContext must be an IWindowModel. The `as` cast gives null otherwise, and
        /// reading IsInternalBuild then throws.
        /// </summary>
        private bool IsInternalBuild()
        {
            IWindowModel window = MyContext as IWindowModel;
            return window.IsInternalBuild;
        }

        /// <summary>
        /// Returns true when the export may go ahead. It fills ExportNames, and when names collide
        /// with files already in the folder it applies the option the user picks in the warning
        /// dialog.
        /// </summary>
        private bool ValidateNames()
        {
            bool proceedWithExport = true;
           
            // Overwrite is the result whenever no collision warning is shown.
            RenamingOption = ExportWarningOption.OverwriteExistingFiles;
          
            ExportNames = new List<string>();

            // Types without a file-name panel skip naming entirely and leave ExportNames empty.
            if (!ShowFileNameOptions)
            {
                return true;
            }

            if (PicsToExport.Count > 0)
            {
                int offset = 0;
                int start = 1;

                // Three cases follow. A single file uses FileName. Multiple pictures with
                // UseOriginal use each picture's own name without folder or extension. Multiple
                // pictures with UsePrefix number the prefix from 1, so prefix "P" and three
                // pictures give "P-1", "P-2", "P-3".
                if (!_ShowSingleFile && (_SelectedPrefixOption == PrefixOption.UsePrefix))
                {
                    offset = 1;
                    start = 0;
                }

                foreach (var p in PicsToExport)
                {
                    if ((_ShowSingleFile == false) && (_SelectedPrefixOption == PrefixOption.UseOriginal))
                    {
                        ExportNames.Add(Path.GetFileNameWithoutExtension(Utilities.StripPath(p.Name)));
                    }
                    else
                    {
                        string fileRoot = _ShowSingleFile ? _FileName : _FilePrefix;

                        if (offset > 0)
                        {
                            ExportNames.Add(string.Format("{0}-{1}", fileRoot, offset));
                        }
                        else
                        {
                            ExportNames.Add(fileRoot);
                        }

                        ++offset;
                    }              
                }

                // Renames later duplicates to the first free "-n" suffix. For example, original
                // names [a, a, a] become [a, a-1, a-2]: index 1 becomes "a-1", then index 2 skips
                // the taken "a-1" and becomes "a-2". Index 0 keeps its name unless start is 0.
                for (int index = start; index < ExportNames.Count; ++index)
                {
                    string fileName = ExportNames[index];
                    int count = ExportNames.Where(f => f.Equals(fileName)).Count();

                    if (count > 1)
                    {
                        fileName = GetUniqueName(fileName, ExportNames);
                        ExportNames[index] = fileName;
                    }
                }
                
                bool pathExists = false;
                IList<string> collisions = new List<string>();

                foreach (var outFile in ExportNames)
                {
                    // Path.ChangeExtension replaces an extension already in the name. For example,
                    // file name "a.b" checked as a JPEG becomes "a" with the JPEG extension.
                    string filePath = Path.Combine(_fileLocation, Path.ChangeExtension(outFile, _ext));
                    
                    pathExists = File.Exists(filePath);

                    if (pathExists)
                    {
                        collisions.Add(outFile);
                    }
                }

                if (collisions.Count > 0)
                {
                    // SelectedOption is read straight after ShowWarning returns, so the user's
                    // choice must be made by the time that call returns.
                    var exportWarning = _container.Resolve<IExportWarningViewModel>();
                    exportWarning.MyContext = this;

                    if (exportWarning != null)
                    {
                        exportWarning.ShowWarning(collisions);
                    
                        // A chosen option other than CancelExport lets the export continue; closing
                        // the warning without a choice cancels it. Overwrite keeps the names unchanged.
                        proceedWithExport = (exportWarning.SelectedOption != ExportWarningOption.CancelExport) && (exportWarning.SelectedOption != ExportWarningOption.NoSelection);

                        RenamingOption = exportWarning.SelectedOption;

                        if (proceedWithExport && (RenamingOption == ExportWarningOption.RenameWithSuffix))
                        {                            
                            // Each colliding name gets the first "-n" suffix that is free both on
                            // disk and in the updated name list, so two renamed entries cannot end
                            // up with the same name. For example, if "P-1" exists in the folder it
                            // becomes "P-1-1", or "P-1-2" if that is taken too.
                            for (int index = 0; index < ExportNames.Count; ++index)
                            {
                                string newName = ExportNames[index];

                                if (collisions.Contains(newName))
                                {
                                    int suffix = 1;
                                    string newFileName = newName;
                                    bool result = false;

                                    do
                                    {
                                        newFileName = string.Format("{0}-{1}", newName, suffix++);
                                        string filePath = Path.Combine(_fileLocation, Path.ChangeExtension(newFileName, _ext));
                                        result = File.Exists(filePath) || (ExportNames.Where(f => f.Equals(newFileName)).Count() > 0);
                                    }
                                    while (result);

                                    ExportNames[index] = newFileName;
                                }                               
                            }
                        }
                        
                    }
                }
            }

            return (proceedWithExport);
        }

        /// <summary>
        /// Counts up from 1 and returns the first "name-n" not in the list. It checks only the
        /// list; the disk is checked later in ValidateNames.
        /// </summary>
        private string GetUniqueName(string fName, IList<string> exportNames)
        {
            string newName = fName;

            int i = 0;
            bool found = false;

            while (!found)
            {
                newName = string.Format("{0}-{1}", fName, ++i);
                found = !exportNames.Contains(newName);
            }

            return newName;
        }
        #endregion
        #region Commands
        private void OnCancelCommand(object param)
        {
            ExportImages = false;
            CloseView(); 
        }

        private void OnOkCommand(object param)
        {
            // When validation fails, for example because the user cancels the collision warning,
            // the dialog stays open and nothing is saved.
            if (ValidateNames())
            {
                // The chosen folder itself, which the next export starts in.
                _appModel.LastExportFolder = FileLocation;
                _appModel.LastExportType = ExportParams;

                ExportImages = true;
                CloseView();
           }
        }

        /// <summary>
        /// OK needs a non-empty folder and, where the name panel is shown, a non-blank name or
        /// prefix.
        /// </summary>
        private bool CanOkCommand(object param)
        {
            return ((FileLocation != null) && (FileLocation.Length > 0) && IsFileNameOK());
        }

        /// <summary>
        /// A hidden name panel and multiple pictures using their original names both count as valid
        /// without any input.
        /// </summary>
        private bool IsFileNameOK()
        {
            bool naming_ok = true;

            if (ShowFileNameOptions)
            {
                if (ShowSingleFile)
                {
                    naming_ok = (!string.IsNullOrWhiteSpace(FileName) && (FileName.Length > 0));
                }
                else if (SelectedPrefixOption == PrefixOption.UsePrefix)
                {
                    naming_ok = (!string.IsNullOrWhiteSpace(FilePrefix) && (FilePrefix.Length > 0));
                }
            }

            return (naming_ok);
        }

        private void OnSelectFileCommand(object param)
        {
            FolderBrowserDialog fd = new FolderBrowserDialog();
            // The browser opens at the last saved export folder, not the folder currently entered.
            // If the browser is cancelled, FileLocation is left unchanged.
            fd.SelectedPath = _appModel.LastExportFolder;

            if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                FileLocation = fd.SelectedPath;
            }
        }
        #endregion

        #region IExportImageViewModel Members



        /// <summary>
        /// Forwards the interface member to the base class context, which Export passes to the view
        /// and IsInternalBuild reads.
        /// </summary>
        object IExportImageViewModel.MyContext
        {
            get
            {
                return base.MyContext;
            }
            set
            {
                base.MyContext = value;
            }
        }

        #endregion
    }
}
