/*
 * Backs a dialog for exporting camera calibration data: the user picks one camera from the data
 * found on the system and a destination folder. On construction the available data sets are
 * listed, keyed by their stripped name, and the first one is preselected. OK is enabled only when
 * both a folder and a camera are chosen. OK saves the folder into the app model, sets
 * ExportCalibrationData to true and closes the view. Cancel sets it to false and closes the view.
 * The chosen camera path and folder are left in SelectedCameraPath and FileLocation.
 */
namespace Alsarel.UI.App.Module.Common.ViewModel.Export
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using Alsarel.UI.App.Module.Common.View.Export;
    using System.Windows.Forms;
    using UI.Common;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using Alsarel.UI.Models;
    using Alsarel.UI.Common.Behaviors;

    public class ExportCalibrationViewModel : ViewModelBase, IExportCalibrationViewModel
    {
        #region Fields
        private IAppModel _appModel;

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

        #endregion

        #region Constructors

        public ExportCalibrationViewModel(IEventAggregator eventAggr,
                             IRegionManager regMgr,
                             IExportCalibrationView view, IAppModel appModel)
            : base(eventAggr, regMgr)
        {
            // The commands must exist before InitCameraData runs, because selecting the first
            // camera calls OkCommand.RaiseCanExecuteChanged, which would fail on a null command.
            CurrentApp = appModel;
            ExportCalibrationData = false;
            CancelCommand = new AppCommand<object>(this.OnCancelCommand);
            OkCommand = new AppCommand<object>(this.OnOkCommand, this.CanOkCommand);
            SelectFileCommand = new AppCommand<object>(this.OnSelectFileCommand);
            this.View = view;

            this.View.ViewModel = this;

            InitCameraData();
        }

        #endregion

        #region Properties
        private string _fileLocation = string.Empty;

        private ObservableCollection<string> _CameraSN = new ObservableCollection<string>();
        public IExportCalibrationView View { get; set; }
        /// <summary>
        /// Stays false unless OK was chosen, so closing by Cancel leaves the dialog reporting no
        /// export.
        /// </summary>
        public bool ExportCalibrationData { get; private set; }
        public AppCommand<object> OkCommand { get; set; }   // OkCommand
        public AppCommand<object> CancelCommand { get; set; } // CancelCommand
        public AppCommand<object> SelectFileCommand { get; set; }

        public string FileLocation
        {
            get { return _fileLocation; }
            set
            {
                if (_fileLocation != value)
                {
                    _fileLocation = value;
                    OnPropertyChanged("FileLocation");
                    // The OK command is re-evaluated whenever the folder changes, because
                    // CanOkCommand depends on it.
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<string> CameraSN
        {
            get { return _CameraSN; }
            set
            {
                if (_CameraSN != value)
                {
                    _CameraSN = value;
                    OnPropertyChanged("CameraSN");
                }
            }
        }
        private string _SelectedCameraSN = string.Empty;
        public string SelectedCameraSN
        {
            get { return _SelectedCameraSN; }
            set
            {
                if (_SelectedCameraSN != value)
                {
                    _SelectedCameraSN = value;
                    OnPropertyChanged("SelectedCameraSN");
                    // The full path is looked up from the selected name. A name missing from the
                    // map yields an empty path.
                    SelectedCameraPath = GetCalibrationPath(_SelectedCameraSN);
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }
        /// <summary>
        /// Maps each stripped camera name to its full calibration data path. If two paths strip to
        /// the same name, the later path wins in the map, but both names are still added to
        /// CameraSN.
        /// </summary>
        private Dictionary<string, string> _cameraPaths = new Dictionary<string, string>();

        private string _SelectedCameraPath = string.Empty;
        public string SelectedCameraPath
        {
            get { return _SelectedCameraPath; }
            set
            {
                if (_SelectedCameraPath != value)
                {
                    _SelectedCameraPath = value;
                    OnPropertyChanged("SelectedCameraPath");
                }
            }
        }
        #endregion

        #region Public Methods

  

        public void SelectExport()
        {
            View.ShowView(MyContext);
        }
        #endregion

        #region Private Methods

        private void InitCameraData()
        {
            // If nothing is found, no camera is selected, so SelectedCameraSN stays empty and OK
            // stays disabled.
            IList<string> calibrationData = NGCalibrationDataImportExport.FindAvailableCalibrationData();
            string camName;
            foreach (string s in calibrationData)
            {
                camName = Utilities.StripPath(s);
                _cameraPaths[camName] = s;
                CameraSN.Add( camName );
            }
            if (CameraSN.Count > 0)
            {
                SelectedCameraSN = CameraSN[0];
            }

        }
        /// <summary>
        /// Returns the full path for a known name and an empty string otherwise.
        /// </summary>
        private string GetCalibrationPath(string selectedCameraSN)
        {
            if (_cameraPaths.ContainsKey(selectedCameraSN))
            {
                return _cameraPaths[selectedCameraSN];
            }
            return string.Empty; ;
        }

        private void CloseView()
        {
            View.CloseView();
        }

        #endregion

        #region Event Handlers

        #region Commands


        private void OnCancelCommand(object param)
        {
            ExportCalibrationData = false;
            CloseView();
        }

        private void OnOkCommand(object param)
        {
            // Stores the chosen folder as the starting point for the next browse.
            _appModel.LastExportFolder = FileLocation;
            // The folder becomes the start location for the next browse dialog, and the flag tells
            // the caller to go ahead with the export.
            ExportCalibrationData = true;
            CloseView();
        }

        private bool CanOkCommand(object param)
        {
            // For example, with a camera selected but FileLocation still empty, this returns
            // false. A whitespace-only SelectedCameraSN also disables OK.
            return FileLocation != null && FileLocation.Length > 0 && !string.IsNullOrWhiteSpace(SelectedCameraSN);
        }

       
        private void OnSelectFileCommand(object param)
        {
            // The browser opens at the last export folder. If the dialog is cancelled,
            // FileLocation is left unchanged.
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.SelectedPath = _appModel.LastExportFolder;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                FileLocation = dlg.SelectedPath;
            }

        }

        #endregion

        #endregion

        /// <summary>
        /// Forwards straight to the base class's MyContext, which SelectExport passes to
        /// View.ShowView.
        /// </summary>
        object IExportCalibrationViewModel.MyContext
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
    }
}
