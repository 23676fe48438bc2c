/*
 * Backs a dialog that previews a list of pictures as a timed slideshow and collects movie export
 * settings before anything is exported. Export copies the given pictures into PicsToExport, makes
 * the first one CurrentPicture, computes TotalTime and shows the view. OK or Cancel closes the
 * view and sets ExportMovie, which callers can read together with ExportType, Compression,
 * RenderQuality, OutputSize and FileLocation. Each option list shows localized strings, and one
 * dictionary per option maps the chosen string back to its enum value. Preview playback is driven
 * by a DispatcherTimer whose interval follows FPS, and _currentFrame holds the index of
 * CurrentPicture within PicsToExport.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;

using Alsarel.UI.Models;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.App.Module.Common.View.Export;

using Header = Alsarel.Resources.Common.Properties.Resources;

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Forms;
using LFWrapper;
using System.Windows;

using System.Text;

namespace Alsarel.UI.App.Module.Common.ViewModel.Export
{
    public class ExportTimelapseViewModel : ViewModelBase, IExportTimelapseViewModel
    {
        #region properties
        public IExportTimelapseView View { get; set; }
        /// <summary>
        /// Set to true only by the OK handler; Cancel and InitOptions set it to false, so it shows
        /// whether the dialog ended with a confirmed export.
        /// </summary>
        public bool ExportMovie { get; private set; }


        IAppModel _appModel = null;
        public IAppModel CurrentApp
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
        /// Starts as H264Movie and is switched between H264Movie and PNGMovie only by the
        /// SelectedCompression setter. It decides the save dialog filter and whether that dialog
        /// adds an extension.
        /// </summary>
        public NGExportType ExportType { get; set; }
        public NGMovieRenderQuality RenderQuality { get; set; }
        public NGMovieCompression Compression { get; set; }
        public NGMovieOutputSize OutputSize { get; set; }
        public AppCommand<object> OkCommand { get; set; }
        public AppCommand<object> CancelCommand { get; set; }
        public AppCommand<object> SelectFileCommand { get; set; }
        public AppCommand<object> UpdateSelectionCommand { get; set; }
        public AppCommand<object> DeleteSelectionsCommand { get; set; }
        public AppCommand<object> TogglePlaybackCommand { get; set; }


        private string _fileLocation = string.Empty;
        private string _selectedOutputSize = string.Empty;
        private string _selectedRenderQuality = string.Empty;
        private string _selectedCompression = string.Empty;

        /// <summary>
        /// These map each localized display string back to its enum. InitOptions fills them, and
        /// the GetSelected methods index into them. A string that was never added makes the lookup
        /// throw KeyNotFoundException.
        /// </summary>
        Dictionary<string, NGMovieRenderQuality> _mappedQualities = new Dictionary<string, NGMovieRenderQuality>();
        Dictionary<string, NGMovieCompression> _mappedCompressions = new Dictionary<string, NGMovieCompression>();
        Dictionary<string, NGMovieOutputSize> _mappedSizes = new Dictionary<string, NGMovieOutputSize>();

        /// <summary>
        /// Set to a dot plus the H.264 extension resource once a file has been chosen.
        /// StripExtension and AddExtension use it to turn FileLocation into a bare base name for a
        /// PNG series, and back again.
        /// </summary>
        private string _extension = string.Empty;

        /// <summary>
        /// Stays null until Export runs. Playback, the time values and the command checks all read
        /// it, so they depend on Export having been called first.
        /// </summary>
        ObservableCollection<IPicture> _picsToExport;
        /// <summary>
        /// Holds the pictures highlighted in the list. UpdateSelectionCommand replaces it and
        /// DeleteSelectionsCommand consumes it.
        /// </summary>
        ObservableCollection<IPicture> _selections = new ObservableCollection<IPicture>();


        public ObservableCollection<IPicture> PicsToExport
        {
            get { return _picsToExport; }

            set
            {
                if (_picsToExport != value)
                {
                    _picsToExport = value;
                    OnPropertyChanged("PicsToExport");
                }
            }
        }

        public ObservableCollection<IPicture> SelectedPics
        {
            get
            {
                return _selections;
            }
            set
            {
                if (_selections != value)
                {
                    _selections = value;
                    OnPropertyChanged("SelectedPics");
                }
            }
        }

        /// <summary>
        /// The setter re-queries OkCommand because OK needs a non-empty path. During construction
        /// InitOptions runs before OkCommand is created, and its default H264Balanced choice leaves
        /// FileLocation untouched, so this setter is not reached then.
        /// </summary>
        public string FileLocation
        {
            get { return _fileLocation; }
            set
            {
                if (_fileLocation != value)
                {
                    _fileLocation = value;
                    OnPropertyChanged("FileLocation");
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }


        ObservableCollection<string> _outputSizes;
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
                    // Keeps the enum in step with the display string. The new value must be one of
                    // the keys added in InitOptions.
                    OutputSize = GetSelectedOutputSize();
                }
            }
        }


        ObservableCollection<string> _compressions;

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
                    Compression = GetSelectedCompression();

                    // Choosing the PNG series switches the export type and strips _extension from
                    // the end of the chosen path, so FileLocation becomes a base name instead of a
                    // movie file name.
                    if (Compression == NGMovieCompression.PNGSeries)
                    {
                        ExportType = NGExportType.PNGMovie;
                        FileLocation = StripExtension(FileLocation);
                    }
                    else
                    {
                        // The extension is added back only when the previous type was PNGMovie.
                        // Switching between two H.264 choices therefore never appends it twice.
                        if (ExportType == NGExportType.PNGMovie)
                        {
                            FileLocation = AddExtension(FileLocation);
                        }
                        ExportType = NGExportType.H264Movie;
                    }
                }
            }
        }

        ObservableCollection<string> _renderQualities;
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
                    RenderQuality = GetSelectedRenderQuality();
                }
            }
        }

        /// <summary>
        /// Frames per second for the preview and the time display. The default of 15 gives a timer
        /// interval of (int)(1000.0 / 15) = 66 ms.
        /// </summary>
        private double _FPS = 15;
        public double FPS
        {
            get
            {
                return _FPS;
            }

            set
            {
                if (_FPS != value)
                {
                    _FPS = value;
                    OnPropertyChanged("FPS");

                    // The timer is stopped before its interval changes and is restarted only if it
                    // was running, so a paused preview stays paused. For example, 24 fps gives
                    // (int)(1000.0 / 24) = 41 ms.
                    bool wasPlaying = _playbackTimer.IsEnabled;
                    _playbackTimer.Stop();
                    _playbackTimer.Interval = new TimeSpan(0, 0, 0, 0, (int)(1000.0 / _FPS));
                    if (wasPlaying) { _playbackTimer.Start(); }
                }
            }
        }

        IPicture _currentPicture = null;
        public IPicture CurrentPicture
        {
            get
            {
                return _currentPicture;
            }
            set
            {
                if (_currentPicture != value)
                {
                    _currentPicture = value;
                    OnPropertyChanged("CurrentPicture");

                    // The view moves its playhead and PlayheadPosition is recomputed before
                    // _currentFrame is resynced. The timer tick sets _currentFrame first and then
                    // assigns this property, so both values agree afterwards.
                    View.UpdatePlayhead();
                    UpdatePlayheadPosition();

                    // IndexOf gives -1 for a picture that is not in the list, and the first match
                    // when a picture appears more than once.
                    _currentFrame = _picsToExport.IndexOf(_currentPicture);
                }
            }
        }

        private bool _isPlaying = false;
        public bool IsPlaying
        {
            get
            {
                return _isPlaying;
            }
            set
            {
                if (_isPlaying != value)
                {
                    _isPlaying = value;
                    OnPropertyChanged("IsPlaying");
                }
            }
        }

        TimeSpan _TotalTime = new TimeSpan();
        public TimeSpan TotalTime
        {
            get
            {
                return _TotalTime;
            }

            set
            {
                if (_TotalTime != value)
                {
                    _TotalTime = value;
                    OnPropertyChanged("TotalTime");
                }
            }
        }


        TimeSpan _PlayheadPosition = new TimeSpan();
        public TimeSpan PlayheadPosition
        {
            get
            {
                return _PlayheadPosition;
            }

            set
            {
                if (_PlayheadPosition != value)
                {
                    _PlayheadPosition = value;
                    OnPropertyChanged("PlayheadPosition");
                }
            }
        }

        private bool _PreviewHint = true;
        public bool PreviewHint
        {
            get
            {
                return _PreviewHint;
            }

            set
            {
                if (_PreviewHint != value)
                {
                    _PreviewHint = value;
                    OnPropertyChanged("PreviewHint");
                }
            }
        }

        /// <summary>
        /// Index in _picsToExport of the frame being shown. Timer ticks advance it, and toggling
        /// play while it sits on the last index resets it to 0.
        /// </summary>
        private int _currentFrame = 0;

        /// <summary>
        /// Runs at Render priority on the dispatcher that created it, so its Tick handler can set
        /// bound properties directly.
        /// </summary>
        DispatcherTimer _playbackTimer = new DispatcherTimer(DispatcherPriority.Render);

        #endregion

        #region constructors
        /// <summary>
        /// InitOptions runs before any command exists, so the selection setters it calls must not
        /// touch command state. The timer interval starts from the default 15 fps, which is 66 ms.
        /// </summary>
        public ExportTimelapseViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IExportTimelapseView view, IAppModel appModel)
            : base(eventAggr, regMgr)
        {
            ExportType = NGExportType.H264Movie;
            CurrentApp = appModel;

            InitOptions();

            View = view;
            View.ViewModel = this;

            CancelCommand = new AppCommand<object>(OnCancelCommand);
            OkCommand = new AppCommand<object>(OnOkCommand, CanOkCommand);
            SelectFileCommand = new AppCommand<object>(OnSelectFileCommand);
            UpdateSelectionCommand = new AppCommand<object>(OnUpdateSelectionCommand);
            DeleteSelectionsCommand = new AppCommand<object>(OnDeleteSelectionsCommand, CanDeleteSelectionsCommand);
            TogglePlaybackCommand = new AppCommand<object>(OnTogglePlaybackCommand, CanTogglePlaybackCommand);

            _playbackTimer.Tick += new EventHandler(PlaybackTimer_Tick);
            _playbackTimer.Interval = new TimeSpan(0, 0, 0, 0, (int)(1000.0 / _FPS));
        }
        #endregion

        #region methods
        /// <summary>
        /// The pictures are copied into a new collection, so deletions in the dialog do not change
        /// the caller's list. With an empty list CurrentPicture stays as it was and TotalTime
        /// becomes zero.
        /// </summary>
        public void Export(IList<IPicture> pics)
        {
            PicsToExport = new ObservableCollection<IPicture>(pics);

            if (_picsToExport != null && _picsToExport.Count > 0)
            {
                CurrentPicture = _picsToExport[0];
            }

            // Runs after PicsToExport is replaced, because the total depends on the new count.
            UpdateTotalTime();

            View.ShowView(MyContext);
        }

        private void UpdateTotalTime()
        {
            // Picture count divided by FPS; for example, 45 pictures at 15 fps give 3 seconds.
            TotalTime = TimeSpan.FromSeconds((double)_picsToExport.Count / _FPS);
        }

        private void UpdatePlayheadPosition()
        {
            // Frame index divided by FPS; for example, index 30 at 15 fps is 2 seconds, and the
            // first frame is at zero.
            PlayheadPosition = TimeSpan.FromSeconds((double)_picsToExport.IndexOf(_currentPicture) / _FPS);
        }

        /// <summary>
        /// For each list, the strings are added and mapped before the selection is set, because
        /// each selection setter looks up its string straight away. The defaults are 720, Fast and
        /// H264Balanced. Two identical resource strings in one list would make Dictionary.Add
        /// throw.
        /// </summary>
        private void InitOptions()
        {
            ExportMovie = false;

            // Output Sizes
            OutputSizes = new ObservableCollection<string>();
            OutputSizes.Add(Header.MovieSize1080);
            OutputSizes.Add(Header.MovieSize720);
            _mappedSizes.Add(OutputSizes[0], NGMovieOutputSize.X1080);
            _mappedSizes.Add(OutputSizes[1], NGMovieOutputSize.X720);
            SelectedOutputSize = OutputSizes[1];

            // Render Qualities
            RenderQualities = new ObservableCollection<string>();
            RenderQualities.Add(Header.RenderQualityFast);
            RenderQualities.Add(Header.RenderQualityBest);
            _mappedQualities.Add(RenderQualities[0], NGMovieRenderQuality.Fast);
            _mappedQualities.Add(RenderQualities[1], NGMovieRenderQuality.Best);
            SelectedRenderQuality = RenderQualities[0];

            // Compressions
            Compressions = new ObservableCollection<string>();
            Compressions.Add(Header.H264Quality);
            Compressions.Add(Header.H264Balanced);
            Compressions.Add(Header.H264Size);
            Compressions.Add(Header.PNGMovie);
            _mappedCompressions.Add(Compressions[0], NGMovieCompression.H264Quality);
            _mappedCompressions.Add(Compressions[1], NGMovieCompression.H264Balanced);
            _mappedCompressions.Add(Compressions[2], NGMovieCompression.H264Size);
            _mappedCompressions.Add(Compressions[3], NGMovieCompression.PNGSeries);
            SelectedCompression = Compressions[1];
        }

        private void CloseView()
        {
            View.CloseView();
        }


        /// <summary>
        /// Builds a single-entry filter for the current ExportType and appends the matching type to
        /// expTypes, so filter index 1 lines up with list position 0. PNGMovie uses a *.* pattern
        /// instead of a movie extension. Any other type yields an empty string and adds nothing.
        /// </summary>
        private string GetSaveAsFilterString(ref IList<NGExportType> expTypes)
        {
            var sb = new StringBuilder();
            if (ExportType == NGExportType.H264Movie)
            {
                sb.AppendFormat("{0} (*.{1})|*.{1}", Header.H264Movie, Header.h264MovieExt);
                expTypes.Add(NGExportType.H264Movie);
            }
            else if (ExportType == NGExportType.PNGMovie)
            {
                sb.AppendFormat("{0} (*.*)|*.*", Header.PNGMovie);
                expTypes.Add(NGExportType.PNGMovie);
            }
            return sb.ToString();
        }

        private NGMovieRenderQuality GetSelectedRenderQuality()
        {
            // Throws KeyNotFoundException if the current display string was never mapped in
            // InitOptions.
            return _mappedQualities[_selectedRenderQuality];
        }

        private NGMovieCompression GetSelectedCompression()
        {
            return _mappedCompressions[_selectedCompression];
        }

        private NGMovieOutputSize GetSelectedOutputSize()
        {
            return _mappedSizes[_selectedOutputSize];
        }

        /// <summary>
        /// Cuts the string from the last occurrence of _extension to its end. Null, blank, or a
        /// path that does not contain the extension comes back unchanged.
        /// </summary>
        private string StripExtension(string fileLocation)
        {
            if (string.IsNullOrWhiteSpace(fileLocation)) { return fileLocation; }

            int extLoc = fileLocation.LastIndexOf(_extension);
            if (extLoc < 0) { return fileLocation; }
            return fileLocation.Remove(extLoc);
        }

        /// <summary>
        /// Appends the extension without checking whether it is already present; callers avoid a
        /// double suffix by checking the previous ExportType.
        /// </summary>
        private string AddExtension(string fileLocation)
        {
            return fileLocation + _extension;
        }

        #endregion

        #region command handlers

        private void OnCancelCommand(object param)
        {
            ExportMovie = false;
            CloseView();
        }


        private void OnOkCommand(object param)
        {
            // The chosen folder is stored on the app model and becomes InitialDirectory the next
            // time the save dialog opens.
            _appModel.LastExportFolder = System.IO.Path.GetDirectoryName(FileLocation);

            ExportMovie = true;
            CloseView();
        }


        /// <summary>
        /// OK needs a path and at least one picture. Deleting every picture disables OK because the
        /// delete handler re-queries this check.
        /// </summary>
        private bool CanOkCommand(object param)
        {
            return ((FileLocation != null) && (FileLocation.Length > 0)) &&
                    (PicsToExport.Count > 0);
        }


        /// <summary>
        /// Suggests the single picture's name without path or extension, or a generic multi-picture
        /// name. AddExtension is on only for H.264, so a PNG base name stays without a suffix.
        /// </summary>
        private void OnSelectFileCommand(object param)
        {
            var dlg = new SaveFileDialog();
            dlg.AddExtension = ExportType == NGExportType.H264Movie;

            dlg.FileName = (PicsToExport.Count == 1) ?
                System.IO.Path.GetFileNameWithoutExtension(Alsarel.UI.Common.Behaviors.Utilities.StripPath(PicsToExport[0].Name)) :
                Resources.Common.Properties.Resources.MultiplePictures;

            IList<NGExportType> exportTypeListMap = new List<NGExportType>();
            dlg.Filter = GetSaveAsFilterString(ref exportTypeListMap);
            dlg.FilterIndex = 1;
            dlg.CheckFileExists = false;
            dlg.InitialDirectory = _appModel.LastExportFolder;

            dlg.Title = Alsarel.Resources.Common.Properties.Resources.ExportDialogTitle;
            if (dlg.ShowDialog() == DialogResult.OK)
            {

                // The H.264 extension is recorded whichever type was chosen, so later switches
                // between PNG and H.264 can strip or add it.
                _extension = "." + Alsarel.Resources.Common.Properties.Resources.h264MovieExt;

                FileLocation = dlg.FileName;
            }
        }

        /// <summary>
        /// Expects the list's selected items, and each one must be an IPicture or the foreach cast
        /// throws. A new collection replaces SelectedPics so bindings see the change. A null
        /// argument is ignored.
        /// </summary>
        private void OnUpdateSelectionCommand(object selections)
        {
            if (selections != null)
            {
                IEnumerable<object> listItems = selections as IEnumerable<object>;

                ObservableCollection<IPicture> makeStuffWork = new ObservableCollection<IPicture>();

                foreach (IPicture obj in listItems)
                {
                    makeStuffWork.Add(obj);
                }

                SelectedPics = makeStuffWork;

                DeleteSelectionsCommand.RaiseCanExecuteChanged();
            }
        }

        private void OnDeleteSelectionsCommand(object arg)
        {
            if (_selections != null)
            {
                // After the selected pictures are removed, _currentFrame is resynced; it becomes
                // -1 if the current picture was among them. The three commands that depend on
                // counts are then re-queried.
                foreach (IPicture pic in _selections) { PicsToExport.Remove(pic); }
                _currentFrame = _picsToExport.IndexOf(_currentPicture);

                SelectedPics.Clear();

                OkCommand.RaiseCanExecuteChanged();
                DeleteSelectionsCommand.RaiseCanExecuteChanged();
                TogglePlaybackCommand.RaiseCanExecuteChanged();
            }
        }

        private bool CanDeleteSelectionsCommand(Object param)
        {
            return (SelectedPics != null) && (SelectedPics.Count > 0);
        }

        private void OnTogglePlaybackCommand(object param)
        {
            IsPlaying = !IsPlaying;

            // The preview hint is hidden the first time playback starts and is not shown again
            // here.
            if (IsPlaying)
            {
                PreviewHint = false;

                // Resetting to 0 does not change CurrentPicture. The next tick increments first,
                // so playback continues from index 1.
                if (_currentFrame == _picsToExport.Count - 1) // Start at the beginning if necessary.
                {
                    _currentFrame = 0;
                }

                _playbackTimer.Start();
            }
            else
            {
                _playbackTimer.Stop();
            }
        }

        private bool CanTogglePlaybackCommand(Object param)
        {
            return PicsToExport.Count > 0;
        }

        /// <summary>
        /// Only acts while IsPlaying is set. At the last index it stops through the toggle handler
        /// so that IsPlaying and the timer stay in step. Otherwise it advances one frame per
        /// interval; a _currentFrame of -1 left after a deletion advances to index 0.
        /// </summary>
        private void PlaybackTimer_Tick(Object sender, EventArgs e)
        {
            if (IsPlaying)
            {
                // If we have reached the last frame, stop playback.
                if (_currentFrame == _picsToExport.Count - 1)
                {
                    OnTogglePlaybackCommand(null);
                }
                else // If we are not at the last frame yet, advance.
                {
                    _currentFrame++;
                    CurrentPicture = _picsToExport[_currentFrame];
                }
            }
        }

        #endregion

        /// <summary>
        /// Forwards to the base context, so code using the interface reads and sets the same
        /// context that Export passes to ShowView.
        /// </summary>
        object IExportTimelapseViewModel.MyContext
        {
            get { return base.MyContext; }
            set { base.MyContext = value; }
        }
    }
}
