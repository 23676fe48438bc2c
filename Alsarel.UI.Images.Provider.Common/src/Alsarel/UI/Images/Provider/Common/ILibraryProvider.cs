using System.Collections.Generic;

using LFWrapper;

using Alsarel.UI.Common;
using Alsarel.UI.Models;

namespace Alsarel.UI.Images.Provider.Common
{
    public interface ILibraryProvider
    {
        /// <summary>
        /// Logs into the app, creating the app if it doesn't exist.
        /// </summary>
        /// <param name="libraryPath">The path of the unmanaged library.</param>
        /// <param name="analyticsId">The user name</param>
        void InitializeApp(string libraryPath, string analyticsId);

        /// <summary>
        /// Shut down library, remove all references to app.
        /// </summary>
        void Shutdown();

        /// <summary>
        /// Adds a single picture to an album in the library
        /// </summary>
        /// <param name="lib">the target library</param>
        /// <param name="picPath">picture path</param>
        /// <param name="album">optional album to add picture to</param>
        void ImportLFPs(ILibrary lib, string picPath, IAlbum album);

        /// <summary>
        /// Imports a list of pictures to a library&album 
        /// <remarks>Note that this operation happens in the provider since the library is a managed entity,
        /// while the ILibraryManager is the unmanaged wrapper.  We want to keep all managed code in this assembly
        /// </remarks>
        /// </summary>
        /// <param name="CurrentLibrary">target library</param>
        /// <param name="pics">image paths</param>
        /// <param name="newAlbum">an existing album the pictures should be added to</param>
        void ImportLFPs(ILibrary CurrentLibrary, string[] pics, IAlbum newAlbum);

        /// <summary>
        /// Remove a picture from an album
        /// </summary>
        /// <param name="picsAlbum">The specified picture album</param>
        /// <param name="picToRemove">The picture to remove</param>
        void RemoveAlbumPicture(IAlbum picsAlbum, IPicture picToRemove);

        /// <summary>
        /// remove the specified albums
        /// </summary>
        /// <param name="library">library the albums are in</param>
        /// <param name="albums">albums to remove</param>
        void RemoveAlbums(ILibrary library, System.Collections.ObjectModel.ObservableCollection<IAlbum> albums);

        /// <summary>
        /// process given pics for parallax
        /// </summary>
        /// <param name="pics"></param>
        void ProcessForParallax(IList<IPicture> pics);

        /// <summary>
        /// Remove the parallax/refoucs for given pics
        /// </summary>
        /// <param name="pics"></param>
        void RemoveParallax(IList<IPicture> pics);

        /// <summary>
        /// apply cinemagram filter below given pics
        /// </summary>
        /// <param name="filterName"></param>
        /// <param name="pics"></param>
        void ApplyFilter(string filterName, IList<IPicture> pics);

        /// <summary>
        /// Getpictures from library
        /// </summary>
        /// <param name="context">dispatcher</param>
        /// <param name="library">library to get the pictures from</param>
        /// <param name="filterParam">filter parameteres</param>
        void GetPictures(object context, ILibrary library, string filterParam);

        /// <summary>
        /// Create new library
        /// </summary>
        /// <param name="context"></param>
        /// <param name="newLibPath">path of the new library</param>
        void CreateLibrary(object context, string newLibPath);

        /// <summary>
        /// Open an existing library
        /// </summary>
        /// <param name="context"></param>
        /// <param name="libPath">path of the existing library</param>
        void OpenLibrary(object context, string libPath);

        /// <summary>
        /// Export movies
        /// </summary>
        /// <param name="pictures">target pictures</param>
        /// <param name="outputPath">export path</param>
        /// <param name="filePrefix">export filename prefix</param>
        /// <param name="movieParams">movie export params</param>
        /// <param name="exportWarningOption">warning option</param>
        /// <param name="exportNames">names of the pictures to be exported</param>
        void ExportMovies(
            IList<IPicture> pictures,
            string outputPath,
            string filePrefix,
            NGExportMovieParameters movieParams,
            ExportWarningOption exportWarningOption,
            IList<string> exportNames);

