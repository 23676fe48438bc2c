/*
 * Runs a movie-export options dialog. It fills string option lists from localized resources and
 * keeps a dictionary from each shown string to the matching NGExportMovieParameters value. Each
 * Selected* setter looks the new string up there and writes the result straight into MovieParams.
 * Export resolves the view from the Unity container, builds the options and shows the view.
 * ShowOptions builds options limited to one export type without showing anything. The save dialog
 * sets FileLocation, which enables OK; OK or Cancel then sets ExportMovies and closes the view.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Text;

using LRes = Alsarel.Resources.Common.Properties.Resources;
using AlsarelView = Alsarel.UI.App.Module.Common.View.Export;
using AlsarelCommon = Alsarel.UI.Common;
using AlsarelModels = Alsarel.UI.Models;

namespace Alsarel.UI.App.Module.Common.ViewModel.Export
{
    using System.Windows.Forms;

    /// <summary>
    /// Movie View Model class
    /// </summary>
    public class ExportMovieViewModel : AlsarelCommon.ViewModelBase, IExportMovieViewModel
    {
        #region Members

        /// <summary>
        /// Path chosen in the save dialog. When the PNG series compression is picked,
        /// StripExtension rewrites it to a location without the movie extension.
        /// </summary>
        private string _fileLocation = string.Empty;

        /// <summary>
        /// Used only to resolve the export view each time Export runs.
        /// </summary>
        private IUnityContainer _container;
        private ObservableCollection<AlsarelModels.IPicture> _picsToExport;
        private ObservableCollection<string> _outputSizes;
        private string _selectedOutputSize = string.Empty;
        private ObservableCollection<string> _compressions;
        private string _selectedCompression = string.Empty;
        private ObservableCollection<string> _renderQualities;
        private string _selectedRenderQuality = string.Empty;
        private ObservableCollection<string> _FPSList = null;
        private ObservableCollection<string> _StereoList = null;
        /// <summary>
        /// Maps each displayed quality string to its enum value. All five maps use localized
        /// strings as keys, so two resource strings with the same text would make Dictionary.Add
        /// throw inside InitOptions.
        /// </summary>
        private Dictionary<string, NGExportMovieParameters.MovieRenderQuality> _mappedQualities =
            new Dictionary<string, NGExportMovieParameters.MovieRenderQuality>();
        private Dictionary<string, NGExportMovieParameters.MovieCompression> _mappedCompressions =
            new Dictionary<string, NGExportMovieParameters.MovieCompression>();
        private Dictionary<string, NGExportMovieParameters.MovieOutputSize> _mappedSizes =
            new Dictionary<string, NGExportMovieParameters.MovieOutputSize>();
        /// <summary>
        /// Keyed by the literal strings also placed in FPSList, so the two lists must stay in step
        /// for GetSelectedFPS to find a value.
        /// </summary>
        private Dictionary<string, float> _mappedFPS = new Dictionary<string, float>();
        private Dictionary<string, NGExportMovieParameters.StereoMode> _mappedStereoModes =
            new Dictionary<string, NGExportMovieParameters.StereoMode>();
        private AlsarelModels.IAppModel _appModel;

        /// <summary>
        /// Extension appended or stripped when switching to or from the PNG series. It stays empty
        /// until a file has been picked, and while empty both AddExtension and StripExtension leave
        /// the path unchanged.
        /// </summary>
        private string _extension = string.Empty;
        private string _SelectedFPS = null;
        private string _SelectedStereoMode = null;
        /// <summary>
        /// Starts true because the default render quality is Fast, which is the only quality that
        /// allows stereo output.
        /// </summary>
        private bool _CanExport3D = true;
        private bool _ShowCompression = true;

        /// <summary>
        /// Null means every compression type is offered; a value limits Compressions to that export
        /// type.
        /// </summary>
        private AlsarelModels.UIExportType? _restrictedType = null;

        #endregion

        #region Properties

        /// <summary>
        /// View accessor property
        /// </summary>
        public AlsarelView.IExportMovieView View { get; set; }

        /// <summary>
        /// Gets wether movies should be exported or not
        /// </summary>
        public bool ExportMovies { get; private set; }

        /// <summary>
        /// Gets the app model
        /// </summary>
        public AlsarelModels.IAppModel CurrentApp
        {
            get { return _appModel; }
            set
            {
                if (_appModel != value)
                {
                    _appModel = value;
                    OnPropertyChanged("CurrentApp");
                }
            }
        }

        /// <summary>
        /// Gets or sets the movie parameters.
        /// </summary>
        /// <value>
        /// The movie parameters.
        /// </value>
        public NGExportMovieParameters MovieParams { get; set; }

        /// <summary>
        /// Gets or sets the ok command.
        /// </summary>
        /// <value>
        /// The ok command.
        /// </value>
        public AlsarelCommon.AppCommand<object> OkCommand { get; set; }

        /// <summary>
        /// Gets or sets the cancel command.
        /// </summary>
        /// <value>
        /// The cancel command.
        /// </value>
        public AlsarelCommon.AppCommand<object> CancelCommand { get; set; }

        /// <summary>
        /// Gets or sets the select file command.
        /// </summary>
        /// <value>
        /// The select file command.
        /// </value>
        public AlsarelCommon.AppCommand<object> SelectFileCommand { get; set; }

        /// <summary>
        /// Gets or sets the file location.
        /// </summary>
        /// <value>
        /// The file location.
        /// </value>
        public string FileLocation
        {
            get { return _fileLocation; }
            set
            {
                if (_fileLocation != value)
                {
                    _fileLocation = value;
                    OnPropertyChanged("FileLocation");
                    // The OK command's CanExecute depends on FileLocation being non-empty, so the
                    // button is re-evaluated on every change. OkCommand must therefore exist
                    // before this setter first runs.
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the pics to export.
        /// </summary>
        /// <value>
        /// The pics to export.
        /// </value>
        public ObservableCollection<AlsarelModels.IPicture> PicsToExport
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

        /// <summary>
        /// Gets or sets the output sizes list.
        /// </summary>
        /// <value>
        /// The output sizes.
        /// </value>
        public ObservableCollection<string> OutputSizes
        {
            get
            {
                return _outputSizes;
            }
            set
            {
                if (_outputSizes != value)
                {
                    _outputSizes = value;
                    OnPropertyChanged("OutputSizes");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected output size.
        /// </summary>
        /// <value>
        /// The selected size.
        /// </value>
        public string SelectedOutputSize
        {
            get
            {
                return _selectedOutputSize;
            }
            set
            {
                if (_selectedOutputSize != value)
                {
                    _selectedOutputSize = value;
                    OnPropertyChanged("SelectedOutputSize");
                    // Any non-null string that is not a key of _mappedSizes makes the lookup
                    // throw, so only entries of OutputSizes should be assigned.
                    MovieParams.outputSize = GetSelectedOutputSize();
                }
            }
        }

        /// <summary>
        /// Gets or sets the compression options.
        /// </summary>
        /// <value>
        /// The compressions.
        /// </value>
        public ObservableCollection<string> Compressions
        {
            get
            {
                return _compressions;
            }
            set
            {
                if (_compressions != value)
                {
                    _compressions = value;
                    OnPropertyChanged("Compressions");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected compression.
        /// </summary>
        /// <value>
        /// The selected compression.
        /// </value>
        public string SelectedCompression
        {
            get
            {
                return _selectedCompression;
            }
            set
            {
                if (_selectedCompression != value)
                {
                    _selectedCompression = value;
                    OnPropertyChanged("SelectedCompression");
                    // The compression decides the file type, and the branches below keep the path
                    // consistent with it. Leaving the PNG series appends _extension, because that
                    // choice earlier stripped it. Entering the PNG series strips _extension, since
                    // the output is a series of files rather than one movie file.
                    MovieParams.compression = GetSelectedCompression();
                    if (MovieParams.compression == NGExportMovieParameters.MovieCompression.PNGSeries)
                    {
                        MovieParams.fileType = NGExportMovieParameters.FileType.FileTypePng;
                        FileLocation = StripExtension(FileLocation);
                    }
                    else if (MovieParams.compression == NGExportMovieParameters.MovieCompression.AnimatedGIF)
                    {
                        // The extension is added back only when coming from the PNG type, so
                        // switching between GIF and H264 leaves the path untouched.
                        if (MovieParams.fileType == NGExportMovieParameters.FileType.FileTypePng)
                        {
                            FileLocation = AddExtension(FileLocation);
                        }
                        MovieParams.fileType = NGExportMovieParameters.FileType.FileTypeGif;
                    }
                    else
                    {
                        if (MovieParams.fileType == NGExportMovieParameters.FileType.FileTypePng)
                        {
                            FileLocation = AddExtension(FileLocation);
                        }
                        MovieParams.fileType = NGExportMovieParameters.FileType.FileTypeH264;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the render profile list.
        /// </summary>
        /// <value>
        /// The profiles.
        /// </value>
        public ObservableCollection<string> RenderQualities
        {
            get
            {
                return _renderQualities;
            }
            set
            {
                if (_renderQualities != value)
                {
                    _renderQualities = value;
                    OnPropertyChanged("RenderQualities");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected render profile.
        /// </summary>
        /// <value>
        /// The selected profile.
        /// </value>
        public string SelectedRenderQuality
        {
            get
            {
                return _selectedRenderQuality;
            }
            set
            {
                if (_selectedRenderQuality != value)
                {
                    _selectedRenderQuality = value;
                    OnPropertyChanged("SelectedRenderQuality");
                    // Fast is the only quality that keeps 3D options enabled. Choosing any other
                    // quality forces stereo back to the first StereoList entry, which InitOptions
                    // fills with 2D.
                    MovieParams.renderQuality = GetSelectedRenderQuality();
                    CanExport3D = MovieParams.renderQuality == NGExportMovieParameters.MovieRenderQuality.Fast;
                    if (!CanExport3D)
                    {
                        // InitOptions builds StereoList only after it sets the quality. The
                        // default of Fast keeps this branch from running at that point, while
                        // StereoList is still null.
                        SelectedStereoMode = StereoList[0];
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the FPS list.
        /// </summary>
        /// <value>
        /// The FPSes.
        /// </value>
        public ObservableCollection<string> FPSList
        {
            get
            {
                return _FPSList;
            }
            set
            {
                if (_FPSList != value)
                {
                    _FPSList = value;
                    OnPropertyChanged("FPSList");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected FPS.
        /// </summary>
        /// <value>
        /// The selected FPS.
        /// </value>
        public string SelectedFPS
        {
            get
            {
                return _SelectedFPS;
            }
            set
            {
                if (_SelectedFPS != value)
                {
                    _SelectedFPS = value;
                    OnPropertyChanged("SelectedFPS");
                    // Converts the chosen string to a frame rate through _mappedFPS; for example,
                    // "25" gives 25.0f.
                    MovieParams.fps = GetSelectedFPS();
                }
            }
        }

        /// <summary>
        /// Gets or sets the stereo list.
        /// </summary>
        /// <value>
        /// The stereo modes.
        /// </value>
        public ObservableCollection<string> StereoList
        {
            get
            {
                return _StereoList;
            }
            set
            {
                if (_StereoList != value)
                {
                    _StereoList = value;
                    OnPropertyChanged("StereoList");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected stereo mode.
        /// </summary>
        /// <value>
        /// The selected mode.
        /// </value>
        public string SelectedStereoMode
        {
            get
            {
                return _SelectedStereoMode;
            }
            set
            {
                if (_SelectedStereoMode != value)
                {
                    _SelectedStereoMode = value;
                    OnPropertyChanged("SelectedStereoMode");
                    // Only keys of _mappedStereoModes are valid here; any other non-null string
                    // makes the lookup throw.
                    MovieParams.stereoMode = GetSelectedStereoMode();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether we should be able to select 3d mode.
        /// </summary>
        /// <value>
        /// Can export 3D.
        /// </value>
        public bool CanExport3D
        {
            get
            {
                return _CanExport3D;
            }
            set
            {
                if (_CanExport3D != value)
                {
                    _CanExport3D = value;
                    OnPropertyChanged("CanExport3D");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to show the compression option.
        /// </summary>
        /// <value>
        /// Show Compression.
        /// </value>
        public bool ShowCompression
        {
            get
            {
                return _ShowCompression;
            }
            set
            {
                if (_ShowCompression != value)
                {
                    _ShowCompression = value;
                    OnPropertyChanged("ShowCompression");
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="eventAggr">Event Aggregator passed by DI</param>
        /// <param name="regMgr">Region Manager passed by DI</param>
        /// <param name="container">Unity container passed by DI</param>
        /// <param name="appModel">app model passed by DI</param>
        public ExportMovieViewModel(IEventAggregator eventAggr,
            IRegionManager regMgr,
            IUnityContainer container,
            AlsarelModels.IAppModel appModel)
            : base(eventAggr, regMgr)
        {
            _container = container;
            // MovieParams must exist before any Selected* setter runs, because every one of those
            // setters writes into it. The 30 fps and 2D defaults match the entries that
            // InitOptions later selects by default.
            MovieParams = new NGExportMovieParameters()
                            {
                                fileType = NGExportMovieParameters.FileType.FileTypeH264,
                                stereoMode = NGExportMovieParameters.StereoMode.StereoMode2D,
                                fps = 30.0f,
                            };
            this.CurrentApp = appModel;

            CancelCommand = new AlsarelCommon.AppCommand<object>(OnCancelCommand);
            // CanOkCommand gates OK on a non-empty FileLocation, and the FileLocation setter
            // refreshes that state.
            OkCommand = new AlsarelCommon.AppCommand<object>(OnOkCommand, CanOkCommand);
            SelectFileCommand = new AlsarelCommon.AppCommand<object>(OnSelectFileCommand);
        }

        #endregion

        #region Export methods

        /// <summary>
        /// Exports the specified pics.
        /// </summary>
        /// <param name="pics">The pics.</param>
        public void Export(IList<AlsarelModels.IPicture> pics)
        {
            // Clears any restriction left by an earlier ShowOptions call, so every compression
            // type is offered and the compression row is visible.
            this._restrictedType = null;
            ShowCompression = true;
            // A fresh view is resolved from the container on every call and bound back to this
            // view model before it is shown.
            this.View = _container.Resolve<Alsarel.UI.App.Module.Common.View.Export.IExportMovieView>();
            this.View.ViewModel = this;
            // The pictures are copied into a new collection before InitOptions, because
            // HasReadOnly reads PicsToExport to decide whether Best quality is offered.
            PicsToExport = new ObservableCollection<AlsarelModels.IPicture>(pics);
            InitOptions();
            // Options are built before the view is shown, so the lists and selections already
            // exist when the view binds to them.
            View.ShowView(MyContext);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Shows the options.
        /// </summary>
        /// <param name="pics">The pics.</param>
        /// <param name="exportParams">The export params.</param>
        public void ShowOptions(IList<AlsarelModels.IPicture> pics, AlsarelModels.UIExportType exportParams)
        {
            // The compression row is shown only for the H264 type; for the other types,
            // InitOptions offers at most one compression entry.
            ShowCompression = (exportParams == AlsarelModels.UIExportType.H264Movie);
            this._restrictedType = exportParams;
            PicsToExport = new ObservableCollection<AlsarelModels.IPicture>(pics);
            InitOptions();
        }

        private bool IsInternalBuild()
        {
            // Expects MyContext to be an IWindowModel. Internal builds get the extra output sizes
            // and the animated GIF compression.
            return (MyContext as Alsarel.UI.Models.IWindowModel).IsInternalBuild;
        }

        /// <summary>
        /// Inits the options.
        /// </summary>
        private void InitOptions()
        {
            // Cleared on each rebuild, so a previous OK does not carry over into a new session.
            ExportMovies = false;

            // The maps are replaced before any selection is assigned below, because each Selected*
            // setter looks its new string up in them. Rebuilding the string lists without the maps
            // would leave stale keys.
            _mappedQualities = new Dictionary<string, NGExportMovieParameters.MovieRenderQuality>();
            _mappedCompressions = new Dictionary<string, NGExportMovieParameters.MovieCompression>();
            _mappedSizes = new Dictionary<string, NGExportMovieParameters.MovieOutputSize>();
            _mappedFPS = new Dictionary<string, float>();
            _mappedStereoModes = new Dictionary<string, NGExportMovieParameters.StereoMode>();

            // Setup output size options
            OutputSizes = new ObservableCollection<string>();

            OutputSizes.Add(LRes.MovieSize1080);
            OutputSizes.Add(LRes.MovieSize720);

            // Keys are taken back from the list by index, so each map entry pairs with the string
            // at the same position.
            _mappedSizes.Add(OutputSizes[0], NGExportMovieParameters.MovieOutputSize.X1080);
            _mappedSizes.Add(OutputSizes[1], NGExportMovieParameters.MovieOutputSize.X720);
            
            // If the previous selection already holds the same string, the setter skips and
            // MovieParams keeps its earlier size, which is the same value.
            SelectedOutputSize = OutputSizes[1];            // 720 Size

            // Only show the extra size options on internal builds

            if (IsInternalBuild())
            {
                OutputSizes.Add(LRes.MovieSize480);
                OutputSizes.Add(LRes.MovieSize360);
                OutputSizes.Add(LRes.MovieSize240);
                OutputSizes.Add(LRes.MovieSize144);
                OutputSizes.Add(LRes.MovieSize100);
                OutputSizes.Add(LRes.MovieSize1440);

                // Indexes 2 to 7 exist only after the six extra strings above have been added.
                _mappedSizes.Add(OutputSizes[2], NGExportMovieParameters.MovieOutputSize.X480);
                _mappedSizes.Add(OutputSizes[3], NGExportMovieParameters.MovieOutputSize.X360);
                _mappedSizes.Add(OutputSizes[4], NGExportMovieParameters.MovieOutputSize.X240);
                _mappedSizes.Add(OutputSizes[5], NGExportMovieParameters.MovieOutputSize.X144);
                _mappedSizes.Add(OutputSizes[6], NGExportMovieParameters.MovieOutputSize.X100);
                _mappedSizes.Add(OutputSizes[7], NGExportMovieParameters.MovieOutputSize.X1440);
            }
            
            RenderQualities = new ObservableCollection<string>();
            RenderQualities.Add(LRes.RenderQualityFast);
            _mappedQualities.Add(RenderQualities[0], NGExportMovieParameters.MovieRenderQuality.Fast);
            // If any picture is read-only, only Fast is offered; otherwise Best is added at index
            // 1.
            if (!HasReadOnly())
            {
                RenderQualities.Add(LRes.RenderQualityBest);
                _mappedQualities.Add(RenderQualities[1], NGExportMovieParameters.MovieRenderQuality.Best);
            }
            // Selecting Fast keeps CanExport3D true, so the setter does not reach for StereoList,
            // which is not built yet.
            SelectedRenderQuality = RenderQualities[0];     // Fast

            Compressions = new ObservableCollection<string>();
            // Shared running index, so each mapping picks up the string just appended whatever
            // combination of groups was added before it.
            int resultIndex = 0;
            // With no restriction all groups are added in order: three H264 entries at 0 to 2, the
            // PNG series at 3, and, on internal builds, GIF at 4.
            if (!_restrictedType.HasValue || _restrictedType == AlsarelModels.UIExportType.H264Movie)
            {
                Compressions.Add(LRes.H264Quality);
                Compressions.Add(LRes.H264Balanced);
                Compressions.Add(LRes.H264Size);

                _mappedCompressions.Add(Compressions[resultIndex++], NGExportMovieParameters.MovieCompression.H264Quality);
                _mappedCompressions.Add(Compressions[resultIndex++], NGExportMovieParameters.MovieCompression.H264Balanced);
                _mappedCompressions.Add(Compressions[resultIndex++], NGExportMovieParameters.MovieCompression.H264Size);
            }

            // With the PNG restriction only this entry is added, so it lands at index 0.
            if (!_restrictedType.HasValue || _restrictedType == AlsarelModels.UIExportType.PNGMovie)
            {
                Compressions.Add(LRes.PNGMovie);
                _mappedCompressions.Add(Compressions[resultIndex++], NGExportMovieParameters.MovieCompression.PNGSeries);
            }
            // GIF is offered only on internal builds, both when unrestricted and when restricted
            // to AnimatedGIF.
            if (IsInternalBuild())
            {
                if (!_restrictedType.HasValue || _restrictedType == AlsarelModels.UIExportType.AnimatedGIF)
                {
                    Compressions.Add(LRes.AnimatedGIF);
                    _mappedCompressions.Add(Compressions[resultIndex++], NGExportMovieParameters.MovieCompression.AnimatedGIF);
                }
            }
            // Index 1 is the balanced H264 entry when the H264 group was added first. For other
            // restrictions, index 0 is the single entry added for that type.
            if (!_restrictedType.HasValue || _restrictedType == AlsarelModels.UIExportType.H264Movie)
            {
                SelectedCompression = Compressions[1];      // BalancedH264
            }
            else
            {
                SelectedCompression = Compressions[0];
            }

            // Keys must match the strings added to FPSList below, since SelectedFPS is looked up
            // here by its text.
            _mappedFPS.Add("60", 60.0f);
            _mappedFPS.Add("50", 50.0f);
            _mappedFPS.Add("30", 30.0f);
            _mappedFPS.Add("25", 25.0f);
            _mappedFPS.Add("15", 15.0f);
            _mappedFPS.Add("12", 12.0f);
            _mappedFPS.Add("10", 10.0f);
            _mappedFPS.Add("6", 6.0f);
            _mappedFPS.Add("2", 2.0f);
            _mappedFPS.Add("1", 1.0f);

            // The list order runs from highest to lowest rate, so index 2 is "30".
            FPSList = new ObservableCollection<String>();
            FPSList.Add("60");
            FPSList.Add("50");
            FPSList.Add("30");
            FPSList.Add("25");
            FPSList.Add("15");
            FPSList.Add("12");
            FPSList.Add("10");
            FPSList.Add("6");
            FPSList.Add("2");
            FPSList.Add("1");

            // Matches the 30 fps default from the constructor; if the string already equals "30",
            // the setter does nothing.
            SelectedFPS = FPSList[2];   // 30
           
            StereoList = new ObservableCollection<String>();

            StereoList.Add(LRes.StereoMode2D);
            StereoList.Add(LRes.StereoModeAnaglyph);
            StereoList.Add(LRes.StereoModeSideBySide);

            // Index 0 must be 2D, because the render-quality setter resets to StereoList[0]
            // whenever 3D is not allowed.
            _mappedStereoModes.Add(StereoList[0], NGExportMovieParameters.StereoMode.StereoMode2D);
            _mappedStereoModes.Add(StereoList[1], NGExportMovieParameters.StereoMode.StereoModeAnaglyph);
            _mappedStereoModes.Add(StereoList[2], NGExportMovieParameters.StereoMode.StereoModeSideBySide);

            // Resets stereo to 2D on each rebuild and writes it into MovieParams if the string
            // changed.
            SelectedStereoMode = StereoList[0];
        }

        private bool HasReadOnly()
        {
            // Returns true as soon as one read-only picture is found. A null or empty collection
            // gives false, which leaves Best quality available.
            bool result = false;
            if (PicsToExport != null)
            {
                foreach(AlsarelModels.IPicture pic in PicsToExport)
                {
                    if (pic.IsReadOnly)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Closes the view.
        /// </summary>
        private void CloseView()
        {
            View.CloseView();
        }

        /// <summary>
        /// Gets the save as filter string.
        /// </summary>
        /// <param name="expTypes">The exp types.</param>
        private string GetSaveAsFilterString(ref IList<NGExportMovieParameters.FileType> expTypes)
        {
            // Builds a single-entry filter for the current file type. A file type outside the
            // three handled ones gives an empty string and leaves expTypes unchanged.
            StringBuilder sbFilter = new StringBuilder();

            if (MovieParams.fileType == NGExportMovieParameters.FileType.FileTypeH264)
            {
                sbFilter.AppendFormat("{0} (*.{1})|*.{1}", LRes.H264Movie, LRes.h264MovieExt);
                expTypes.Add(NGExportMovieParameters.FileType.FileTypeH264);
            }
            else if (MovieParams.fileType == NGExportMovieParameters.FileType.FileTypePng)
            {
                // The PNG series filter accepts any name, because the chosen path is used without
                // a file extension.
                sbFilter.AppendFormat("{0} (*.*)|*.*", LRes.PNGMovie);
                expTypes.Add(NGExportMovieParameters.FileType.FileTypePng);
            }
            else if (MovieParams.fileType == NGExportMovieParameters.FileType.FileTypeGif)
            {
                sbFilter.AppendFormat("{0} (*.{1})|*.{1}", LRes.AnimatedGIF, LRes.GIFMovie);
                expTypes.Add(NGExportMovieParameters.FileType.FileTypeGif);
            }

            return sbFilter.ToString();
        }

        private NGExportMovieParameters.MovieRenderQuality GetSelectedRenderQuality()
        {
            // A null selection falls back to Fast. The field starts as an empty string, so the
            // fallback applies only after null is assigned explicitly.
            if (_selectedRenderQuality == null)
            {
                return NGExportMovieParameters.MovieRenderQuality.Fast;
            }
            // Any other value must be a key of _mappedQualities, or the indexer throws
            // KeyNotFoundException.
            return _mappedQualities[_selectedRenderQuality];
        }

        private NGExportMovieParameters.MovieCompression GetSelectedCompression()
        {
            if (_selectedCompression == null)
            {
                return NGExportMovieParameters.MovieCompression.H264Balanced;
            }
            // Same rule as the other getters: a non-null string must come from Compressions, or
            // the lookup throws.
            return _mappedCompressions[_selectedCompression];
        }

        private NGExportMovieParameters.MovieOutputSize GetSelectedOutputSize()
        {
            if (_selectedOutputSize == null)
            {
                return NGExportMovieParameters.MovieOutputSize.X720;
            }
            return _mappedSizes[_selectedOutputSize];
        }

        private float GetSelectedFPS()
        {
            if (_SelectedFPS == null)
            {
                return 30.0f;
            }
            // Null gives 30 fps, matching the constructor default; other strings must be FPSList
            // entries.
            return _mappedFPS[_SelectedFPS];
        }

        private NGExportMovieParameters.StereoMode GetSelectedStereoMode()
        {
            if (_SelectedStereoMode == null)
            {
                return NGExportMovieParameters.StereoMode.StereoMode2D;
            }
            return _mappedStereoModes[_SelectedStereoMode];
        }

        private string StripExtension(string fileLocation)
        {
            // Returns the path unchanged when there is no path or no extension has been recorded
            // yet.
            if (string.IsNullOrWhiteSpace(fileLocation) || string.IsNullOrEmpty(_extension))
            {
                return fileLocation;
            }
            // The last match anywhere in the path is used, not only one at the end. For example,
            // with _extension ".m" and "C:\v\clip.m", the match is at index 9, and Remove keeps
            // "C:\v\clip".
            int resultIndex = fileLocation.LastIndexOf(_extension);
            if (resultIndex < 0)
            {
                return fileLocation;
            }
            // Remove drops everything from the match to the end of the string.
            return fileLocation.Remove(resultIndex);
        }

        private string AddExtension(string fileLocation)
        {
            // Appends unconditionally, so calling it twice doubles the extension.
            // SelectedCompression calls it only when coming from the PNG type, where the extension
            // was stripped.
            return fileLocation + _extension;
        }

        #endregion

        #region Command handlers

        /// <summary>
        /// Handles the cancel command
        /// </summary>
        /// <param name="param"></param>
        private void OnCancelCommand(object param)
        {
            // False tells the owner of this view model that nothing should be exported.
            ExportMovies = false;
            CloseView();
        }

        /// <summary>
        /// Handles the ok command
        /// </summary>
        /// <param name="param"></param>
        private void OnOkCommand(object param)
        {
            // Remembers the folder of the chosen file, which OnSelectFileCommand uses as the
            // dialog's starting directory next time.
            _appModel.LastExportFolder = Path.GetDirectoryName(FileLocation);
            ExportMovies = true;
            CloseView();
        }

        /// <summary>
        /// Determine whether the ok command can be executed
        /// </summary>
        /// <param name="param">command parameter</param>
        /// <returns>true if ok to execute command</returns>
        private bool CanOkCommand(object param)
        {
            // Null or empty paths keep OK disabled; the path is not otherwise validated.
            return FileLocation != null && FileLocation.Length > 0;
        }

        /// <summary>
        /// Handles the select file command
        /// </summary>
        /// <param name="param"></param>
        private void OnSelectFileCommand(object param)
        {
            SaveFileDialog saveDialog = new SaveFileDialog();
            // For the PNG series the dialog must not add an extension, because the path names a
            // series rather than one file.
            saveDialog.AddExtension = !(MovieParams.fileType == NGExportMovieParameters.FileType.FileTypePng);
            // A single picture proposes its own name without path or extension; several pictures
            // propose the generic multiple-pictures name.
            saveDialog.FileName = (PicsToExport.Count == 1) ? Path.GetFileNameWithoutExtension(AlsarelCommon.Behaviors.Utilities.StripPath(PicsToExport[0].Name)) : LRes.MultiplePictures;
            IList<NGExportMovieParameters.FileType> expTypes = new List<NGExportMovieParameters.FileType>();
            // expTypes collects the file type of each filter entry but is not used further in this
            // method. FilterIndex 1 selects the first, and only, entry.
            saveDialog.Filter = GetSaveAsFilterString(ref expTypes);
            saveDialog.FilterIndex = 1;
            saveDialog.CheckFileExists = false;
            // Starts in the folder saved by the last successful OK.
            saveDialog.InitialDirectory = _appModel.LastExportFolder;
            saveDialog.Title = LRes.ExportDialogTitle;
            if (saveDialog.ShowDialog() == DialogResult.OK)
            {
                // The recorded extension is the H264 movie extension whatever file type is
                // current. StripExtension and AddExtension use it when the compression later
                // changes.
                _extension = "." + LRes.h264MovieExt;
                FileLocation = saveDialog.FileName;
            }
        }

        #endregion

        #region IExportMovieViewModel implementation

        /// <summary>
        /// MyContext property passed into the Show for this view
        /// </summary>
        object IExportMovieViewModel.MyContext
        {
            // Explicit interface member that forwards to the MyContext inherited from
            // ViewModelBase, so both reach the same value.
            get { return this.MyContext; }
            set { this.MyContext = value; }
        }

        #endregion


    }
}
