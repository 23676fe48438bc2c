using System.Collections.Generic;
using System.Collections.ObjectModel;

using LFWrapper;

using Alsarel.UI.Common;
using Alsarel.UI.Models;

namespace Alsarel.UI.Images.Provider.Common
{
    public interface ILibraryService
    {
        /// <summary>
        /// Gets the App for a given user and the library path
        /// </summary>
        /// <returns>IApp Instance</returns>
        IApp AppInstance { get; }

        /// <summary>
        /// Return the current analytics id
        /// </summary>
        string AnalyticsId { get; }

        /// <summary>
        /// Logs into the app, creating the app if it doesn't exist.
        /// </summary>
        /// <param name="libraryPath">The path of the unmanaged library.</param>
        /// <param name="analyticsId">The user name</param>
        /// <returns>IApp Instance</returns>
        IApp InitializeApp(string libraryPath, string analyticsId);

        /// <summary>
        /// Shut down library, remove all references to app.
        /// </summary>
        void Shutdown();

        /// <summary>
        /// Gets the instance of the app for a given user
        /// </summary>
        /// <returns>IApp Instance</returns>
        IApp GetAppInstance(string analyticsId);

        /// <summary>
        /// Imports a single picture to a library&album 
        /// </summary>
        /// <param name="lib">target library</param>
        /// <param name="picPath">image path</param>
        /// <param name="album">an existing album the pictures should be added to</param>
        /// <remarks>Note that this operation happens in the provider since the library is a managed entity,
        /// while the ILibraryManager is the unmanaged wrapper.  We want to keep all managed code in this assembly
        /// </remarks>
        void ImportLFPs(ILibrary lib, string picPath, IAlbum album);

        /// <summary>
        /// Imports a list of pictures to a library&album 
        /// </summary>
        /// <param name="lib">target library</param>
        /// <param name="pics">image paths</param>
        /// <param name="album">an existing album the pictures should be added to</param>
        /// <remarks>Note that this operation happens in the provider since the library is a managed entity,
        /// while the ILibraryManager is the unmanaged wrapper.  We want to keep all managed code in this assembly
        /// </remarks>
        void ImportLFPs(ILibrary lib, string[] pics, IAlbum album);

        /// <summary>
        /// Remove a picture from an album
        /// </summary>
        /// <param name="picsAlbum">The specified picture album</param>
        /// <param name="picToRemove">The picture to remove</param>
        /// <returns>Task completion</returns>
        object RemoveAlbumPicture(IAlbum picsAlbum, IPicture picToRemove);

        /// <summary>
        /// remove the specified albums
        /// </summary>
        /// <param name="library">library the albums are in</param>
        /// <param name="albums">albums to remove</param>
        object RemoveAlbums(ILibrary library, ObservableCollection<IAlbum> albums);

        /// <summary>
        /// process given pics for parallax
        /// </summary>
        /// <param name="pics"></param>
        object ProcessForParallax(IList<IPicture> pics);

        /// <summary>
        /// Remove the parallax/refoucs for given pics
        /// </summary>
        /// <param name="pics"></param>
        object RemoveParallax(IList<IPicture> pics);

        /// <summary>
        /// apply cinemagram filter below given pics
        /// </summary>
        /// <param name="filterName"></param>
        /// <param name="pics"></param>
        object ApplyFilter(string filterName, IList<IPicture> pics);

        /// <summary>
        /// Getpictures from library
        /// </summary>
        /// <param name="library">library to get the pictures from</param>
        /// <param name="filterParam">filter parameteres</param>
        /// <returns>IPictureList contianing list of picture objects</returns>
        IPictureList GetPictures(ILibrary library, string filterParam);

        /// <summary>
        /// Create new library
        /// </summary>
        /// <param name="newLibPath">path of the new library</param>
        /// <returns>the library object created</returns>
        ILibrary CreateLibrary(string newLibPath);

        /// <summary>
        /// Open an existing library
        /// </summary>
        /// <param name="libPath">path of the existing library</param>
        /// <returns>the library object opened</returns>
        ILibrary OpenLibrary(string libPath);