        /// <summary>
        /// Export given pictures
        /// </summary>
        /// <param name="selections">target pictures</param>
        /// <param name="outputPath">export folder</param>
        /// <param name="filePrefix">export file prefix</param>
        /// <param name="expType">format to export pictures in</param>
        /// <param name="exportWarningOption">warning option</param>
        /// <param name="exportNames">names of the pictures to be exported</param>
        void ExportPictures(
            IList<IPicture> selections,
            string outputPath,
            string filePrefix,
            NGExportType expType,
            ExportWarningOption exportWarningOption,
            IList<string> exportNames);

        /// <summary>
        /// appy depthmap to the picture
        /// </summary>
        /// <param name="picture">target picture</param>
        /// <param name="depthPath">deptmap path or folder</param>
        void ImportDepthMap(IPicture picture, string depthPath);

        /// <summary>
        /// remove custom depthmap for pictures
        /// </summary>
        /// <param name="pics">target pictures</param>
        void RemoveCustomDepthMap(IList<IPicture> pics);

        /// <summary>
        /// Migrate to the provided library
        /// </summary>
        /// <param name="context">dispatcher</param>
        /// <param name="currentLibrary">library model to the new library</param>
        /// <param name="oldLibraryPath">path of the library to be migrated</param>
        /// <param name="deleteOldData">true if the migration is marked deleted</param>
        void MigrateLibrary(object context, ILibrary currentLibrary, string oldLibraryPath, bool deleteOldData);

        /// <summary>
        /// Delete the provided pictures from library
        /// </summary>
        /// <param name="context">dispatcher</param>
        /// <param name="pics">pictures to be deleted</param>
        void DeletePictures(object context, IList<IPicture> pics);

        /// <summary>
        /// Delete the provided pictures from the device
        /// </summary>
        /// <param name="camera">camera to delete pictures from</param>
        /// <param name="pics">pictures to be deleted</param>
        void DeleteDevicePictures(IUsbCamera camera, IList<IPicture> pics);

        /// <summary>
        /// gets the list of libraries on the server
        /// </summary>
        /// <param name="endpt">server address</param>
        void GetServerConnection(string endpt);

        /// <summary>
        /// upload pictures to server
        /// </summary>
        /// <param name="context">dispatcher</param>
        /// <param name="serverLibrary">server library to upload pictures to</param>
        /// <param name="postParams">post parameters</param>
        void UploadPictures(object context, IServerLibrary serverLibrary, NGPostParams postParams);

        /// <summary>
        /// sign into server with authenticationtoken
        /// </summary>
        /// <param name="svrLib">server connection</param>
        /// <param name="authToken">authenticationtoken</param>
        void LoginWithAuthenticationToken(IServerLibrary svrLib, string authToken);

        /// <summary>
        /// sign into server with user and password
        /// </summary>
        /// <param name="svrLib">server connection</param>
        /// <param name="user">user id</param>
        /// <param name="pass">password</param>
        void LoginWithUserCredentials(IServerLibrary svrLib, string user, string pass);

        /// <summary>
        /// Sign into server with facebook token
        /// </summary>
        /// <param name="svrLib">server</param>
        /// <param name="authToken">facebook authentication token</param>
        void LoginWithFacebookToken(IServerLibrary svrLib, string authToken);

        /// <summary>
        /// re process the specified pictures
        /// </summary>
        /// <param name="selections">target pictures</param>
        void ReprocessPictures(IList<IPicture> selections);

        /// <summary>
        /// attach facebook account for the user on server
        /// </summary>
        /// <param name="serverLibrary">server</param>
        /// <param name="facebookToken">facebook token</param>
        void AttachFacebookAccountWithLogin(IServerLibrary serverLibrary, string facebookToken);

        /// <summary>
        /// Upgrade the device camera firmware
        /// </summary>
        /// <param name="device">target device</param>
        void UpdateCameraFirmware(IUsbCamera device);

        /// <summary>
        /// back up library
        /// </summary>
        /// <param name="libPath">lib path</param>
        /// <param name="doCleanup">remove old files from backup</param>
        void BackupLibrary(string libPath, bool doCleanup);

