/*
 * Holds the lenticular export settings, the output folder, the frame count and anti-aliasing, and
 * writes each change straight into an NGExportLenticularAssetsParameters object. The constructor
 * seeds that object from the app model's preferences. The two frame properties mirror each other
 * inside the 10 to 50 range. Export resolves a fresh view and shows it as a dialog. ShowOptions
 * only stores the pictures, for use as an embedded options panel. OK saves the chosen folder and
 * sets ExportImages.
 */
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.Common;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using Alsarel.UI.Common.Behaviors;
using System.IO;

namespace Alsarel.UI.App.Module.Common.ViewModel.Export
{
    public class ExportLenticularViewModel : ViewModelBase, IExportLenticularViewModel
    {
        #region Data
        /// <summary>
        /// Inclusive bounds that both frame-count setters clamp to.
        /// </summary>
        private const int MINFRAMES = 10;
        private const int MAXFRAMES = 50;
        private IUnityContainer _container;
        private IAppModel _appModel;
        private string _fileLocation = string.Empty;
        private ObservableCollection<IPicture> _picsToExport;
        /// <summary>
        /// Both frame fields start at 12, so a saved preference of 12 leaves the setters in the
        /// constructor without effect.
        /// </summary>
        private double _NumberOfFrames = 12;
        private int _NFramesSlider = 12;
        private bool _AntiAliasImages;
        #endregion

        #region Properties
        public IExportLenticularView View { get; set; }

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

        /// <summary>
        /// Kept in sync by the folder, frame-count and anti-alias setters. The output directory
        /// stays unset until FileLocation first changes.
        /// </summary>
        public NGExportLenticularAssetsParameters ExportParams { get; set; }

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
                    OkCommand.RaiseCanExecuteChanged();
                    // The setter writes into ExportParams and calls OkCommand, so it must not run
                    // before the constructor has created both.
                    ExportParams.outputDirectory = _fileLocation;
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

        /// <summary>
        /// Slider change event - from changing slider
        /// This updates Lenticular export frame count and slider number
        /// </summary>
        public double NumberOfFrames
        {
            get
            {
                return _NumberOfFrames;
            }
            set
            {
                if (_NumberOfFrames != value)
                {
                    // The check against the old value comes before clamping, so 60 when the value
                    // is already 50 clamps back to 50. The int cast truncates, so 12.7 stores 12.7
                    // here but 12 in the parameters and on the slider.
                    _NumberOfFrames = (value < MINFRAMES) ? MINFRAMES : ((value > MAXFRAMES) ? MAXFRAMES : value);
                    OnPropertyChanged("NumberOfFrames");              
                    ExportParams.numberOfImages = (int)_NumberOfFrames;

                    _NFramesSlider = ExportParams.numberOfImages;
                    OnPropertyChanged("NFramesSlider");                   
                }
            }
        }

        /// <summary>
        /// Changed Number text
        /// </summary>
        public int NFramesSlider
        {
            get
            {
                return _NFramesSlider;
            }
            set
            {
                if (_NFramesSlider != value)
                {
                    // For example, 5 becomes 10 and 80 becomes 50. The double field then takes the
                    // same whole number.
                    _NFramesSlider = (value < MINFRAMES) ? MINFRAMES : ((value > MAXFRAMES) ? MAXFRAMES : value);
                    OnPropertyChanged("NFramesSlider");
                    ExportParams.numberOfImages = _NFramesSlider;
                    _NumberOfFrames = _NFramesSlider;
                    OnPropertyChanged("NumberOfFrames");
                }
            }
        }

        public bool AntiAliasImages
        {
            get
            {
                return _AntiAliasImages;
            }
            set
            {
                if (_AntiAliasImages != value)
                {
                    _AntiAliasImages = value;
                    OnPropertyChanged("AntiAliasImages");
                    ExportParams.antiAlias = _AntiAliasImages;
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
        public ExportLenticularViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IUnityContainer container, IAppModel appModel)
            : base(eventAggr, regMgr)
        {
            _container = container;
            CurrentApp = appModel;
            // Get initial data from prefs
            ExportParams = new NGExportLenticularAssetsParameters
            {
                antiAlias = _appModel.LenticularAntiAliasImages,
                numberOfImages = _appModel.LenticularNumberOfFrames
            };
            // ExportParams must exist before these setters run, since both write into it. A
            // preference of 30 is applied by the first setter and makes the second a no-op. A
            // preference of 5 is clamped to 10, replacing the 5 the initializer put into the
            // parameters.
            NFramesSlider = _appModel.LenticularNumberOfFrames;
            NumberOfFrames = _appModel.LenticularNumberOfFrames;

            CancelCommand = new AppCommand<object>(OnCancelCommand);
            OkCommand = new AppCommand<object>(OnOkCommand, CanOkCommand);
            SelectFileCommand = new AppCommand<object>(OnSelectFileCommand);
        }

        /// <summary>
        /// Our own Export (image export must not view ui.)
        /// </summary>
        /// <param name="pics"></param>
        #region Methods
        public void Export(IList<IPicture> pics)
        {
            // A new view is resolved on every call and given this view model. MyContext must be
            // set beforehand because it is passed to ShowView.
            View = _container.Resolve<IExportLenticularView>();
            View.ViewModel = this;

            PicsToExport = new ObservableCollection<IPicture>(pics);
            View.ShowView(MyContext);
        }
        #endregion

        /// <summary>
        /// Show lenticular options
        /// </summary>
        /// <param name="pics"></param>
        public void ShowOptions(IList<IPicture> pics)
        {
            // Only replaces the pictures; no view is shown.
            PicsToExport = new ObservableCollection<IPicture>(pics);
        }

        #endregion

        #region Private Helpers

        private void CloseView()
        {
            View.CloseView();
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
            // As in the image dialog, this stores the chosen folder. Frame count and anti-alias are
            // not saved back to preferences here.
            _appModel.LastExportFolder = FileLocation;
            
            // No validation runs beyond CanOkCommand, which requires only a folder.
            ExportImages = true;
            CloseView();            
        }

        private bool CanOkCommand(object param)
        {
            // Enabled only once a non-empty folder has been chosen.
            return ((FileLocation != null) && (FileLocation.Length > 0));
        }

        private void OnSelectFileCommand(object param)
        {
            FolderBrowserDialog fd = new FolderBrowserDialog();
            // The browser opens at the last saved export folder. Choosing a folder also updates
            // the output directory in ExportParams through the setter.
            fd.SelectedPath = _appModel.LastExportFolder;

            if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                FileLocation = fd.SelectedPath;
            }
        }
        #endregion

        #region IExportLenticularViewModel Members



        object IExportLenticularViewModel.MyContext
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
