/*
 * Exposes the LFWrapper imaging engine to the UI through ILibraryService: starting and stopping
 * the engine, opening or creating picture libraries, and running picture, export, server and
 * camera operations. GetAppInstance or InitializeApp has to run first, because they create the one
 * engine instance kept in a static field that every LibraryService object shares and that several
 * members read directly. Many operations pass their arguments straight to static NGLoader,
 * exporter or picture calls and return null, so their effects show up in the engine objects rather
 * than in the return value. Library opens, filter runs and picture removals also log events
 * through the NGAnalyticsSession singleton. The Resources and Settings classes give the assembly a
 * lazily built resource lookup and one shared settings instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Models;
using LFWrapper;
using System.Configuration;

namespace Alsarel.UI.Images.Provider
{
    public class LibraryService : ILibraryService
    {
        /// <summary>
        /// Static, so every LibraryService shares one engine instance; Shutdown sets it back to
        /// null, and the next GetAppInstance call creates a new one.
        /// </summary>
        private static IApp _app = null;

        public IApp AppInstance
        {
           get { return _app; }
           private set { _app = value; }
        }

        /// <summary>
        /// Static, like _app, so the id set by one instance is seen by all.
        /// </summary>
        private static string _analyticsId;
        public string AnalyticsId
        {
            // A null, empty or whitespace id is replaced with a newly generated client id on read,
            // so callers always get a usable id.
            get
            {
                if( String.IsNullOrWhiteSpace(_analyticsId) )
                {
                    _analyticsId = NGAnalyticsSession.GenerateClientId();
                }
                return _analyticsId;
            }
            private set { _analyticsId = value; }
        }

        /// <summary>
        /// Creates the engine only on the first call (or the first call after Shutdown); later
        /// calls return the existing instance and only update AnalyticsId.
        /// </summary>
        public IApp GetAppInstance(string analyticsId )
        {
            // Passing an empty id here still works: the AnalyticsId getter below swaps in a
            // generated id before it reaches NGLoader.Init.
            AnalyticsId = analyticsId;
            if (_app == null)
            {
                AlsarelVersion version = new AlsarelVersion();
                version.m_version = Assembly.GetExecutingAssembly().GetName().Version;
                // BuildId is an optional app setting. When it is absent, m_buildId keeps the value
                // AlsarelVersion gives it.
                string buildId = System.Configuration.ConfigurationManager.AppSettings["BuildId"];
                if (buildId != null)
                {
                    version.m_buildId = buildId;
                }

                // The casts assume the assembly declares its company and product attributes; the
                // two values become folder names in the temp path.
                string company = ((AssemblyCompanyAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCompanyAttribute), false)).Company;
                string product = ((AssemblyProductAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute), false)).Product;
                // For example, company "C" and product "P" give LocalApplicationData\C\P\Temp as
                // the engine's scratch folder.
                string tempPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), company, product, "Temp");
                // The folder holding this assembly is passed as the resource path, so the engine's
                // resources are expected to sit beside it.
                string resourcePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                NGBuildType buildType = NGBuildType.NGBUILDTYPE_DEV;

                AppInstance = NGLoader.Init(version, buildType, resourcePath, tempPath, AnalyticsId, SurfaceSwapper.GetAdapterDescription());
            }
            return _app;
        }

        /// <summary>
        /// Makes sure the engine exists, then opens the library at libraryPath and returns the
        /// engine, not the library.
        /// </summary>
        public IApp InitializeApp(string libraryPath, string analyticsId)
        {
            AnalyticsId = analyticsId;
            if (_app == null)
            {
                _app = GetAppInstance(analyticsId);
            }

            IApp app = _app;
            // The library may come back null; the open event below is logged in that case too,
            // with the null library.
            ILibrary library = app.LibraryManager.LoadExistingLibrary(libraryPath);
            
            if (library != null)
            {
                library.PerformConsistencyCheck();
            }

            NGAnalyticsSession.GetInstance().AddLibraryOpenEvent( true, app.LibraryManager, library );

            return app;
        }

        /// <summary>
        /// Returns null until the engine has been created, so callers must check for null.
        /// </summary>
        public IServerLibrary GetServerConnection(string endpt)
        {
            if (_app == null)
            {
                return null;
            }

            IServerLibrary lib = _app.LibraryManager.GetServerLibrary(endpt);
            
            return lib;
        }

        /// <summary>
        /// The field is cleared before the engine shuts down, so GetAppInstance will not hand out
        /// the instance being shut down.
        /// </summary>
        public void Shutdown()
        {
            _app = null;
            NGLoader.Shutdown();
        }

        public void BackupLibrary(string libPath, bool doCleanup)
        {
            NGLoader.BackupDatabase(libPath, doCleanup);
        }

        #region AddPictures

        #region Filesystem Implementation

        public void ImportLFPs(ILibrary lib, string picPath, IAlbum album)
        {
            NGLoader.LoadPicturesFromDirectory(picPath, lib, album);
        }

        /// <summary>
        /// A null album selects the NGLoader overload without an album argument instead of
        /// forwarding the null.
        /// </summary>
        public void ImportLFPs(ILibrary lib, string[] pics, IAlbum album)
        {
            if (album != null)
            {
                NGLoader.LoadPicturesFromFilesystem(pics, lib, album);
            }
            else
            {
                NGLoader.LoadPicturesFromFilesystem(pics, lib);
            }
        }
        #endregion

        /// <summary>
        /// Reads _app directly, so the engine must have been created first; the returned status
        /// carries the result.
        /// </summary>
        public IOperationStatus MigrateLibrary(ILibrary currentLibrary, string oldLibraryPath, bool deleteOldData)
        {
            IOperationStatus status = _app.LibraryManager.MigrateGlycerineDataToLibrary(currentLibrary, oldLibraryPath);
            return status;
        }

        public object RemoveAlbumPicture(IAlbum picsAlbum, IPicture picToRemove)
        {
            picsAlbum.RemovePicture(picToRemove);
            
            return null;
        }

        /// <summary>
        /// Removes each album in turn; the result of each removal is not acted on.
        /// </summary>
        public object RemoveAlbums(ILibrary library, ObservableCollection<IAlbum> albums)
        {
            foreach (var item in albums)
            {
                var removed = library.RemoveAlbum(item);
            }

            return null;
        }

        public object ProcessForParallax(IList<IPicture> pics)
        {
            NGLoader.ProcessPicturesForParallax(pics);
            return null;
        }

        public object RemoveParallax(IList<IPicture> pics)
        {
            NGLoader.RemoveParallaxFromPictures(pics);
            return null;
        }

        public object ReprocessPictures(IList<IPicture> pics)
        {
            NGLoader.ReprocessPictures( pics);
            return null;
        }

        /// <summary>
        /// The analytics event records the filter name and how many pictures it was applied to.
        /// </summary>
        public object ApplyFilter(string filterName, IList<IPicture> pics)
        {
            NGLoader.ApplyFilterToPictures(filterName, pics);
            NGAnalyticsSession.GetInstance().AddFilterAppliedEvent(true, filterName, pics.Count);
            return null;
        }

        /// <summary>
        /// Maps a filter name onto a special album, for example "All" gives the All list; text that
        /// Enum.TryParse cannot parse returns null, not the All list.
        /// </summary>
        public IPictureList GetPictures(ILibrary library, string filterParam)
        {
            IPictureList list = null;
            NGPictureListFilter filter = NGPictureListFilter.All;
            if (Enum.TryParse(filterParam, out filter))
            {
                list = library.GetSpecialAlbum(filter);
            }

            return list;
        }

        /// <summary>
        /// Returns null when the engine has not been created yet.
        /// </summary>
        public ILibrary CreateLibrary(string newLibPath)
        {
            ILibrary lib = null;
            if (_app != null)
            {
                // The extension is appended only when the path does not already contain it, so
                // "D:\Photos\Trip" gets the extension added and a path that already has it is
                // passed on unchanged.
                if (!newLibPath.Contains(".lytrolibrary"))
                {
                    newLibPath += ".lytrolibrary";
                }

                lib = _app.LibraryManager.CreateNewLibrary(newLibPath);
                NGAnalyticsSession.GetInstance().AddLibraryOpenEvent( true, _app.LibraryManager, lib );
            }

            return lib;
        }

        /// <summary>
        /// Same opening steps as InitializeApp, but it does not create the engine and returns null
        /// when there is none.
        /// </summary>
        public ILibrary OpenLibrary(string libPath)
        {
            ILibrary lib = null;

            if (_app != null)
            {
                lib = _app.LibraryManager.LoadExistingLibrary(libPath);
                // The consistency check runs only when a library was loaded.
                if (lib != null)
                {
                    lib.PerformConsistencyCheck();
                }
                NGAnalyticsSession.GetInstance().AddLibraryOpenEvent( true, _app.LibraryManager, lib );
            }
            return lib;
        }

        #endregion

        #region Export Implementation
        /// <summary>
        /// Hands off to NGMovieExporter; the same call pattern applies to the other exports in this
        /// region.
        /// </summary>
        public object ExportMovies(IList<IPicture> pictures, string outputPath, string filePrefix, NGExportMovieParameters movieParams, Alsarel.UI.Common.ExportWarningOption exportWarningOption, IList<string> exportNames)
        {
            NGMovieExporter.ExportMovies( pictures, outputPath, filePrefix, movieParams, exportNames );
            return null;
        }

        public object ExportPictures(IList<IPicture> selections, string outputPath, string filePrefix, NGExportType expType, Alsarel.UI.Common.ExportWarningOption exportWarningOption, IList<string> exportNames)
        {
            NGLoader.ExportPictures( selections, filePrefix, outputPath, expType, exportNames );
            return null;
        }

        public object ExportDiagnostic(ILibrary lib, string outputPath)
        {
            NGLoader.ExportLibraryDiagnostics( lib, outputPath );
            return null;
        }

        public object ExportLenticular(IList<IPicture> picsToExport, NGExportLenticularAssetsParameters exportLenticularParameters)
        {
            NGLenticularAssetsExporter.ExportLenticular( picsToExport, exportLenticularParameters );
            return null;
        }
        #endregion

        #region DeletePictures
        public object ImportDepthMap(IPicture picture, string depthPath)
        {
            NGLoader.ImportDepthMap(picture, depthPath);

            return null;
        }

        /// <summary>
        /// Each picture's custom depth map is removed with its own call.
        /// </summary>
        public object RemoveCustomDepthMap(IList<IPicture> pics)
        {
            foreach (var pic in pics)
            {
                NGLoader.RemoveCustomDepthMap(pic);
            }

            return null;
        }

        /// <summary>
        /// Removes only pictures that have no entries in their operation status list; pictures with
        /// pending operations are skipped without error.
        /// </summary>
        public object DeletePictures(IList<IPicture> pics)
        {
            int deletedCount = 0;
            bool didRemove = true;
            foreach (var pic in pics)
            {
                if (pic.Operations.OperationStatuses.Count == 0)
                {
                    deletedCount++;
                    // One failed removal turns didRemove false for the whole batch, and the loop
                    // keeps going with the other pictures.
                    if (!pic.RemoveFromLibrary())
                    {
                        didRemove = false;
                    }
                }
            }
            // No event is logged when every picture was skipped.
            if( deletedCount > 0 )
            {
                NGAnalyticsSession.GetInstance().AddEvent( NGAnalyticsSession.EventType.NGLFANALYTICS_EVENT_PICTURE_REMOVED, didRemove, pics.Count );
            }
            return null;
        }

        public object DeleteDevicePictures(IUsbCamera camera, IList<IPicture> pics)
        {
            try
            {
                camera.DeletePictures(pics);
            }
            catch (Exception)
            {
                throw;
            }
            return null;
        }
        #endregion

        #region Server Support
        /// <summary>
        /// The upload also receives the shared engine's LibraryManager, so the engine must have
        /// been created first.
        /// </summary>
        public IOperationStatus UploadPictures(IServerLibrary serverLibrary, NGPostParams postParams)
        {

            IOperationStatus status = serverLibrary.UploadPictures(
                postParams.PicsToPost,
                postParams.Title,
                postParams.Description,
                postParams.FBPostType,
                postParams.FiveHundredPxPostType,
                postParams.MakePublic,
                _app.LibraryManager);

            return status;
        }

        /// <summary>
        /// Each login method forwards to the server library and returns its status unchanged.
        /// </summary>
        public IOperationStatus LoginWithAuthenticationToken(IServerLibrary serverLibrary, string authToken)
        {
            IOperationStatus status = serverLibrary.LoginWithAuthenticationToken(authToken);

            return status;
        }

        public IOperationStatus LoginWithUserCredentials(IServerLibrary serverLibrary, string user, string pass)
        {
            IOperationStatus status = serverLibrary.LoginWithUserCredentials(user, pass);

            return status;
        }

        public IOperationStatus LoginWithFacebookToken(IServerLibrary serverLibrary, string authToken)
        {
            IOperationStatus status = serverLibrary.LoginWithFacebookToken(authToken);

            return status;
        }

        public IOperationStatus AttachFacebookAccountWithLogin(IServerLibrary serverLibrary, string facebookToken)
        {
            IOperationStatus status = serverLibrary.AttachFacebookAccountWithLogin(facebookToken);
            return status;
        }
        #endregion

        #region Camera Support
        public object UpdateCameraFirmware(IUsbCamera device)
        {
            device.DownloadAndInstallFirmwareUpdate();
            return null;
        }
        #endregion


        public void AddPictures(IAlbum album, IList<IPicture> picsToAdd)
        {
            album.AddPictures(picsToAdd);
        }

        /// <summary>
        /// Uploads into an existing web album identified by album.Id, using the library manager
        /// passed in rather than the shared engine's.
        /// </summary>
        public IOperationStatus AddPictures(ISimpleWebAlbum album, NGPostParams postParams, IServerLibrary svrLib, ILibraryManager libMgr)
        {
            return svrLib.UploadPictures(postParams.PicsToPost, album.Id, postParams.FBPostType, postParams.MakePublic, libMgr);
        }

        #region Miscellaneous Triggers

        public void GetAnimationThumb(IPicture picture, float timeOffset, string thumbPath)
        {
            NGLoader.GenerateAnimationThumbnail(picture, timeOffset, thumbPath);
        }

        public object SetGPUProcessing(bool bEnableGPU)
        {
            NGLoader.SetGpuEnabledPictureOperations( bEnableGPU );
            return null;
        }

        /// <summary>
        /// targetIndex is passed through as given; the album decides where the moved pictures land.
        /// </summary>
        public object MovePictures(IAlbum album, IList<IPicture> picList, int targetIndex)
        {
            album.MovePictures(picList, targetIndex);

            return null;
        }

        public object ApplyAdjustments(IList<IPicture> pics)
        {
            NGLoader.ApplyAdjustmentToPictures( pics );
            return null;
        }

        public object RotatePictures(IList<IPicture> pics, bool isClockwise)
        {
            NGLoader.RotatePictures90( pics, isClockwise );

            return null;
        }

        public object RevertPictures(IList<IPicture> picsToRevert)
        {
            NGLoader.RevertAdjustmentsOnPictures( picsToRevert );

            return null;
        }

        /// <summary>
        /// Sends each picture to the external editor; pictures that need preprocessing are first
        /// replaced by a preprocessed copy created in album, whose name gets the edit postfix.
        /// </summary>
        public object EditInPhotoshop(IList<IPicture> picsToEdit, IAlbum album )
        {
            IPicture picToEdit = null;
            foreach (var pic in picsToEdit)
            {
                picToEdit = pic;

                if (NGSendToPhotoshop.NeedsPreprocessForPhotoshop(pic))
                {
                    picToEdit = NGSendToPhotoshop.PreprocessForPhotoshop(pic, album);
                    // The copy is named after the source picture plus the edit postfix from shared
                    // resources.
                    picToEdit.Name = Alsarel.UI.Common.Behaviors.Utilities.PostfixName(pic.Name, Alsarel.Resources.Common.Properties.Resources.EditPostfix);
                }

                NGSendToPhotoshop.SendToPhotoshop(picToEdit);
            }

            // Only a single-picture call returns the picture that was sent (the copy when one was
            // made); empty or multi-picture lists return null.
            if (picsToEdit.Count == 1)
            {
                return picToEdit;
            }

            return null;
        }

        /// <summary>
        /// True only when the editor hand-off is available and at least one picture has a warp
        /// stack.
        /// </summary>
        public bool CanSendToPhotoshop(IList<IPicture> picsToEdit)
        {
            return NGSendToPhotoshop.CanSendToPhotoshop() && HasWarpStacks(picsToEdit);
        }

        /// <summary>
        /// A null or empty list counts as having no warp stacks.
        /// </summary>
        private bool HasWarpStacks(IList<IPicture> pics)
        {
            if (pics == null || pics.Count == 0)
            {
                return false;
            }

            // For example, three pictures of which one has a warp stack give a count of 1, so the
            // result is true.
            int warpStackCount = pics.Where(pic => pic.HasWarpStack).Count();
            return warpStackCount > 0;
        }


        public object UpgradePictures(IList<IPicture> pics)
        {
            NGLoader.UpgradeViewParameterVersion( pics );
            return null;
        }

        #endregion
    }
}
namespace Alsarel.UI.Images.Provider.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // This class was auto-generated by the StronglyTypedResourceBuilder
    // class via a tool like ResGen or Visual Studio.
    // To add or remove a member, edit your .ResX file then rerun ResGen
    // with the /str option, or rebuild your VS project.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        /// <summary>
        /// Built on first access to ResourceManager and reused for every lookup after that.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Stays null unless set; a null culture makes lookups use the current thread's UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Two threads reading this at the same time can each build a manager; whichever
                // assignment comes last is the one kept.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource's full name in this assembly,
                    // or lookups find nothing.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Alsarel.UI.Images.Provider.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}

namespace Alsarel.UI.Images.Provider.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Created once, when the type is initialized, as a synchronized wrapper, so every caller
        /// of Default shares this instance.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