        /// <summary>
        /// Add pictures to album
        /// </summary>
        /// <param name="album">album to add pictures to</param>
        /// <param name="picsToAdd">pictures to add</param>
        void AddPictures(IAlbum album, IList<IPicture> picsToAdd);

        /// <summary>
        /// Overload for a server-side album. Unlike the IAlbum overload, it carries the dispatcher
        /// context, the server connection svrLib and an NGPostParams, the same type UploadPictures
        /// takes. It is the only member of this interface that receives an ILibraryManager as a
        /// parameter. Its ILibraryService counterpart returns IOperationStatus, but this one
        /// returns void. Any status has to come back through what the implementation publishes, not
        /// through the call.
        /// </summary>
        void AddPictures(object context, ISimpleWebAlbum album, NGPostParams postParams, IServerLibrary svrLib, ILibraryManager libMgr);

        /// <summary>
        /// Gets the analytics id based on current app instance
        /// </summary>
        /// <returns>current Analytics id</returns>
        string GetAnalyticsId();

        /// <summary>
        /// Get app based on analyticsid
        /// </summary>
        /// <param name="analyticsId">analyticsId</param>
        /// <returns>app instance</returns>
        IApp GetApp(string analyticsId);

        /// <summary>
        /// Get the animation thumb 
        /// </summary>
        /// <param name="picture">target picture</param>
        /// <param name="timeOffset">time offset</param>
        /// <param name="thumbPath">thumb path</param>
        void GetAnimationThumb(IPicture picture, float timeOffset, string thumbPath);

        /// <summary>
        /// set gpu processing on or off
        /// </summary>
        /// <param name="bEnableGPU"></param>
        void SetGPUProcessing(bool bEnableGPU);

        /// <summary>
        /// Move pictures in album
        /// </summary>
        /// <param name="album">target album</param>
        /// <param name="picList">pictures to be moved</param>
        /// <param name="targetIndex">target index in the album</param>
        void MovePictures(IAlbum album, IList<IPicture> picList, int targetIndex);

        /// <summary>
        /// Apply adjustments to pictures
        /// </summary>
        /// <param name="pics">pictures</param>
        void ApplyAdjustments(IList<IPicture> pics);

        /// <summary>
        /// Rotate given pictures
        /// </summary>
        /// <param name="pics">pictures previously fetched</param>
        /// <param name="isClockwise">rotate direction</param>
        void RotatePictures(IList<IPicture> pics, bool isClockwise);

        /// <summary>
        /// revert changes on the pictures
        /// </summary>
        /// <param name="picsToRevert">pictures to be reverted</param>
        void RevertPictures(IList<IPicture> picsToRevert);

        /// <summary>
        /// export ddiagnostic on library
        /// </summary>
        /// <param name="lib">target library</param>
        /// <param name="outputPath">export path</param>
        void ExportDiagnostic(ILibrary lib, string outputPath);

        /// <summary>
        /// Export pictures to the given photoshop location
        /// </summary>
        /// <param name="context">dispatcher</param>
        /// <param name="pictures">pictures to edit in photoshop</param>
        /// <param name="album">the selected album, may not include the pictures list</param>
        /// <param name="bSwitchToPicture">set to true if after picture sends you would want to switch to picture view, false otherwise</param>
        void EditInPhotoshop(object context, IList<IPicture> pictures, IAlbum album, bool bSwitchToPicture);

        /// <summary>
        /// Checks to see if a picture can be sent to photoshop
        /// </summary>
        /// <param name="pictures">list of pictures to send to Photoshop</param>
        /// <returns>True if the pictures can be sent to Photoshop</returns>
        bool CanSendToPhotoshop(IList<IPicture> pictures);

        /// <summary>
        /// Export any type of lenticular to the given location
        /// </summary>
        /// <param name="picsToExport">pictures to export</param>
        /// <param name="exportLenticularParameters">parameters that specify the nature of the exported image</param>
        void ExportLenticular(IList<IPicture> picsToExport, NGExportLenticularAssetsParameters exportLenticularParameters);

        /// <summary>
        /// Upgrade designated pictures to latest format
        /// </summary>
        /// <param name="pics">pictures to upgrade</param>
        void UpgradePictures(IList<IPicture> pics);
    }
}
