/*
 * Starts and stops the WPF application and keeps the per-user settings in step with the shared app
 * model. OnStartup reloads and upgrades the settings. StartupContainer then runs the bootstrapper,
 * copies the stored values into the resolved IAppModel, checks the graphics adapters and the last
 * library, and asks the library provider to initialize. Results come back as Prism events handled
 * on the UI thread: AppInitialized or AppInitFailure finish the model and the shell, and the
 * server and login handlers keep the sign-in state, avatar and web album list current. All state
 * sits in static fields that StartupContainer fills, so the handlers depend on it having run. On
 * exit SaveSettings copies the model back into the settings, and the library sessions are backed
 * up before the provider shuts down.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Shell;
using System.Windows.Threading;

using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Unity;
using Microsoft.Win32;

using LFWrapper;

using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Controls;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.Models;
using AlsarelStrings = Alsarel.Resources.Common.Properties.Resources;

namespace Alsarel
{
    public partial class App : Application
    {
        /// <summary>
        /// Shared model resolved in StartupContainer. The event handlers, InitAppModel and
        /// SaveSettings all read it, so it is null until StartupContainer has resolved it.
        /// </summary>
        private static IAppModel _appModel;
        /// <summary>
        /// Container taken from the bootstrapper in StartupContainer. It resolves the model, the
        /// event aggregator, the library provider and every alert dialog shown here.
        /// </summary>
        protected static IUnityContainer _container;
        /// <summary>
        /// Assigned in StartupContainer after the shell is shown. The event subscriptions and every
        /// LoadingMessageEvent publish go through it.
        /// </summary>
        protected static IEventAggregator _eventaggr;
        /// <summary>
        /// Built once in StartupContainer. OnLoggingIn attaches it to a pending login operation,
        /// and op_PropertyChanged detaches it when that operation reaches Done.
        /// </summary>
        private static PropertyChangedEventHandler _opStateChangedHandler;
        /// <summary>
        /// Created when the type is initialized, so LoadSettings in OnStartup can reload it before
        /// the container exists. It is internal, so other code in the assembly can read the same
        /// instance.
        /// </summary>
        internal static AppSettings _appSettings = new AppSettings();
        /// <summary>
        /// The login operation being tracked. It is set by OnLoggingIn and cleared when the
        /// operation finishes or when ServerConnected sees a library that is not logged in.
        /// </summary>
        private static IOperationStatus _loginOp = null;
        /// <summary>
        /// Resolved in StartupContainer. It owns initialization, server connection, login, backups
        /// and engine shutdown, and Application_Exit calls Shutdown on it in both branches.
        /// </summary>
        private static ILibraryProvider _libraryProvider = null;
        /// <summary>
        /// Resolved in StartupContainer just after CurrentAppInstance is set from the provider.
        /// </summary>
        private static INotificationsViewModel _notificationViewModel = null;
        /// <summary>
        /// Stays true unless CheckGraphicsCapabilities finds no supported adapter. When false,
        /// Application_Exit skips SaveSettings and the backups and only shuts the provider down.
        /// </summary>
        private static bool _updateSettings = true;

        /// <summary>
        /// Each property reads and writes one user-scoped entry through the base indexer, keyed by
        /// the property's own name. A getter returns a fixed fallback when the entry is null or
        /// when the lookup or cast throws, so a missing or mistyped stored value never reaches
        /// callers. Where a DefaultSettingValue is declared, the fallback equals that default.
        /// </summary>
        public class AppSettings : System.Configuration.ApplicationSettingsBase, IAppSettings
        {
            /// <summary>
            /// The settings key passed to the base class keeps this instance's values apart from
            /// other instances of the same settings class.
            /// </summary>
            public AppSettings() : base("Alsarel") { }

            /// <summary>
            /// Empty when unset. StartupContainer may replace it with the library handed to
            /// SingletonAppManager, or with the default library path when the stored library does
            /// not exist.
            /// </summary>
            [UserScopedSetting()]
            public string LastLibraryPath
            {
                get
                {
                    try
                    {
                        if (this["LastLibraryPath"] != null)
                            return ((string)this["LastLibraryPath"]);
                    }
                    catch (Exception)
                    {
                        return string.Empty;
                    }

                    return string.Empty;
                }
                set
                {
                    this["LastLibraryPath"] = value;
                }
            }

            /// <summary>
            /// Copied into the model at startup and back on exit. ServerConnected logs in with it
            /// only when it is not blank.
            /// </summary>
            [UserScopedSetting()]
            public string AuthToken
            {
                get
                {
                    try
                    {
                        if (this["AuthToken"] != null)
                            return ((string)this["AuthToken"]);
                    }
                    catch(Exception)
                    {
                        return string.Empty;
                    }

                    return string.Empty;
                }
                set
                {
                    this["AuthToken"] = value;
                }
            }

            /// <summary>
            /// Falls back to true, which matches the declared default.
            /// </summary>
            [UserScopedSetting()]
            [DefaultSettingValue("True")]
            public bool MakePostPublic
            {
                get
                {
                    try
                    {
                        if (this["MakePostPublic"] != null)
                            return ((bool)this["MakePostPublic"]);
                    }
                    catch(Exception)
                    {
                        return true;
                    }

                    return true;
                }
                set
                {
                    this["MakePostPublic"] = value;
                }
            }

            [UserScopedSetting()]
            public bool ShareToFacebook
            {
                get
                {
                    try
                    {
                        if (this["ShareToFacebook"] != null)
                            return ((bool)this["ShareToFacebook"]);
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    return false;
                }
                set
                {
                    this["ShareToFacebook"] = value;
                }
            }

            /// <summary>
            /// When the entry is missing, each call returns a new empty collection. Adding to that
            /// result stores nothing, which is why StartupContainer builds its own collection and
            /// assigns it back.
            /// </summary>
            [UserScopedSetting()]
            public ObservableCollection<string> RecentLibraries
            {
                get
                {
                    try
                    {
                        if (this["RecentLibraries"] != null)
                            return ((ObservableCollection<string>)this["RecentLibraries"]);
                    }
                    catch (Exception)
                    {
                        return new ObservableCollection<string>();
                    }

                    return new ObservableCollection<string>();
                }
                set
                {
                    this["RecentLibraries"] = value;
                }
            }

            /// <summary>
            /// Null when unset. After a login the model receives the downloaded avatar bytes, and
            /// SaveSettings stores them here.
            /// </summary>
            [UserScopedSetting()]
            public byte[] AvatarData
            {
                get
                {
                    try
                    {
                        if (this["AvatarData"] != null)
                            return ((byte[])this["AvatarData"]);
                    }
                    catch (Exception)
                    {
                        return null;
                    }

                    return null;
                }
                set
                {
                    this["AvatarData"] = value;
                }
            }

            /// <summary>
            /// Filtered and all-albums views keep separate sort orders, each with its own fallback.
            /// </summary>
            [UserScopedSetting()]
            [DefaultSettingValue("DateDescending")]
            public NGPictureListSortOrder FilteredAlbumSortOrder
            {
                get
                {
                    try
                    {
                        if (this["FilteredAlbumSortOrder"] != null)
                            return ((NGPictureListSortOrder)this["FilteredAlbumSortOrder"]);
                    }
                    catch (Exception)
                    {
                        return NGPictureListSortOrder.DateDescending;
                    }
                    return NGPictureListSortOrder.DateDescending;
                }
                set
                {
                    this["FilteredAlbumSortOrder"] = value;
                }
            }

            [UserScopedSetting()]
            [DefaultSettingValue("ImportDateDescending")]
            public NGPictureListSortOrder AllAlbumsSortOrder
            {
                get
                {
                    try
                    {
                        if (this["AllAlbumsSortOrder"] != null)
                            return ((NGPictureListSortOrder)this["AllAlbumsSortOrder"]);
                    }
                    catch (Exception)
                    {
                        return NGPictureListSortOrder.ImportDateDescending;
                    }
                    return NGPictureListSortOrder.ImportDateDescending;
                }
                set
                {
                    this["AllAlbumsSortOrder"] = value;
                }
            }

            [UserScopedSetting()]
            [DefaultSettingValue("True")]
            public bool IsNewFilterOn
            {
                get
                {
                    try
                    {
                        if (this["IsNewFilterOn"] != null)
                            return ((bool)this["IsNewFilterOn"]);

                    }
                    catch (Exception)
                    {
                        return true;
                    }

                    return true;
                }
                set
                {
                    this["IsNewFilterOn"] = value;
                }

            }

            [UserScopedSetting()]
            public bool DeletePicturesAfterImport
            {
                get
                {
                    try
                    {
                        if (this["DeletePicturesAfterImport"] != null)
                            return ((bool)this["DeletePicturesAfterImport"]);
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    return false;
                }
                set
                {
                    this["DeletePicturesAfterImport"] = value;
                }
            }

            [UserScopedSetting()]
            public bool ProcessPicturesAfterImport
            {
                get
                {
                    try
                    {
                        if (this["ProcessPicturesAfterImport"] != null)
                            return ((bool)this["ProcessPicturesAfterImport"]);
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    return false;
                }
                set
                {
                    this["ProcessPicturesAfterImport"] = value;
                }
            }

            [UserScopedSetting()]
            [DefaultSettingValue("True")]
            public bool AutoCheckForSoftwareUpdate
            {
                get
                {
                    try
                    {
                        if (this["AutoCheckForSoftwareUpdate"] != null)
                            return ((bool)this["AutoCheckForSoftwareUpdate"]);

                    }
                    catch (Exception)
                    {
                        return true;
                    }

                    return true;
                }
                set
                {
                    this["AutoCheckForSoftwareUpdate"] = value;
                }
            }

            [UserScopedSetting()]
            [DefaultSettingValue("True")]
            public bool AutoCheckForCameraUpdate
            {
                get
                {
                    try
                    {
                        if (this["AutoCheckForCameraUpdate"] != null)
                            return ((bool)this["AutoCheckForCameraUpdate"]);

                    }
                    catch (Exception)
                    {
                        return true;
                    }

                    return true;
                }
                set
                {
                    this["AutoCheckForCameraUpdate"] = value;
                }
            }

            /// <summary>
            /// The MinValue fallback makes the first exit's elapsed time far exceed seven days, so
            /// Application_Exit asks for a full backup that time.
            /// </summary>
            [UserScopedSetting()]
            public DateTime LastBackup
            {
                get
                {
                    try
                    {
                        if (this["LastBackup"] != null)
                            return ((DateTime)this["LastBackup"]);

                    }
                    catch (Exception)
                    {
                        return DateTime.MinValue;
                    }

                    return DateTime.MinValue;
                }
                set
                {
                    this["LastBackup"] = value;
                }
            }

            /// <summary>
            /// True until the first SaveSettings, which always writes false.
            /// </summary>
            [UserScopedSetting()]
            [DefaultSettingValue("True")]
            public bool IsFTU
            {
                get
                {
                    try
                    {
                        if (this["IsFTU"] != null)
                            return ((bool)this["IsFTU"]);

                    }
                    catch (Exception)
                    {
                        return true;
                    }

                    return true;
                }
                set
                {
                    this["IsFTU"] = value;
                }
            }

            /// <summary>
            /// LoadSettings reads this after Reload to decide whether to call Upgrade. It is set to
            /// false after a successful Upgrade, and that value lasts only once the settings are
            /// saved.
            /// </summary>
            [UserScopedSetting()]
            [DefaultSettingValue("True")]
            public bool UpgradeRequired
            {
                get
                {
                    try
                    {
                        if (this["UpgradeRequired"] != null)
                            return ((bool)this["UpgradeRequired"]);

                    }
                    catch (Exception)
                    {
                        return true;
                    }

                    return true;
                }
                set
                {
                    this["UpgradeRequired"] = value;
                }
            }

            [UserScopedSetting()]
            public string LastImportFolder
            {
                get
                {
                    try
                    {
                        if (this["LastImportFolder"] != null)
                            return ((string)this["LastImportFolder"]);
                    }
                    catch (Exception)
                    {
                        return string.Empty;
                    }

                    return string.Empty;
                }
                set
                {
                    this["LastImportFolder"] = value;
                }
            }

            [UserScopedSetting()]
            public string LastOpenLibraryFolder
            {
                get
                {
                    try
                    {
                        if (this["LastOpenLibraryFolder"] != null)
                            return ((string)this["LastOpenLibraryFolder"]);
                    }
                    catch (Exception)
                    {
                        return string.Empty;
                    }

                    return string.Empty;
                }
                set
                {
                    this["LastOpenLibraryFolder"] = value;
                }
            }

            [UserScopedSetting()]
            public string LastExportFolder
            {
                get
                {
                    try
                    {
                        if (this["LastExportFolder"] != null)
                            return ((string)this["LastExportFolder"]);
                    }
                    catch (Exception)
                    {
                        return string.Empty;
                    }

                    return string.Empty;
                }
                set
                {
                    this["LastExportFolder"] = value;
                }
            }

            /// <summary>
            /// Thumbnail zoom, with a lower bound enforced on read.
            /// </summary>
            [UserScopedSetting()]
            [DefaultSettingValue("256")]
            public int AlbumThumbZoom
            {
                get
                {
                    try
                    {
                        if (this["AlbumThumbZoom"] != null)
                        {
                            var zoom = (int)this["AlbumThumbZoom"];

                            // Values below 128 are raised to 128 and there is no upper bound. For
                            // example, a stored 64 reads as 128, and a stored 300 reads as 300.
                            return zoom < 128 ? 128 : zoom;
                        }
                    }
                    catch (Exception)
                    {
                        return 256;
                    }

                    return 256;
                }
                set
                {
                    this["AlbumThumbZoom"] = value;
                }
            }

            /// <summary>
            /// Like RecentLibraries, a missing entry yields a new empty list on each call, so
            /// changes to that result are not stored unless the list is assigned back.
            /// </summary>
            [UserScopedSetting()]
            public List<string> FirmwareSkipList
            {
                get
                {
                    try
                    {
                        if (this["FirmwareSkipList"] != null)
                            return ((List<string>)this["FirmwareSkipList"]);
                    }
                    catch (Exception)
                    {
                        return new List<string>();
                    }

                    return new List<string>();
                }
                set
                {
                    this["FirmwareSkipList"] = value;
                }
            }

            /// <summary>
            /// Filled once from the library provider when blank, then reused on every start and
            /// passed to GetApp and InitializeApp.
            /// </summary>
            [UserScopedSetting()]
            public string AnalyticsId
            {
                get
                {
                    try
                    {
                        if (this["AnalyticsId"] != null)
                            return ((string)this["AnalyticsId"]);
                    }
                    catch (Exception)
                    {
                        return string.Empty;
                    }

                    return string.Empty;
                }
                set
                {
                    this["AnalyticsId"] = value;
                }
            }

            [UserScopedSetting()]
            public bool InitiallyShowEDOF
            {
                get
                {
                    try
                    {
                        if (this["InitiallyShowEDOF"] != null)
                            return ((bool)this["InitiallyShowEDOF"]);
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    return false;
                }
                set
                {
                    this["InitiallyShowEDOF"] = value;
                }
            }

            [UserScopedSetting()]
            public bool ShowingRatings
            {
                get
                {
                    try
                    {
                        if (this["ShowingRatings"] != null)
                            return ((bool)this["ShowingRatings"]);

                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    return false;
                }
                set
                {
                    this["ShowingRatings"] = value;
                }
            }

            [UserScopedSetting()]
            public bool ShowingDepthScore
            {
                get
                {
                    try
                    {
                        if (this["ShowingDepthScore"] != null)
                            return ((bool)this["ShowingDepthScore"]);

                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    return false;
                }
                set
                {
                    this["ShowingDepthScore"] = value;
                }
            }

            [UserScopedSetting()]
            [DefaultSettingValue("True")]
            public bool ShowingPSIcons
            {
                get
                {
                    try
                    {
                        if (this["ShowingPSIcons"] != null)
                            return ((bool)this["ShowingPSIcons"]);

                    }
                    catch (Exception)
                    {
                        return true;
                    }

                    return true;
                }
                set
                {
                    this["ShowingPSIcons"] = value;
                }
            }

            /// <summary>
            /// Falls back to the literal field name "UploadedDate". No DefaultSettingValue is
            /// declared, so this fallback is the only default.
            /// </summary>
            [UserScopedSetting()]
            public string WebAlbumsSortField
            {
                get
                {
                    try
                    {
                        if (this["WebAlbumsSortField"] != null)
                            return ((string)this["WebAlbumsSortField"]);
                    }
                    catch (Exception)
                    {
                        return "UploadedDate";
                    }

                    return "UploadedDate";
                }
                set
                {
                    this["WebAlbumsSortField"] = value;
                }
            }

            [UserScopedSetting()]
            public bool WebAlbumsSortAscending
            {
                get
                {
                    try
                    {
                        if (this["WebAlbumsSortAscending"] != null)
                            return ((bool)this["WebAlbumsSortAscending"]);
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    return false;
                }
                set
                {
                    this["WebAlbumsSortAscending"] = value;
                }
            }

            [UserScopedSetting()]
            public bool EnableGPUProcessing
            {
                get
                {
                    try
                    {
                        if (this["EnableGPUProcessing"] != null)
                            return ((bool)this["EnableGPUProcessing"]);
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    return false;
                }
                set
                {
                    this["EnableGPUProcessing"] = value;
                }
            }

            /// <summary>
            /// Falls back to "production". StartupContainer sets the model's endpoint to
            /// "production" directly and SaveSettings does not write this entry, so this value is
            /// not read in the startup path.
            /// </summary>
            [UserScopedSetting()]
            public string SelectedEndpoint
            {
                get
                {
                    try
                    {
                        if (this["SelectedEndpoint"] != null)
                            return ((string)this["SelectedEndpoint"]);
                    }
                    catch (Exception)
                    {
                        return "production";
                    }

                    return "production";
                }
                set
                {
                    this["SelectedEndpoint"] = value;
                }
            }

            /// <summary>
            /// Stored in the model as ViewerQuality, with preview quality as the fallback.
            /// </summary>
            [UserScopedSetting()]
            public NG.Player.NGPlayerQuality PictureQuality
            {
                get
                {
                    try
                    {
                        if (this["PictureQuality"] != null)
                            return ((NG.Player.NGPlayerQuality)this["PictureQuality"]);
                    }
                    catch (Exception)
                    {
                        return NG.Player.NGPlayerQuality.NGQualityPreview;
                    }

                    return NG.Player.NGPlayerQuality.NGQualityPreview;
                }
                set
                {
                    this["PictureQuality"] = value;
                }
            }

            /// <summary>
            /// A missing or unreadable entry yields a new AdjustmentsSaved each call.
            /// </summary>
            [UserScopedSetting()]
            public AdjustmentsSaved AdjustmentSelections
            {
                get
                {
                    try
                    {
                        if (this["AdjustmentSelections"] != null)
                            return (AdjustmentsSaved)this["AdjustmentSelections"];
                    }
                    catch (Exception)
                    {
                        return new AdjustmentsSaved();
                    }

                    return new AdjustmentsSaved();
                }
                set
                {
                    this["AdjustmentSelections"] = value;
                }
            }

            [UserScopedSetting()]
            public bool LenticularAntiAliasImages
            {
                get
                {
                    try
                    {
                        if (this["LenticularAntiAliasImages"] != null)
                            return ((bool)this["LenticularAntiAliasImages"]);
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    return false;
                }
                set
                {
                    this["LenticularAntiAliasImages"] = value;
                }
            }

            /// <summary>
            /// Falls back to 12 frames, matching the declared default.
            /// </summary>
            [UserScopedSetting()]
            [DefaultSettingValue("12")]
            public int LenticularNumberOfFrames
            {
                get
                {
                    try
                    {
                        if (this["LenticularNumberOfFrames"] != null)
                            return ((int)this["LenticularNumberOfFrames"]);
                    }
                    catch (Exception)
                    {
                        return 12;
                    }

                    return 12;
                }
                set
                {
                    this["LenticularNumberOfFrames"] = value;
                }
            }

            /// <summary>
            /// Falls back to RefocusedJpeg, matching the declared default.
            /// </summary>
            [UserScopedSetting()]
            [DefaultSettingValue("RefocusedJpeg")]
            public UIExportType LastExportType
            {
                get
                {
                    try
                    {
                        if (this["LastExportType"] != null)
                            return ((UIExportType)this["LastExportType"]);
                    }
                    catch (Exception)
                    {
                        return UIExportType.RefocusedJpeg;
                    }

                    return UIExportType.RefocusedJpeg;
                }
                set
                {
                    this["LastExportType"] = value;
                }
            }
        };

        /// <summary>
        /// The WPF UI needs its main thread in a single-threaded apartment, which STAThread gives.
        /// Startup continues in SingletonAppManager.Run with the command-line arguments.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            var appManager = new SingletonAppManager();
            appManager.Run(args);
        }

        public App()
        {
        }

        /// <summary>
        /// Brings the main window forward. The library is opened in the active window's shell view
        /// model only when libPath is not blank and the library manager reports that it exists;
        /// otherwise the call only activates the window.
        /// </summary>
        public void OpenSingletonAppInstance(string libPath)
        {
            MainWindow.Activate();

            if (!string.IsNullOrWhiteSpace(libPath) && _appModel.CurrentAppInstance.LibraryManager.LibraryExists(libPath))
            {
                _libraryProvider.OpenLibrary((_appModel.ActiveWindow as IShellView).ViewModel, libPath);
            }
        }

        /// <summary>
        /// Both ThemeFile and ThemeName must be set in the application config. If either is
        /// missing, the dictionary is null and ApplyTheme leaves the resources unchanged.
        /// </summary>
        private static void LoadTheme()
        {
            var themeName = string.Empty;
            var themeFile = string.Empty;

            if (ConfigurationManager.AppSettings["ThemeFile"] != null)
            {
                themeFile = ConfigurationManager.AppSettings["ThemeFile"];
            }

            if (ConfigurationManager.AppSettings["ThemeName"] != null)
            {
                themeName = ConfigurationManager.AppSettings["ThemeName"];
            }

            var themeDictionary = GetThemeResourceDictionary(themeFile, themeName);

            // Add the resource dictionary to the application resources.
            ApplyTheme(themeDictionary);
        }

        /// <summary>
        /// Clearing first means the theme replaces every merged dictionary instead of being layered
        /// on top. A null dictionary leaves the resources as they are.
        /// </summary>
        private static void ApplyTheme(ResourceDictionary dict)
        {
            if (dict != null)
            {
                Application.Current.Resources.MergedDictionaries.Clear();
                Application.Current.Resources.MergedDictionaries.Add(dict);
            }
        }

        /// <summary>
        /// Loads the theme assembly from its file path so the component URI below can resolve into
        /// it. It returns null when either argument is empty.
        /// </summary>
        private static ResourceDictionary GetThemeResourceDictionary(string themeFile, string themeName)
        {
            if (string.IsNullOrEmpty(themeFile) || string.IsNullOrEmpty(themeName))
            {
                return null;
            }

            // Load the assembly containing the theme resource dictionaries.
            Assembly.LoadFile(themeFile);

            // Create the URI for the resource dictionary.
            string assemblyShortName = Path.GetFileNameWithoutExtension(themeFile);
            // Builds a component URI from the assembly file name and the resource path. For
            // example, themeFile "C:\t\Dark.dll" and themeName "Themes/Dark.xaml" give
            // "/Dark;component/Themes/Dark.xaml".
            string uri = string.Format("/{0};component/{1}", assemblyShortName, themeName);

            // Get the resource dictionary.
            return Application.LoadComponent(new Uri(uri, UriKind.Relative)) as ResourceDictionary;
        }

        /// <summary>
        /// Runs after the last window closes. The settings are saved before the library sessions
        /// are backed up, and the engine shutdown always comes last.
        /// </summary>
        private static void Application_Exit(object sender, ExitEventArgs e)
        {
            if (_updateSettings)
            {
                SaveSettings();

                // Today's date minus LastBackup decides whether this exit makes a full backup.
                var timeSinceLastBackup = DateTime.Now - _appSettings.LastBackup;
                // Only whole days count, so the span must reach eight days. For example, 7 days 23
                // hours gives Days = 7 and no backup, while 8 days gives a backup.
                var backupNeeded = timeSinceLastBackup.Days > 7;

                if (backupNeeded)
                {
                    // The new timestamp is saved before the backups run, so the next exit measures
                    // the week from this one.
                    _appSettings.LastBackup = DateTime.Now;
                    _appSettings.Save();
                }

                // If there was a crash previously there may be more than 1 session.
                var libList = _appModel.GetSessionPaths();
                // Each session path is passed the same backupNeeded flag.
                foreach (string s in libList)
                {
                    _libraryProvider.BackupLibrary(s, backupNeeded);
                }

                // The engine is shut down once the session backups are done.
                _libraryProvider.Shutdown();
            }
            else
            {
                // After a failed graphics check nothing is saved or backed up, but the provider is
                // still shut down.
                _libraryProvider.Shutdown();
            }
        }

       /// <summary>
       /// LoadSettings runs before base.OnStartup, so the settings are reloaded or the process
       /// restarted before any UI is created.
       /// </summary>
       protected override void OnStartup(StartupEventArgs e)
        {
            LoadSettings();

            base.OnStartup(e);

            // Makes WPF elements format bindings with the current culture instead of the default
            // en-US language. It is done once, before any window exists.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.Name)));
            // Registers the AppDomain exception handler and then starts the container.
            RunInReleaseMode();
        }

        protected override void OnExit(System.Windows.ExitEventArgs e)
        {
            base.OnExit(e);
        }
        /// <summary>
        /// ExceptionObject is only an Exception in the usual case; any other object becomes null
        /// through the as cast.
        /// </summary>
        private static void AppDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            HandleException(e.ExceptionObject as Exception);
        }

        private static void HandleException(Exception ex)
        {
        }

        /// <summary>
        /// Setting Handled stops WPF from ending the application for this dispatcher exception.
        /// </summary>
        public void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            HandleException(e.Exception);
            e.Handled = true;
        }

        /// <summary>
        /// Publishes DisplaysUpdatedEvent with a null payload whenever Windows reports a display
        /// settings change.
        /// </summary>
        private static void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            _eventaggr.GetEvent<DisplaysUpdatedEvent>().Publish(null);// fire event to update screen location in case they changed monitor arrangement
        }

        /// <summary>
        /// Everything after bootstrapper.Run depends on the container. The model must be resolved
        /// before the settings copy, and the event subscriptions must exist before InitializeApp is
        /// called at the end.
        /// </summary>
        private static void StartupContainer()
        {
            // Created before any login can start, so OnLoggingIn always has a handler to attach.
            _opStateChangedHandler = new PropertyChangedEventHandler(op_PropertyChanged);

            var bootstrapper = new AppBootstrapper();
            bootstrapper.Run();
            // RunApp set OnExplicitShutdown before this method was called, so no window closing
            // during bootstrapper.Run ends the application. From here on, closing the last window
            // ends it.
            Application.Current.ShutdownMode = ShutdownMode.OnLastWindowClose;
            // Application_Exit is attached only here, so exits before this point do not save or
            // back up.
            Application.Current.Exit += Application_Exit;
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;

            _container = bootstrapper.Container;

            // The model reads and writes the settings through _appSettings (handed to it by
            // AppBootstrapper), so these copies and those in SaveSettings store what is already there.
            // ProcessPicturesAfterImport, AutoCheckForCameraUpdate and AutoCheckForSoftwareUpdate
            // are copied later, in InitAppModel. LastLibraryPath and RecentLibraries are copied
            // after the library check.
            _appModel = _container.Resolve<IAppModel>();
            _appModel.IsFTU = _appSettings.IsFTU;
            _appModel.ShareToFacebook = _appSettings.ShareToFacebook;
            _appModel.MakePostPublic = _appSettings.MakePostPublic;
            _appModel.AuthenticationToken = _appSettings.AuthToken;
            _appModel.AvatarData = _appSettings.AvatarData;
            _appModel.FilteredAlbumSortOrder = _appSettings.FilteredAlbumSortOrder;
            _appModel.AllAlbumsSortOrder = _appSettings.AllAlbumsSortOrder;
            _appModel.DeletePicturesAfterImport = _appSettings.DeletePicturesAfterImport;
            _appModel.IsNewFilterOn = _appSettings.IsNewFilterOn;
            _appModel.LastImportFolder = _appSettings.LastImportFolder;
            _appModel.LastOpenLibraryFolder = _appSettings.LastOpenLibraryFolder;
            _appModel.LastExportFolder = _appSettings.LastExportFolder;
            _appModel.AlbumThumbZoom = _appSettings.AlbumThumbZoom;
            _appModel.FirmwareSkipList = _appSettings.FirmwareSkipList;
            _appModel.PictureStartModeEDOF = _appSettings.InitiallyShowEDOF;
            _appModel.ShowingRatings = _appSettings.ShowingRatings;
            _appModel.ShowingDepthScore = _appSettings.ShowingDepthScore;
            _appModel.ShowingPSIcons = _appSettings.ShowingPSIcons;
            _appModel.WebAlbumsSortField = _appSettings.WebAlbumsSortField;
            _appModel.WebAlbumsSortAscending = _appSettings.WebAlbumsSortAscending;
            _appModel.EnableGPUProcessing = _appSettings.EnableGPUProcessing;
            _appModel.ViewerQuality = _appSettings.PictureQuality;
            _appModel.AdjustmentSelections = _appSettings.AdjustmentSelections;
            _appModel.LenticularAntiAliasImages = _appSettings.LenticularAntiAliasImages;
            _appModel.LenticularNumberOfFrames = _appSettings.LenticularNumberOfFrames;
            _appModel.LastExportType = _appSettings.LastExportType;

            // The endpoint is fixed to "production" at every start, and the stored
            // SelectedEndpoint is not used.
            _appModel.SelectedEndpoint = "production";

            // The shell is shown with AppInitializing set. AppInitialized or AppInitFailure clear
            // the flag once setup ends.
            bootstrapper.ApplicationShell.ShowView();
            bootstrapper.ApplicationShell.ViewModel.AppInitializing = true;

            // The shell becomes AppWindows[0]. InitAppModel, AppInitialized, AppInitFailure and
            // GetColorProfile all index that slot.
            _appModel.AppWindows.Add(bootstrapper.ApplicationShell as Window);
            _appModel.OpenWindows.Add(bootstrapper.ApplicationShell as Window);

            // Starts empty; FollowWebAlbums replaces it after a successful login.
            _appModel.WebAlbums = new ObservableCollection<IWebAlbum>();
            
            _eventaggr = _container.Resolve<IEventAggregator>();
            _eventaggr.GetEvent<LoadingMessageEvent>().Publish(AlsarelStrings.LoadingMessageAppStart);

            // ThreadOption.UIThread makes Prism deliver these events on the UI thread, whatever
            // thread publishes them.
            _eventaggr.GetEvent<ServerConnectionEvent>().Subscribe(ServerConnected, ThreadOption.UIThread);
            _eventaggr.GetEvent<ServerConnectionFailureEvent>().Subscribe(ServerConnectionFailure, ThreadOption.UIThread);

            _eventaggr.GetEvent<AppInitializedEvent>().Subscribe(AppInitialized, ThreadOption.UIThread);
            _eventaggr.GetEvent<AppInitFailureEvent>().Subscribe(AppInitFailure, ThreadOption.UIThread);
            _eventaggr.GetEvent<AppExceptionEvent>().Subscribe(AppFailure, ThreadOption.UIThread);

            _eventaggr.GetEvent<LoggingInEvent>().Subscribe(OnLoggingIn, ThreadOption.UIThread);
            _eventaggr.GetEvent<LoggingInFailureEvent>().Subscribe(OnLoggingInFailure, ThreadOption.UIThread);
            _eventaggr.GetEvent<ChangeEndpointEvent>().Subscribe(OnChangeEndpointEvent, ThreadOption.UIThread);

            _libraryProvider = _container.Resolve<ILibraryProvider>();

            // A blank id is replaced by one from the provider. The new id is kept in the settings
            // and saved on exit, so later starts reuse it.
            if (string.IsNullOrWhiteSpace(_appSettings.AnalyticsId))
            {
                _appSettings.AnalyticsId = _libraryProvider.GetAnalyticsId();
            }
            _appModel.CurrentAppInstance = _libraryProvider.GetApp(_appSettings.AnalyticsId);
            _notificationViewModel = _container.Resolve<INotificationsViewModel>();

            // When no adapter is supported, the rest of startup is skipped and the shell is
            // closed.
            if (CheckGraphicsCapabilities())
            {
                // A library handed to SingletonAppManager wins over the stored LastLibraryPath,
                // but only if the library manager says it exists.
                if (!string.IsNullOrWhiteSpace(SingletonAppManager.LibraryToLoad) &&
                    _appModel.CurrentAppInstance.LibraryManager.LibraryExists(SingletonAppManager.LibraryToLoad))
                {
                    _appSettings.LastLibraryPath = SingletonAppManager.LibraryToLoad;
                }

                // False means the user declined an upgrade or the library cannot be opened. In
                // that case InitializeApp is never called, and AppInitialized runs directly with
                // the current app instance and no library load.
                var proceed = CheckLibraryVersion(bootstrapper.ApplicationShell.ViewModel, _appSettings.LastLibraryPath);
                if (!proceed)
                {
                    // The library name has been displayed to the user, but the library may not be initialized.
                    _appModel.LastLibraryPath = _appSettings.LastLibraryPath;
                    _appModel.RecentLibraries = _appSettings.RecentLibraries;
                    AppInitialized(_appModel.CurrentAppInstance);
                    return;
                }

                // The path is only replaced when the library manager reports that it does not
                // exist. A declined or failed check returns before this point.
                if (proceed && !_appModel.CurrentAppInstance.LibraryManager.LibraryExists(_appSettings.LastLibraryPath))
                {
                    // The library doesn't exist, so we'll open a new one at the default library path.
                    var productName = ((AssemblyProductAttribute) Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute))).Product;
                    // The default library is a directory named DefaultLibraryName with the
                    // .lytrolibrary extension. It sits under the user's Pictures folder, in a
                    // folder named after the assembly's product, then Libraries.
                    var defaultLibraryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), productName, "Libraries\\" + AlsarelStrings.DefaultLibraryName + ".lytrolibrary");
                    if (!Directory.Exists(defaultLibraryPath))
                    {
                        Directory.CreateDirectory(defaultLibraryPath);
                    }

                    _appSettings.LastLibraryPath = defaultLibraryPath;

                    // Add the lib to the recent list
                    if (_appSettings.RecentLibraries.Count == 0)
                    {
                        // The default library becomes the recent list, and a jump-list entry is
                        // added, only when that list is empty. Otherwise the path is added further
                        // down.
                        var recentLibraries = new ObservableCollection<string>();
                        recentLibraries.Add(defaultLibraryPath);
                        _appSettings.RecentLibraries = recentLibraries;

                        // The path is quoted in Arguments, so a path with spaces reaches the new
                        // process as a single argument.
                        JumpTask jumpTask = new JumpTask
                        {
                            ApplicationPath = Process.GetCurrentProcess().MainModule.FileName,
                            Title = AlsarelStrings.DefaultLibraryName,
                            Description = defaultLibraryPath,
                            Arguments = "\"" + defaultLibraryPath + "\""
                        };
                        // Applies the jump list with the new task in its recent category.
                        JumpList jumpList = JumpList.GetJumpList(Application.Current);
                        JumpList.AddToRecentCategory(jumpTask);
                        jumpList.Apply();
                    }
                }

                // The library name has been displayed to the user, but the library may not be initialized at this point.
                _appModel.LastLibraryPath = _appSettings.LastLibraryPath;
                _appModel.RecentLibraries = _appSettings.RecentLibraries;
                // A non-blank path missing from the recent list is added through the model, so the
                // list always holds the library being opened.
                if (!string.IsNullOrWhiteSpace(_appSettings.LastLibraryPath))
                {
                    if (!_appModel.RecentLibraries.Contains(_appSettings.LastLibraryPath))
                    {
                        _appModel.UpdateRecentLibraries(_appSettings.LastLibraryPath);
                    }
                }

                _eventaggr.GetEvent<LoadingMessageEvent>().Publish(AlsarelStrings.LoadingMessageLoadingLibrary);
                // Starts loading the library with the saved analytics id. The subscriptions made
                // above are already in place for the outcome events.
                _libraryProvider.InitializeApp(_appSettings.LastLibraryPath, _appSettings.AnalyticsId);
            }
            else
            {
                // Closes the only window. With OnLastWindowClose set, this ends the application,
                // and Application_Exit only shuts the provider down.
                bootstrapper.ApplicationShell.CloseView();
            }
        }

        /// <summary>
        /// Returns true when at least one adapter description is missing from the blacklist. An
        /// empty adapter list also leaves supported false, so the alert is shown.
        /// </summary>
        private static bool CheckGraphicsCapabilities()
        {
            IList<string> adapters = GetDisplayAdapters();
            IList<string> blacklist = GetBlacklistedCards();
            bool supported = false;

            // Intent here is to get out of the chute as quickly as possible, so we check
            // to see if any graphics card/controller on the current system is blacklisted.
            // If they are all blacklisted, then the app will need to shut down.
            foreach (string adapter in adapters)
            {
                if (!IsBlacklisted(adapter, blacklist))
                {
                    supported = true;
                    break;
                }
            }

            if (!supported)
            {
                // The alert has no context, because no shell view model is passed at this point.
                var dlg = _container.Resolve<IAlertViewModel>();

                dlg.MyContext = null;
                dlg.AlertButtons = AlertButton.OK;
                dlg.Caption = AlsarelStrings.UnsupportedAdaptersCaption;
                dlg.Message = AlsarelStrings.UnsupportedAdaptersMessage;

                dlg.ShowAlert();
                _updateSettings = false; // we don't want to update the settings because we're
                // going to force close the application once the user has read the text.
            }

            return supported;
        }

        /// <summary>
        /// Matches whole descriptions without regard to case, not substrings. For example, "Some
        /// GPU" matches an entry "some gpu" but not "Some GPU 2".
        /// </summary>
        private static bool IsBlacklisted(string adapter, IList<string> blacklist)
        {
            bool blackListed = false;

            foreach (string s in blacklist)
            {
                if (s.Equals(adapter, StringComparison.InvariantCultureIgnoreCase))
                {
                    blackListed = true;
                    break;
                }
            }

            return blackListed;
        }

        /// <summary>
        /// Reads the BlacklistedGraphicsCards config value and splits it on semicolons. For
        /// example, "A;B;" gives "A", "B" and an empty entry; a missing or blank value gives an
        /// empty list.
        /// </summary>
        private static IList<string> GetBlacklistedCards()
        {
            IList<string> list = new List<string>();
            string cards = string.Empty;

            if (ConfigurationManager.AppSettings["BlacklistedGraphicsCards"] != null)
            {
                cards = ConfigurationManager.AppSettings["BlacklistedGraphicsCards"];
            }

            if (!string.IsNullOrWhiteSpace(cards))
            {
                string[] blacklist = cards.Split(';');
                foreach (string s in blacklist)
                {
                    list.Add(s);
                }
            }

            return list;
        }

        private static bool IsBlacklisted(string adapter)
        {
            bool blackListed = false;
            return blackListed;
        }

        /// <summary>
        /// Queries WMI for Win32_VideoController and keeps each Description, one entry for every
        /// controller that has that property.
        /// </summary>
        private static IList<string> GetDisplayAdapters()
        {
            IList<string> list = new List<string>();
            var searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_VideoController");

            foreach (System.Management.ManagementObject adapter in searcher.Get())
            {
                var property = adapter.Properties["Description"];
                if (property != null)
                {
                    list.Add((string) property.Value);
                }
            }

            return list;
        }

        /// <summary>
        /// Asks only while the analytics policy is still unspecified. Yes sets the opt-in policy;
        /// any other answer sets the opt-out value.
        /// </summary>
        private static void CheckAnalyticsOptIn()
        {
            if (NGAnalyticsSession.GetInstance().ClientPolicy == NGAnalyticsSession.PreferenceSetting.AnalyticsPolicyUnspecd)
            {
            // Inform the user of an opt-in opportunity.
            var dlg = _container.Resolve<IAlertViewModel>();

            dlg.MyContext = null;
            dlg.AlertButtons = AlertButton.YesNo;
            dlg.Caption = AlsarelStrings.AnalyticsOptInCaption;
            dlg.Message = string.Format(AlsarelStrings.AnalyticsOptInMessage, Environment.NewLine);

            dlg.ShowAlert();
            NGAnalyticsSession.GetInstance().ClientPolicy = dlg.SelectResult ? NGAnalyticsSession.PreferenceSetting.AnalyticsPolicyOptIn : NGAnalyticsSession.PreferenceSetting.AnalyticsPolicyOutOut;
        }
        }

        /// <summary>
        /// Returns whether startup or opening may go on for the library at path. A path without a
        /// library name skips the check and returns true. States not handled below keep the true
        /// default.
        /// </summary>
        internal static bool CheckLibraryVersion(IShellViewModel vm, string path)
        {
            var libraryName = Utilities.GetLibraryName(path);
            if (string.IsNullOrWhiteSpace(libraryName))
            {
                return true;
            }

            bool proceed = true;
            var versionState = _appModel.CurrentAppInstance.LibraryManager.GetVersionState(path);
            if (versionState == NGVersionCompatibility.kLibInvalidLibrary)
            {
                var dlg = _container.Resolve<IAlertViewModel>();

                dlg.MyContext = vm;
                var dbVersion = _appModel.CurrentAppInstance.LibraryManager.GetDatabaseVersion(path);
                // Databases below version 13 get the upgrade message with a warning sub-message
                // and a link, shown through ShowAlert(true). Either way, a Yes answer lets the
                // caller go on.
                if (dbVersion < 13)
                {
                    dlg.AlertButtons = AlertButton.YesNo;
                    dlg.Caption = AlsarelStrings.UpgradeLibraryCaption;
                    dlg.Message = string.Format(AlsarelStrings.LibraryNeedsUpgradeMessage, libraryName, Environment.NewLine);
                    dlg.SubMessage = string.Format(AlsarelStrings.LibraryNeedsUpgradeWarningMessage, Environment.NewLine);
                    dlg.Link = "https://support.vendor.example/hc/en-us/articles/202900020";
                    dlg.LinkText = AlsarelStrings.UpgradeGuideLink;

                    dlg.ShowAlert(true);
                    proceed = dlg.SelectResult;
                }
                else
                {
                    dlg.AlertButtons = AlertButton.YesNo;
                    dlg.Caption = AlsarelStrings.UpgradeLibraryCaption;
                    dlg.Message = string.Format(AlsarelStrings.UpgradeLibraryMessage, libraryName, Environment.NewLine);

                    dlg.ShowAlert();
                    proceed = dlg.SelectResult;
                }
            }
            else if (versionState == NGVersionCompatibility.kLibSoftwareUpdateRequired)
            {
                // Needs newer software: the user is told, and the caller never goes on.
                var dlg = _container.Resolve<IAlertViewModel>();

                dlg.MyContext = vm;
                dlg.AlertButtons = AlertButton.OK;
                dlg.Caption = AlsarelStrings.SoftwareUpdateRequiredGeneralCaption;
                dlg.Message = AlsarelStrings.SoftwareUpdateRequiredNewerLibraryMessage;

                dlg.ShowAlert();
                proceed = false;
            }
            else if (versionState == NGVersionCompatibility.kLibNotALibrary)
            {
                // Not a library: the user is told, and the caller never goes on.
                var dlg = _container.Resolve<IAlertViewModel>();

                dlg.MyContext = vm;
                dlg.AlertButtons = AlertButton.OK;
                dlg.Caption = AlsarelStrings.LibraryOpenFailureCaption;
                dlg.Message = AlsarelStrings.NotValidLibrary;

                dlg.ShowAlert();
                proceed = false;
            }
            else if (versionState == NGVersionCompatibility.kLibCorrupt)
            {
                // Corrupt: the user is told, and the caller never goes on.
                var dlg = _container.Resolve<IAlertViewModel>();

                dlg.MyContext = vm;
                dlg.AlertButtons = AlertButton.OK;
                dlg.Caption = AlsarelStrings.LibraryOpenFailureCaption;
                dlg.Message = AlsarelStrings.LibraryCorrupt;
                dlg.SubMessage = AlsarelStrings.LibraryCorruptSubMessage;

                dlg.ShowAlert();
                proceed = false;
            }
            else if (versionState == NGVersionCompatibility.kLibRecoverable)
            {
                // Recoverable: choosing OK lets the caller go on, while Cancel stops it.
                var dlg = _container.Resolve<IAlertViewModel>();

                dlg.MyContext = vm;
                dlg.AlertButtons = AlertButton.OKCancel;
                dlg.Caption = AlsarelStrings.LibraryOpenFailureCaption;
                dlg.Message = AlsarelStrings.LibraryCorruptRecoverable;
                dlg.SubMessage = AlsarelStrings.LibraryCorruptRecoverableSubMessage;

                dlg.ShowAlert();
                proceed = dlg.SelectResult;
            }

            return proceed;
        }

        /// <summary>
        /// Must run before any settings are read. A config error here restarts the process instead
        /// of returning.
        /// </summary>
        private static void LoadSettings()
        {
            // Defensive programming due to Microsoft's inability to get upgrade right
            // A lot of user's saw AppErrorDialog so lets make this more robust.
            bool needsUpgrade = true;

            try
            {
                // Reload re-reads the user settings file. needsUpgrade stays true when the
                // UpgradeRequired entry is null.
                _appSettings.Reload();

                if (_appSettings["UpgradeRequired"] != null)
                {
                    needsUpgrade = _appSettings.UpgradeRequired;
                }
            }
            catch (ConfigurationErrorsException ex)
            {
                // The broken config file named in the inner exception is deleted, a restart is
                // requested, and this process is killed so it never runs with unreadable settings.
                string filename = ((ConfigurationErrorsException)ex.InnerException).Filename;
                File.Delete(filename);                 // This fixes a case where a config file gets corrupted somehow outside of the app.
                SingletonAppManager.ShouldRestartApp = true;
                System.Windows.Forms.Application.Restart();
                Process.GetCurrentProcess().Kill();
            }

            try
            {
                // Upgrade pulls values from an earlier installed version's user settings. If it
                // throws, UpgradeRequired stays true and the upgrade is tried again at the next
                // start.
                if (needsUpgrade)
                {
                    _appSettings.Upgrade();
                    _appSettings.UpgradeRequired = false;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Copies each model value back into the settings; ProcessPicturesAfterImport and the two
        /// update checks are the values InitAppModel loaded late. LastImportFolder and the other
        /// folder paths are written as they stand.
        /// </summary>
        private static void SaveSettings()
        {
            _appSettings.LastLibraryPath = _appModel.LastLibraryPath;
            _appSettings.RecentLibraries = _appModel.RecentLibraries;
            _appSettings.AuthToken = _appModel.AuthenticationToken;
            _appSettings.AvatarData = _appModel.AvatarData;
            _appSettings.MakePostPublic = _appModel.MakePostPublic;
            _appSettings.ShareToFacebook = _appModel.ShareToFacebook;
            _appSettings.FilteredAlbumSortOrder = _appModel.FilteredAlbumSortOrder;
            _appSettings.AllAlbumsSortOrder = _appModel.AllAlbumsSortOrder;
            _appSettings.IsNewFilterOn = _appModel.IsNewFilterOn;
            _appSettings.DeletePicturesAfterImport = _appModel.DeletePicturesAfterImport;
            _appSettings.ProcessPicturesAfterImport = _appModel.ProcessPicturesAfterImport;
            _appSettings.AutoCheckForCameraUpdate = _appModel.AutoCheckForCameraUpdate;
            _appSettings.AutoCheckForSoftwareUpdate = _appModel.AutoCheckForSoftwareUpdate;
            _appSettings.IsFTU = false; // only get set to false, never get set to true
            _appSettings.LastImportFolder = _appModel.LastImportFolder;
            _appSettings.LastOpenLibraryFolder = _appModel.LastOpenLibraryFolder;
            _appSettings.LastExportFolder = _appModel.LastExportFolder;
            _appSettings.AlbumThumbZoom = _appModel.AlbumThumbZoom;
            _appSettings.FirmwareSkipList = _appModel.FirmwareSkipList;
            _appSettings.InitiallyShowEDOF = _appModel.PictureStartModeEDOF;
            _appSettings.ShowingRatings = _appModel.ShowingRatings;
            _appSettings.ShowingDepthScore = _appModel.ShowingDepthScore;
            _appSettings.ShowingPSIcons = _appModel.ShowingPSIcons;
            _appSettings.WebAlbumsSortField = _appModel.WebAlbumsSortField;
            _appSettings.WebAlbumsSortAscending = _appModel.WebAlbumsSortAscending;
            _appSettings.EnableGPUProcessing = _appModel.EnableGPUProcessing;
            _appSettings.PictureQuality = _appModel.ViewerQuality;
            _appSettings.AdjustmentSelections = _appModel.AdjustmentSelections;
            _appSettings.LenticularAntiAliasImages = _appModel.LenticularAntiAliasImages;
            _appSettings.LenticularNumberOfFrames = _appModel.LenticularNumberOfFrames;
            _appSettings.LastExportType = _appModel.LastExportType;

            // Set registry value for winsparkle
            try
            {
                // Writes "1" or "0" to the registry value that GetSoftwareUpdateCheck reads at the
                // next start. Save is in the same try block, so an exception from the write also
                // skips Save.
                Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\Software\\Alsarel, Inc.\\Alsarel\\WinSparkle", "CheckForUpdates", _appSettings.AutoCheckForSoftwareUpdate ? "1" : "0");
                _appSettings.Save();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The handler is attached before RunApp, so exceptions on other threads during startup
        /// reach AppDomainUnhandledException.
        /// </summary>
        private static void RunInReleaseMode()
        {
            // Add the event handler for handling unhandled exceptions to the event.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(AppDomainUnhandledException);

            RunApp();
        }

        private static void RunApp()
        {
            // Explicit shutdown keeps the application alive while the bootstrapper runs.
            // StartupContainer switches to OnLastWindowClose once the shell exists.
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            StartupContainer();
        }

        /// <summary>
        /// Rethrows the exception carried by AppExceptionEvent on the UI thread, because it is
        /// subscribed with ThreadOption.UIThread.
        /// </summary>
        private static void AppFailure(Exception ex)
        {
            throw ex;
        }

        /// <summary>
        /// Finishes filling the model once the provider reports an app, and returns the first
        /// library or null. Any exception is swallowed, so a library picked before the failure is
        /// still returned.
        /// </summary>
        private static ILibrary InitAppModel(IApp app)
        {
            ILibrary library = null;

            try
            {
                _appModel.ProcessPicturesAfterImport = _appSettings.ProcessPicturesAfterImport;
                _appModel.AutoCheckForCameraUpdate = _appSettings.AutoCheckForCameraUpdate;
                // The software update check comes from the registry value written by SaveSettings,
                // not from the settings entry.
                _appModel.AutoCheckForSoftwareUpdate = GetSoftwareUpdateCheck();
                _appModel.CurrentAppInstance = app;
                _appModel.Libraries = app.LibraryManager.Libraries;
                _appModel.Devices = app.UsbCameraManager.UsbCameras;
                // DevicesConnected is set once here and then kept current by
                // Devices_CollectionChanged.
                _appModel.Devices.CollectionChanged +=Devices_CollectionChanged;
                _appModel.DevicesConnected = _appModel.Devices.Count > 0;
                // Lets a later change of EnableGPUProcessing reach the provider through
                // AppModel_PropertyChanged.
                _appModel.PropertyChanged += AppModel_PropertyChanged;

                // Only one library at the moment.  When we add more, we'll have to update this code
                // to set up all libraries.
                if (app.LibraryManager.Libraries != null && app.LibraryManager.Libraries.Count() > 0)
                {
                    // Only the first library is used, even if the manager lists several.
                    foreach (ILibrary item in app.LibraryManager.Libraries)
                    {
                        library = item;
                        break;
                    }

                    // The shell window's view model receives the rating, depth-score and icon
                    // flags only when a library exists.
                    var windowModel = (_appModel.AppWindows[0] as IShellView).ViewModel as IWindowModel;
                    windowModel.ShowingRatings = _appModel.ShowingRatings;
                    windowModel.ShowingDepthScore = _appModel.ShowingDepthScore;
                    windowModel.ShowingPSIcons = _appModel.ShowingPSIcons;
                }

                // We do not support multiple connected Alsarel devices at the start of 2.0.  If there
                // are multiple devices and the user directly connect one device after the app has 
                // started, we do want to switch to that device though.
                if (_appModel.DevicesConnected)
                {
                    // The first connected device becomes the startup view.
                    foreach(IUsbCamera item in _appModel.Devices)
                    {                    
                        _appModel.StartupView = item;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }

            // Null means no library was found or setup failed before one was picked.
            return library;
        }

        /// <summary>
        /// Only the exact string "0" turns checking off. A missing value, whether read as null or
        /// as the empty default, and "1" both give true.
        /// </summary>
        private static bool GetSoftwareUpdateCheck()
        {
            bool winSparkleCheck = true;
            string resultKey = (string)Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\Software\\Alsarel, Inc.\\Alsarel\\WinSparkle", "CheckForUpdates", string.Empty);
            if ("0".Equals(resultKey))
            {
                winSparkleCheck = false;
            }
            return winSparkleCheck;
        }

        /// <summary>
        /// Handles a failed library load. With an app payload, the app is set up as in
        /// AppInitialized and the failure is passed on; without one, a general error alert is
        /// shown.
        /// </summary>
        private static async void AppInitFailure(AlsarelUIEventArgs eventArgs)
        {
            var app = eventArgs.Payload as IApp;
            // Read before the branch, so the shell view model is at hand for the failure event and
            // for the final AppInitializing reset.
            var vm = (App._appModel.AppWindows[0] as IShellView).ViewModel;

            if (app != null)
            {
                try
                {
                    CheckAnalyticsOptIn();

                    // The endpoint list comes from the library manager, and a server connection is
                    // requested for the fixed endpoint.
                    App._appModel.ServerEndpointList = new ObservableCollection<string>(app.LibraryManager.ServerEndpointList);
                    _libraryProvider.GetServerConnection(App._appModel.SelectedEndpoint);

                    var lib = InitAppModel(app);
                    if (lib != null)
                    {
                        _eventaggr.GetEvent<LoadingMessageEvent>().Publish(AlsarelStrings.LoadingMessageFetchingThumbnails);

                        string cp = GetColorProfile();

                        var album = lib.GetSpecialAlbum(NGPictureListFilter.All);
                        // Unlike AppInitialized, the full thumbnail prefetch finishes before the
                        // library is assigned to the view.
                        await StagingImage.PrefetchThumbs(album, cp, App._appModel.AppWindows[0]);

                        _eventaggr.GetEvent<LoadingMessageEvent>().Publish(AlsarelStrings.LoadingMessageOpeningViews);
                        (App._appModel.AppWindows[0] as IShellView).ViewModel.CurrentLibrary = lib;
                    }
                    else
                    {
                        (App._appModel.AppWindows[0] as IShellView).ViewModel.LibraryLoadFailed = true;
                    }

                    // The incoming event args are reused: the shell view model becomes the context
                    // and the stored library path the payload for LibraryOpenedFailureEvent.
                    eventArgs.Context = vm;
                    eventArgs.Payload = _appSettings.LastLibraryPath;
                    _eventaggr.GetEvent<LibraryOpenedFailureEvent>().Publish(eventArgs);

                    _eventaggr.GetEvent<AppUpdatedEvent>().Publish(null);

                    app.UsbCameraManager.OnAppInit();
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // No app payload means nothing can be set up, so only the general error is shown.
                var dlg = _container.Resolve<IAlertViewModel>();
                dlg.MyContext = (App._appModel.AppWindows[0] as IShellView).ViewModel;
                dlg.AlertButtons = AlertButton.OK;
                dlg.Caption = AlsarelStrings.GeneralErrorCaption;
                dlg.Message = AlsarelStrings.GeneralErrorMessage;

                dlg.ShowAlert();
            }

            // Runs after both branches, even when the try block threw, so the shell always leaves
            // the initializing state.
            vm.AppInitializing = false;
        }

        /// <summary>
        /// Handles a finished library load and the path where CheckLibraryVersion declined. It sets
        /// up the model, shows the library or marks the load as failed, and starts the USB camera
        /// manager.
        /// </summary>
        private async static void AppInitialized(IApp app)
        {
            try
            {
                CheckAnalyticsOptIn();

                App._appModel.ServerEndpointList = new ObservableCollection<string>(app.LibraryManager.ServerEndpointList);
                _libraryProvider.GetServerConnection(App._appModel.SelectedEndpoint);

                var lib = InitAppModel(app);
                if (lib != null)
                {
                    _eventaggr.GetEvent<LoadingMessageEvent>().Publish(AlsarelStrings.LoadingMessageFetchingThumbnails);

                    string cp = GetColorProfile();

                    var album = lib.GetSpecialAlbum(NGPictureListFilter.All);
                    // The prefetch is started but not awaited at once. After a 500 ms pause the
                    // library is shown and then the prefetch is awaited, so thumbnails load while
                    // the view is up.
                    var prefetch = StagingImage.PrefetchThumbs(album, cp, App._appModel.AppWindows[0]);
                    await Task.Delay(500);

                    (App._appModel.AppWindows[0] as IShellView).ViewModel.CurrentLibrary = lib;
                    await prefetch;
                }
                else
                {
                    (App._appModel.AppWindows[0] as IShellView).ViewModel.LibraryLoadFailed = true;
                }

                // Always publish event as it's used to sync receipt of AppInitalized
                _eventaggr.GetEvent<AppUpdatedEvent>().Publish(null);

                // Setup USB hardware manager
                app.UsbCameraManager.OnAppInit();
            }
            catch (Exception)
            {
            }

            (App._appModel.AppWindows[0] as IShellView).ViewModel.AppInitializing = false;
        } 

            /// <summary>
            /// Picks the ICM profile used for thumbnail prefetch.
            /// </summary>
            private static string GetColorProfile()
            {
                string colorProfile = string.Empty;
                var screen = Utilities.GetCurrentScreen(App._appModel.AppWindows[0]);
                // -1 means no screen was found for the window, so the profile is looked up from
                // the window itself.
                if (screen != -1)
                {
                    // Use the monitor that has most of the window
                    colorProfile = Utilities.GetICMProfile((uint) screen);
                }
                else
                {
                    // These windows aren't open yet (we accessed this during early app init)
                    // so use their recommended location of the primary display
                    colorProfile = Utilities.GetICMProfile(App._appModel.AppWindows[0]);                
                }

                return colorProfile;
            }

            /// <summary>
            /// Only EnableGPUProcessing changes are passed to the provider; other model properties
            /// are ignored here.
            /// </summary>
            private static void AppModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName.Equals("EnableGPUProcessing", StringComparison.InvariantCultureIgnoreCase))
                {
                    _libraryProvider.SetGPUProcessing(_appModel.EnableGPUProcessing);
                }
            }

            /// <summary>
            /// Runs on every change to the camera collection. It recomputes DevicesConnected and
            /// always publishes DeviceDisconnectedEvent.
            /// </summary>
            private static void Devices_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            { 
                App._appModel.DevicesConnected = App._appModel.Devices.Count > 0;

                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                {
                    // We do not support multiple connected Alsarel devices at the start of 2.0.  If there
                    // are multiple devices and the user directly connect one device after the app has 
                    // started, we do want to switch to that device though.
                    if (App._appModel.DevicesConnected)
                    {
                        // On Reset the last device in the collection is chosen. For example, with
                        // three cameras the one at index 2 is published, and only when an active
                        // window exists.
                        var device = App._appModel.Devices.GetItemAtIndex(App._appModel.Devices.Count - 1);
                        if (device != null && App._appModel.ActiveWindow != null)
                        {
                            _eventaggr.GetEvent<SwitchToDeviceEvent>().Publish(new AlsarelUIEventArgs()
                            {
                                Context = (App._appModel.ActiveWindow as IShellView).ViewModel,
                                Payload = device
                            });
                        }
                    }
                }

                _eventaggr.GetEvent<DeviceDisconnectedEvent>().Publish(null);
            }

            /// <summary>
            /// The payload must be the endpoint name as a string. Null args or a null payload
            /// change nothing.
            /// </summary>
            private static void OnChangeEndpointEvent(AlsarelUIEventArgs eventArgs)
            {
                if (eventArgs != null && eventArgs.Payload != null)
                {
                    _libraryProvider.GetServerConnection((string)eventArgs.Payload);
                }
            }

            /// <summary>
            /// The model takes the server library even when it is null. A library that is not
            /// logged in clears _loginOp so the next login operation is tracked afresh.
            /// </summary>
            private static void ServerConnected(IServerLibrary svrLib)
            {
                _appModel.ServerLibrary = svrLib;
                if (svrLib != null && !svrLib.LoggedIn)
                {
                    // If we don't explicitly reset the login operation, then we won't
                    // be notified when the application has logged in.
                    _loginOp = null;

                    // A stored token leads to an automatic login; without one, the user stays
                    // logged out.
                    if (!string.IsNullOrWhiteSpace(_appModel.AuthenticationToken))
                    {
                        _libraryProvider.LoginWithAuthenticationToken(svrLib, _appModel.AuthenticationToken);
                    }
                }
            }

            /// <summary>
            /// The model gets a NullServerLibrary, so later code that reads ServerLibrary still
            /// finds an object.
            /// </summary>
            private static void ServerConnectionFailure(Exception ex)
            {
                // We still need a valid svr lib in case of the case of executing a picture,
                // which accesses the svr lib in a couple places.
                _appModel.ServerLibrary = new NullServerLibrary();
            }

            #region MEFCallbacks
            /// <summary>
            /// A login still in progress is watched through _opStateChangedHandler. One that is
            /// already Done is applied at once: token, avatar URL and login flag go to the model,
            /// web albums are followed, and the avatar is downloaded.
            /// </summary>
            private static async void OnLoggingIn(IOperationStatus op)
            {
                _loginOp = op;
                if (_loginOp != null)
                {
                    if (_loginOp.State != NGOperationState.Done)
                    {
                        _loginOp.PropertyChanged += _opStateChangedHandler;
                    }
                    else
                    {
                        if (_appModel.ServerLibrary.LoggedIn)
                        {
                            _appModel.AuthenticationToken = _appModel.ServerLibrary.AuthenticationToken;
                            _appModel.AvatarURL = _appModel.ServerLibrary.AvatarUrl;
                            _appModel.LoggedIn = _appModel.ServerLibrary.LoggedIn;
                            FollowWebAlbums();
                            // The avatar is downloaded on a worker task. The await resumes on the
                            // UI thread this handler was called on, so the model is set from the
                            // UI thread.
                            _appModel.AvatarData = await Task.Factory.StartNew(() => { return GetAvatarData(_appModel.ServerLibrary.AvatarUrl); });
                        }
                    }
                }
            }

            private static void OnLoggingInFailure(Exception ex)
            {
            }

            /// <summary>
            /// The library panel lists the signed-in service's web albums, and follows its list
            /// (a web album made by sharing shows when the share finishes); a list of a server
            /// library that was replaced is no longer followed.
            /// </summary>
            private static void FollowWebAlbums()
            {
                // Removing before adding leaves at most one subscription per list, even when login
                // runs more than once for the same server library.
                IObservableNativeCollection<ISimpleWebAlbum> webAlbums = _appModel.ServerLibrary.WebAlbums;
                webAlbums.CollectionChanged -= OnWebAlbumsChanged;
                webAlbums.CollectionChanged += OnWebAlbumsChanged;
                // Called with null args to fill the model's list straight away.
                OnWebAlbumsChanged(webAlbums, null);
            }

            /// <summary>
            /// Events from a list other than the current server library's are ignored. The model
            /// gets a new collection holding only the items that are IWebAlbum.
            /// </summary>
            private static void OnWebAlbumsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                if (sender == _appModel.ServerLibrary.WebAlbums)
                {
                    _appModel.WebAlbums = new ObservableCollection<IWebAlbum>(_appModel.ServerLibrary.WebAlbums.OfType<IWebAlbum>());
                }
            }
            #endregion

            /// <summary>
            /// Detaches itself once the login operation is Done, then does the same model updates
            /// as the already-done branch of OnLoggingIn.
            /// </summary>
            private static async void op_PropertyChanged(object sender, PropertyChangedEventArgs e)
            { 
                // Reacts only to State reaching Done. Other property changes and intermediate
                // states are ignored.
                if (e.PropertyName.Equals("State", StringComparison.InvariantCultureIgnoreCase)
                            && (sender as IOperationStatus).State == NGOperationState.Done)
                {
                    (sender as IOperationStatus).PropertyChanged -= _opStateChangedHandler;
                    // Clearing the field marks that no login operation is pending any more.
                    _loginOp = null;

                    if (App._appModel.ServerLibrary.LoggedIn)
                    {
                        App._appModel.AuthenticationToken = App._appModel.ServerLibrary.AuthenticationToken;
                        App._appModel.AvatarURL = App._appModel.ServerLibrary.AvatarUrl;
                        App._appModel.LoggedIn = App._appModel.ServerLibrary.LoggedIn;
                        FollowWebAlbums();
                        App._appModel.AvatarData = await Task.Factory.StartNew(() => { return GetAvatarData(_appModel.ServerLibrary.AvatarUrl); });
                    }
                }    
            }

            /// <summary>
            /// Downloads the avatar bytes. It returns null for a blank URL or a failed download and
            /// logs the failure message.
            /// </summary>
            private static byte[] GetAvatarData(string url)
            {
                if (!string.IsNullOrWhiteSpace(url))
                {
                    try
                    {
                        using (var wc = new WebClient())
                        {
                            var avatarImage = wc.DownloadData(url);
                            return avatarImage;
                        }
                    }
                    catch (Exception ex)
                    {
                        NGLog.Error(ex.Message);
                    }
                }

                return null;
            }
    }
}
