using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Alsarel.UI.Common;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;

namespace Alsarel
{
    /// <summary>
    /// ViewModel to handle About Dialog settings.
    /// </summary>
    public class AboutViewModel : ViewModelBase, IAboutViewModel
    {
        #region Constructor
        public AboutViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IAboutView view)
            : base(eventAggr, regMgr)
        {
            // The view's DataContext is set before the properties are assigned, and each setter
            // raises PropertyChanged, so bindings pick up every value.
            View = view;
            View.ViewModel = this;
            AppVersion = GetVersionInfo();
            LegalPath = GetLegalPath();
            SLAPath = GetSLAPath();

            CloseCommand = new AppCommand<object>(OnCloseCommand);
            
        }

        #endregion Constructor

        #region Public Properties
        public IAboutView View { get; set; }

        object IAboutViewModel.MyContext
        {
            get { return base.MyContext; }
            set { base.MyContext = value; }
        }
        #endregion Public Properties

        #region Public Methods
        public void Close()
        {
            OnCloseCommand(null);
        }
        #endregion Public Methods
        #region Private Methods
        /// <summary>
        /// Return the legal file path
        /// </summary>
        private string GetLegalPath()
        {
            string path = String.Empty;

            string exeDir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            // Resolved against the executable folder, so the file opens whatever the working
            // directory of the process.
            path = Path.Combine(exeDir, "Legal", Alsarel.Resources.Common.Properties.Resources.LegalFile);
            return path;
        }

        /// <summary>
        /// Return the SLA file path
        /// </summary>
        private string GetSLAPath()
        {
            string path = String.Empty;

            string exeDir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            // Like the legal path, this resolves against the executable folder.
            path = Path.Combine(exeDir, "Legal", Alsarel.Resources.Common.Properties.Resources.SLAFile);
            return path;
        }

        /// <summary>
        /// Return the version information for the Alsarel desktop application
        /// </summary>
        private string GetVersionInfo()
        {
            // Harvest version number
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            // A missing BuildId key yields null and selects the shorter format. Major 3, minor 2,
            // build 1 with prefix P gives "P: 3.2.1 (1024)" for BuildId 1024 and "P: 3.2.1"
            // without it. The revision number is never shown.
            string buildId = System.Configuration.ConfigurationManager.AppSettings["BuildId"];
            string devBuildMarker = "";
            if (buildId != null)
            {
                // A present but empty BuildId still takes this branch and shows "()".
                return string.Format("{4}: {0}.{1}.{2} ({3}{5})", version.Major, version.Minor, version.Build, buildId, Alsarel.Resources.Common.Properties.Resources.VersionPrefix, devBuildMarker);
            }
            else
            {
                return string.Format("{3}: {0}.{1}.{2}{4}", version.Major, version.Minor, version.Build, Alsarel.Resources.Common.Properties.Resources.VersionPrefix, devBuildMarker);
            }
        }

        /// <summary>
        /// Launch the About dialog
        /// </summary>
        public void ShowAbout()
        {
            // MyContext is passed so the view can take its View window as owner.
            View.ShowView(MyContext);
        }

        private void CloseView()
        {
            View.CloseView();
        }
        #endregion Private Methods

        #region Command Handlers
        private void OnCloseCommand(object arg)
        {
            CloseView();
        }
        #endregion Command Handlers

        #region Bindable Properties
        public AppCommand<object> CloseCommand { get; set; }

        #endregion Bindable Properties

        #region Bindable Fields
        private string _appVersion;
        /// <summary>
        /// Version of use app
        /// </summary>
        public string AppVersion
        {
            get { return _appVersion; }
            set
            {
                // Raises PropertyChanged only on a real change.
                if (_appVersion != value)
                {
                    _appVersion = value;
                    OnPropertyChanged("AppVersion");
                }
            }
        }

        /// <summary>
        /// Path to the SLA License document
        /// </summary>
        public string SLAPath
        {
            get { return _slaPath; }
            set
            {
                if (_slaPath != value)
                {
                    _slaPath = value;
                    OnPropertyChanged("SLAPath");
                }
            }
        }

        /// <summary>
        /// Path to the legal license document
        /// </summary>
        public string LegalPath
        {
            get { return _legalPath; }
            set
            {
                if (_legalPath != value)
                {
                    _legalPath = value;
                    OnPropertyChanged("LegalPath");
                }
            }
        }
        /// <summary>
        /// Both initial values are always replaced in the constructor, because the computed paths
        /// are local file paths that differ from them.
        /// </summary>
        private string _legalPath = "http://www.vendor.example";
        private string _slaPath = "http://www.vendor.example";

        #endregion Bindable Fields
    }
}