        /// <summary>
        /// Export movies
        /// </summary>
        /// <param name="pictures">target pictures</param>
        /// <param name="outputPath">export path</param>
        /// <param name="filePrefix">export filename prefix</param>
        /// <param name="movieParams">movie export params</param>
        /// <param name="exportWarningOption">warning option</param>
        /// <param name="exportNames">names of the pictures to be exported</param>
        object ExportMovies(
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
        object ExportPictures(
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
        object ImportDepthMap(IPicture picture, string depthPath);

        /// <summary>
        /// remove custom depthmap for pictures
        /// </summary>
        /// <param name="pics">target pictures</param>
        object RemoveCustomDepthMap(IList<IPicture> pics);

        /// <summary>
        /// Migrate to the provided library
        /// </summary>
        /// <param name="currentLibrary">library model to the new library</param>
        /// <param name="oldLibraryPath">path of the library to be migrated</param>
        /// <param name="deleteOldData">true if the migration is marked deleted</param>
        /// <returns>stats of the migration once completed</returns>
        IOperationStatus MigrateLibrary(ILibrary currentLibrary, string oldLibraryPath, bool deleteOldData);

        /// <summary>
        /// Delete the provided pictures from library
        /// </summary>
        /// <param name="pics">pictures to be deleted</param>
        object DeletePictures(IList<IPicture> pics);

        /// <summary>
        /// Delete the provided pictures from the device
        /// </summary>
        /// <param name="camera">camera to delete pictures from</param>
        /// <param name="pics">pictures to be deleted</param>
        object DeleteDevicePictures(IUsbCamera camera, IList<IPicture> pics);

        /// <summary>
        /// gets the list of libraries on the server
        /// </summary>
        /// <param name="endpt">server address</param>
        /// <returns>IServerLibrary model </returns>
        IServerLibrary GetServerConnection(string endpt);

        /// <summary>
        /// upload pictures to server
        /// </summary>
        /// <param name="serverLibrary">server library to upload pictures to</param>
        /// <param name="postParams">post parameters</param>
        /// <returns>operation status</returns>
        IOperationStatus UploadPictures(IServerLibrary serverLibrary, NGPostParams postParams);

        /// <summary>
        /// sign into server with authenticationtoken
        /// </summary>
        /// <param name="svrLib">server connection</param>
        /// <param name="authToken">authenticationtoken</param>
        IOperationStatus LoginWithAuthenticationToken(IServerLibrary svrLib, string authToken);

        /// <summary>
        /// sign into server with user and password
        /// </summary>
        /// <param name="svrLib">server connection</param>
        /// <param name="user">user id</param>
        /// <param name="pass">password</param>
        IOperationStatus LoginWithUserCredentials(IServerLibrary svrLib, string user, string pass);

        /// <summary>
        /// Sign into server with facebook token
        /// </summary>
        /// <param name="svrLib">server</param>
        /// <param name="authToken">facebook authentication token</param>
        IOperationStatus LoginWithFacebookToken(IServerLibrary svrLib, string authToken);

        /// <summary>
        /// re process the specified pictures
        /// </summary>
        /// <param name="selections">target pictures</param>
        object ReprocessPictures(IList<IPicture> selections);

        /// <summary>
        /// attach facebook account for the user on server
        /// </summary>
        /// <param name="serverLibrary">server</param>
        /// <param name="facebookToken">facebook token</param>
        IOperationStatus AttachFacebookAccountWithLogin(IServerLibrary serverLibrary, string facebookToken);

        /// <summary>
        /// Upgrade the device camera firmware
        /// </summary>
        /// <param name="device">target device</param>
        object UpdateCameraFirmware(IUsbCamera device);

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
        /// Server-side overload that returns IOperationStatus, unlike the void IAlbum overload
        /// above it, which gives the caller nothing to inspect. It takes both the server connection
        /// svrLib and an ILibraryManager, the only member of this interface taking one. Its
        /// postParams is the same NGPostParams type UploadPictures takes.
        /// </summary>
        IOperationStatus AddPictures(ISimpleWebAlbum album, NGPostParams postParams, IServerLibrary svrLib, ILibraryManager libMgr);

        /// <summary>
        /// Get the animation thumb
        /// </summary>
        /// <param name="picture">picture to get the animation thumb for</param>
        /// <param name="timeOffset">time offset where the picture will be</param>
        /// <param name="thumbPath">the path to the thumb</param>
        void GetAnimationThumb(IPicture picture, float timeOffset, string thumbPath);

        /// <summary>
        /// set gpu processing on or off
        /// </summary>
        /// <param name="bEnableGPU"></param>
        object SetGPUProcessing(bool bEnableGPU);

        /// <summary>
        /// Move pictures in album
        /// </summary>
        /// <param name="album">target album</param>
        /// <param name="picList">pictures to be moved</param>
        /// <param name="targetIndex">target index in the album</param>
        object MovePictures(IAlbum album, IList<IPicture> picList, int targetIndex);

        /// <summary>
        /// Apply adjustments to pictures
        /// </summary>
        /// <param name="pics">pictures</param>
        object ApplyAdjustments(IList<IPicture> pics);

        /// <summary>
        /// Rotate given pictures
        /// </summary>
        /// <param name="pics">pictures previously fetched</param>
        /// <param name="isClockwise">rotate direction</param>
        object RotatePictures(IList<IPicture> pics, bool isClockwise);

        /// <summary>
        /// revert changes on the pictures
        /// </summary>
        /// <param name="picsToRevert">pictures to be reverted</param>
        object RevertPictures(IList<IPicture> picsToRevert);

        /// <summary>
        /// export ddiagnostic on library
        /// </summary>
        /// <param name="lib">target library</param>
        /// <param name="outputPath">export path</param>
        object ExportDiagnostic(ILibrary lib, string outputPath);

        /// <summary>
        /// Export pictures to the given photoshop location
        /// </summary>
        /// <param name="picsToEdit">pictures to edit in photoshop</param>
        /// <param name="album">the selected album, may not include the pictures list</param>
        object EditInPhotoshop(IList<IPicture> picsToEdit, IAlbum album);

        /// <summary>
        /// Checks to see if a picture can be sent to photoshop
        /// </summary>
        /// <param name="picsToEdit">list of pictures to edit</param>
        /// <returns>True if the pictures can be sent to Photoshop</returns>
        bool CanSendToPhotoshop(IList<IPicture> picsToEdit);

        /// <summary>
        /// Export any type of lenticular to the given location
        /// </summary>
        /// <param name="picsToExport">pictures to export</param>
        /// <param name="exportLenticularParameters">parameters that specify the nature of the exported image</param>
        object ExportLenticular(IList<IPicture> picsToExport, NGExportLenticularAssetsParameters exportLenticularParameters);

        /// <summary>
        /// Upgrade designated pictures to latest format
        /// </summary>
        /// <param name="pics">pictures to upgrade</param>
        object UpgradePictures(IList<IPicture> pics);
    }
}
