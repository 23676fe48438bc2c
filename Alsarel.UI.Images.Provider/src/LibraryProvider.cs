/*
 * Exposes the library service's operations to the UI layer. Most methods are async void: they hand
 * the service call to a task, return to the caller at the first await, and report the outcome only
 * through Prism events on the inherited EventAggregator. On success a method publishes its own
 * event, sometimes wrapped in AlsarelUIEventArgs with the caller's context. On failure it usually
 * publishes a matching failure event first and then AppExceptionEvent. A few synchronous getters
 * and commands call the service directly on the caller's thread and return a fallback value when
 * it throws. The only state is the service reference given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using LFWrapper;
using Alsarel.Resources.Common.Properties;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Images.Provider
{
  /// <summary>
  /// Adapts ILibraryService to ILibraryProvider so that callers never see exceptions from the
  /// service. Each failure is caught here and turned into events.
  /// </summary>
  public class LibraryProvider : ProviderBase, ILibraryProvider
  {
    /// <summary>
    /// Every method delegates to this service. It is set once in the constructor and never
    /// reassigned. No null check is made, so a null service makes each call throw inside its try
    /// block and take the failure path.
    /// </summary>
    private ILibraryService _librarySvc = null;

    /// <summary>
    /// The parameter is stored as the library service that all operations forward to.
    /// </summary>
    public LibraryProvider(ILibraryService eventSvc)
    {
      _librarySvc = eventSvc;
    }

    /// <summary>
    /// Initializes the application off the calling thread. The resulting IApp reaches subscribers
    /// of AppInitializedEvent rather than being returned.
    /// </summary>
    public async void InitializeApp(string libraryPath, string analyticsId)
    {
      try
      {
        // StartNew queues the service call on the current task scheduler so the caller is not
        // blocked. Awaiting the task rethrows the service's own exception, not an
        // AggregateException, so the catch below receives the original error.
        IApp app = await System.Threading.Tasks.Task.Factory.StartNew<IApp>(() => _librarySvc.InitializeApp(libraryPath, analyticsId));
        // After the await, this runs on the captured synchronization context, if the caller had
        // one.
        EventAggregator.GetEvent<AppInitializedEvent>().Publish(app);
      }
      catch (Exception e)
      {
        // The failure payload is whatever instance the service holds in AppInstance at the time of
        // the failure. Context is deliberately left null.
        EventAggregator.GetEvent<AppInitFailureEvent>().Publish(new AlsarelUIEventArgs() { Context = null, Payload = _librarySvc.AppInstance });
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(e);
      }
    }

    /// <summary>
    /// Returns the service's analytics id synchronously. It returns string.Empty if reading it
    /// throws, so callers cannot tell a failed read from an empty id.
    /// </summary>
    public string GetAnalyticsId()
    {
      string result = string.Empty;

      try
      {
        result = _librarySvc.AnalyticsId;
      }
      catch (Exception e)
      {
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(e);
      }

      return result;
    }

    /// <summary>
    /// Looks up the app instance for an id synchronously. It returns null when the service throws,
    /// after the exception has been published.
    /// </summary>
    public IApp GetApp(string analyticsId)
    {
      IApp app = null;

      try
      {
        app = _librarySvc.GetAppInstance(analyticsId);
      }
      catch (Exception e)
      {
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(e);
      }

      return app;
    }

    /// <summary>
    /// Runs on the caller's thread and blocks until the service has shut down. Errors are
    /// published, not rethrown.
    /// </summary>
    public void Shutdown()
    {
      try
      {
        _librarySvc.Shutdown();
      }
      catch (Exception e)
      {
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(e);
      }
    }

    /// <summary>
    /// Runs synchronously, so a long backup blocks the caller. No success event is raised; only
    /// exceptions are reported.
    /// </summary>
    public void BackupLibrary(string libPath, bool doCleanup)
    {
      try
      {
        _librarySvc.BackupLibrary(libPath, doCleanup);
      }
      catch (Exception e)
      {
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(e);
      }
    }

    /// <summary>
    /// Imports pictures found under a path string. The overload below takes an explicit array of
    /// files.
    /// </summary>
    public async void ImportLFPs(ILibrary lib, string picPath, IAlbum album)
    {
      try
      {
        await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.ImportLFPs(lib, picPath, album));
        // The success event carries no payload. Subscribers learn only that the import finished
        // and must re-query the library for the new pictures.
        EventAggregator.GetEvent<PicsImportedEvent>().Publish(null);
      }
      catch (Exception e)
      {
        // The failure-specific event is published before the generic AppExceptionEvent, and both
        // receive the same exception object.
        EventAggregator.GetEvent<PicsImportFailureEvent>().Publish(e);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(e);
      }
    }

    /// <summary>
    /// Same flow as the path-based overload, but for a given list of picture files.
    /// </summary>
    public async void ImportLFPs(ILibrary lib, string[] pics, IAlbum album)
    {
      try
      {
        await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.ImportLFPs(lib, pics, album));
        EventAggregator.GetEvent<PicsImportedEvent>().Publish(null);
      }
      catch (Exception e)
      {
        EventAggregator.GetEvent<PicsImportFailureEvent>().Publish(e);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(e);
      }
    }

    /// <summary>
    /// Migration reports three phases. It signals that migration is starting, runs the service on a
    /// task, then signals the result.
    /// </summary>
    public async void MigrateLibrary(object context, ILibrary currentLibrary, string oldLibraryPath, bool deleteOldData)
    {
      try
      {
        // This is published before the work starts, so subscribers can react to the upcoming
        // migration. An exception thrown here also lands in the catch block and is reported as a
        // migration failure.
        EventAggregator.GetEvent<LibraryMigratingEvent>().Publish(new AlsarelUIEventArgs() { Context = context, Payload = currentLibrary });
        var status = await System.Threading.Tasks.Task.Factory.StartNew<IOperationStatus>(() => _librarySvc.MigrateLibrary(currentLibrary, oldLibraryPath, deleteOldData));

        // On success the Context slot holds currentLibrary, not the caller's context. The payload
        // is the IOperationStatus returned by the service.
        EventAggregator.GetEvent<LibraryMigratedEvent>().Publish(new AlsarelUIEventArgs() { Context = currentLibrary, Payload = status });
      }
      catch (Exception e)
      {
        // The failure payload is the exception itself, paired with the caller's original context.
        EventAggregator.GetEvent<LibraryMigrationFailureEvent>().Publish(new AlsarelUIEventArgs() { Context = context, Payload = e });
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(e);
      }
    }

    /// <summary>
    /// Loads pictures matching filterParam in the background. The list reaches subscribers through
    /// PicturesLoadedEvent together with the caller's context, so concurrent requests can be told
    /// apart.
    /// </summary>
    public async void GetPictures(object context, ILibrary library, string filterParam)
    {
      try
      {
        IPictureList pics = await System.Threading.Tasks.Task.Factory.StartNew<IPictureList>(() => _librarySvc.GetPictures(library, filterParam));
        EventAggregator.GetEvent<PicturesLoadedEvent>().Publish(new AlsarelUIEventArgs() { Context = context, Payload = pics });
      }
      catch (Exception e)
      {
        EventAggregator.GetEvent<PicturesLoadFailureEvent>().Publish(e);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(e);
      }
    }

    /// <summary>
    /// The service's return value is discarded. Success is signalled by republishing the album that
    /// was changed.
    /// </summary>
    public async void RemoveAlbumPicture(IAlbum picsAlbum, IPicture picToRemove)
    {
      try
      {
        var retval = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.RemoveAlbumPicture(picsAlbum, picToRemove));
        EventAggregator.GetEvent<AlbumPictureRemovedEvent>().Publish(picsAlbum);
      }
      catch (Exception e)
      {
        EventAggregator.GetEvent<AlbumPictureRemoveFailureEvent>().Publish(e);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(e);
      }
    }

    /// <summary>
    /// On success, subscribers receive the same collection instance that the caller passed in.
    /// </summary>
    public async void RemoveAlbums(ILibrary library, ObservableCollection<IAlbum> albums)
    {
      try
      {
        var retval = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.RemoveAlbums(library, albums));
        EventAggregator.GetEvent<AlbumRemovedEvent>().Publish(albums);
      }
      catch (Exception e)
      {
        EventAggregator.GetEvent<AlbumRemoveFailureEvent>().Publish(e);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(e);
      }
    }

    /// <summary>
    /// This and the following picture-processing methods share one shape. The service result is
    /// ignored, and the same picture list is published as the success payload.
    /// </summary>
    public async void ProcessForParallax(IList<IPicture> pics)
    {
      try
      {
        object ret = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.ProcessForParallax(pics));
        EventAggregator.GetEvent<ImagesShiftedEvent>().Publish(pics);
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<ImagesShiftedFailureEvent>().Publish(ex);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// Publishes the original list once the service has removed parallax from it.
    /// </summary>
    public async void RemoveParallax(IList<IPicture> pics)
    {
      try
      {
        object ret = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.RemoveParallax(pics));
        EventAggregator.GetEvent<ImagesShiftedRemovedEvent>().Publish(pics);
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<ImagesShiftedRemovedFailureEvent>().Publish(ex);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// Reprocesses the given pictures on a task and hands the same list back through
    /// ImagesReprocessedEvent.
    /// </summary>
    public async void ReprocessPictures(IList<IPicture> pics)
    {
      try
      {
        object ret = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.ReprocessPictures(pics));
        EventAggregator.GetEvent<ImagesReprocessedEvent>().Publish(pics);
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<ImagesReprocessedFailureEvent>().Publish(ex);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// The filter name is passed through unchanged. Only the picture list is published on success.
    /// </summary>
    public async void ApplyFilter(string filterName, IList<IPicture> pics)
    {
      try
      {
        object ret = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.ApplyFilter(filterName, pics));
        EventAggregator.GetEvent<FilterAppliedEvent>().Publish(pics);
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<FilterAppliedFailureEvent>().Publish(ex);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// Creates a library at newLibPath. The new ILibrary is paired with the caller's context so the
    /// requester can pick up its own result.
    /// </summary>
    public async void CreateLibrary(object context, string newLibPath)
    {
      try
      {
        ILibrary newLib = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.CreateLibrary(newLibPath));
        EventAggregator.GetEvent<LibraryCreatedEvent>().Publish(new AlsarelUIEventArgs() { Context = context, Payload = newLib });
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<LibraryCreatedFailureEvent>().Publish(ex);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// Example: OpenLibrary(ctx, path) returns at once. If the service throws while opening, the
    /// await rethrows that exception here. LibraryOpenedFailureEvent then gets {ctx, path} and
    /// AppExceptionEvent gets the exception.
    /// </summary>
    public async void OpenLibrary(object context, string libPath)
    {
      try
      {
        ILibrary lib = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.OpenLibrary(libPath));
        EventAggregator.GetEvent<LibraryOpenedEvent>().Publish(new AlsarelUIEventArgs() { Context = context, Payload = lib });
      }
      catch (Exception ex)
      {
        // Unlike most failure events, this one carries the requested path rather than the
        // exception. The exception is delivered only through AppExceptionEvent.
        EventAggregator.GetEvent<LibraryOpenedFailureEvent>().Publish(new AlsarelUIEventArgs() { Context = context, Payload = libPath });
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// Exports movies for the given pictures. Completion is signalled with a null payload, so
    /// subscribers learn only that the export finished.
    /// </summary>
    public async void ExportMovies(IList<IPicture> pictures, string outputPath, string filePrefix, NGExportMovieParameters movieParams, ExportWarningOption exportWarningOption, IList<string> exportNames)
    {
      try
      {
        var ret = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.ExportMovies(pictures, outputPath, filePrefix, movieParams, exportWarningOption, exportNames));
        EventAggregator.GetEvent<MovieExportedEvent>().Publish(null);
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<MovieExportFailureEvent>().Publish(ex);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// Exports stills. This shares PicturesExportedEvent and its failure event with
    /// ExportLenticular, so subscribers cannot tell which export finished from the event alone.
    /// </summary>
    public async void ExportPictures(IList<IPicture> selections, string outputPath, string filePrefix, NGExportType expType, ExportWarningOption exportWarningOption, IList<string> exportNames)
    {
      try
      {
        var ret = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.ExportPictures(selections, outputPath, filePrefix, expType, exportWarningOption, exportNames));
        EventAggregator.GetEvent<PicturesExportedEvent>().Publish(null);
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<PicturesExportFailureEvent>().Publish(ex);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// No completion event is published for a diagnostic export. Only exceptions are surfaced,
    /// through AppExceptionEvent.
    /// </summary>
    public async void ExportDiagnostic(ILibrary lib, string outputPath)
    {
      try
      {
        var ret = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.ExportDiagnostic(lib, outputPath));
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// Reports through the same picture-export events as ExportPictures, with a null success
    /// payload.
    /// </summary>
    public async void ExportLenticular(IList<IPicture> picsToExport, NGExportLenticularAssetsParameters exportLenticularParameters)
    {
      try
      {
        var ret = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.ExportLenticular(picsToExport, exportLenticularParameters));
        EventAggregator.GetEvent<PicturesExportedEvent>().Publish(null);
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<PicturesExportFailureEvent>().Publish(ex);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// Attaches a depth map file to one picture. Subscribers get a null payload on success and the
    /// exception on failure.
    /// </summary>
    public async void ImportDepthMap(IPicture picture, string depthPath)
    {
      try
      {
        var ret = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.ImportDepthMap(picture, depthPath));
        EventAggregator.GetEvent<DepthMapImportedEvent>().Publish(null);
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<DepthMapImportFailureEvent>().Publish(ex);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// Uses the same null-payload success pattern as ImportDepthMap, through the depth-map removal
    /// events.
    /// </summary>
    public async void RemoveCustomDepthMap(IList<IPicture> pics)
    {
      try
      {
        object ret = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.RemoveCustomDepthMap(pics));
        EventAggregator.GetEvent<DepthMapRemovedEvent>().Publish(null);
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<DepthMapRemovedFailureEvent>().Publish(ex);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// The deleted list and the caller's context are published together, so views can remove
    /// exactly those pictures.
    /// </summary>
    public async void DeletePictures(object context, IList<IPicture> pics)
    {
      try
      {
        object retval = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.DeletePictures(pics));

        EventAggregator.GetEvent<DeletePicturesEvent>().Publish(new AlsarelUIEventArgs() { Context = context, Payload = pics });
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<DeletePicturesFailureEvent>().Publish(ex);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// The camera is placed in the Context slot, so subscribers know which device the deleted
    /// pictures came from.
    /// </summary>
    public async void DeleteDevicePictures(IUsbCamera camera, IList<IPicture> pics)
    {
      try
      {
        object retval = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.DeleteDevicePictures(camera, pics));
        EventAggregator.GetEvent<DeleteDevicePicturesEvent>().Publish(new AlsarelUIEventArgs() { Context = camera, Payload = pics });
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<DeleteDevicePicturesFailureEvent>().Publish(ex);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// Opens a server connection on a task. The IServerLibrary it returns is needed by the upload,
    /// login and web-album methods below.
    /// </summary>
    public async void GetServerConnection(string endpt)
    {
      try
      {
        IServerLibrary svrLib = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.GetServerConnection(endpt));
        EventAggregator.GetEvent<ServerConnectionEvent>().Publish(svrLib);
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<ServerConnectionFailureEvent>().Publish(ex);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// Upload success and failure both carry the caller's context. This lets the requester match
    /// the result even when several uploads run at once.
    /// </summary>
    public async void UploadPictures(object context, IServerLibrary serverLibrary, NGPostParams postParams)
    {
      try
      {
        IOperationStatus status = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.UploadPictures(serverLibrary, postParams));
        EventAggregator.GetEvent<PicturesUploadedEvent>().Publish(new AlsarelUIEventArgs() { Context = context, Payload = status });
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<PicturesUploadedEventFailureEvent>().Publish(new AlsarelUIEventArgs() { Context = context, Payload = ex });
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// The three login methods publish LoggingInEvent with the service's status whenever the call
    /// returns without throwing. A login rejected through the status, rather than by an exception,
    /// still arrives on this event.
    /// </summary>
    public async void LoginWithAuthenticationToken(IServerLibrary svrLib, string authToken)
    {
      try
      {
        IOperationStatus status = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.LoginWithAuthenticationToken(svrLib, authToken));
        EventAggregator.GetEvent<LoggingInEvent>().Publish(status);
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<LoggingInFailureEvent>().Publish(ex);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// Credentials are only forwarded to the service; nothing here stores them.
    /// </summary>
    public async void LoginWithUserCredentials(IServerLibrary svrLib, string user, string pass)
    {
      try
      {
        var status = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.LoginWithUserCredentials(svrLib, user, pass));
        EventAggregator.GetEvent<LoggingInEvent>().Publish(status);
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<LoggingInFailureEvent>().Publish(ex);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// Uses the same event pair as the other login methods, so subscribers cannot tell which login
    /// path produced a status.
    /// </summary>
    public async void LoginWithFacebookToken(IServerLibrary svrLib, string authToken)
    {
      try
      {
        var status = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.LoginWithFacebookToken(svrLib, authToken));
        EventAggregator.GetEvent<LoggingInEvent>().Publish(status);
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<LoggingInFailureEvent>().Publish(ex);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// Links an account to the server session. The status returned by the service is published
    /// through AssociateFacebookEvent.
    /// </summary>
    public async void AttachFacebookAccountWithLogin(IServerLibrary serverLibrary, string facebookToken)
    {
      try
      {
        var status = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.AttachFacebookAccountWithLogin(serverLibrary, facebookToken));
        EventAggregator.GetEvent<AssociateFacebookEvent>().Publish(status);
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<AssociateFacebookFailureEvent>().Publish(ex);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// FirmwareUpdatingEvent is published only after the service call has returned, and its payload
    /// is the device.
    /// </summary>
    public async void UpdateCameraFirmware(IUsbCamera device)
    {
      try
      {
        object ret = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.UpdateCameraFirmware(device));
        EventAggregator.GetEvent<FirmwareUpdatingEvent>().Publish(device);
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<FirmwareUpdateFailureEvent>().Publish(ex);
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// Adds existing pictures to a local album. There is no success event; only exceptions are
    /// published.
    /// </summary>
    public async void AddPictures(IAlbum album, IList<IPicture> picsToAdd)
    {
      try
      {
        await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.AddPictures(album, picsToAdd));
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// Web-album variant that reuses PicturesUploadedEvent and its failure event with the caller's
    /// context. Its results look the same to subscribers as those of UploadPictures.
    /// </summary>
    public async void AddPictures(object context, ISimpleWebAlbum album, NGPostParams postParams,
                    IServerLibrary svrLib, ILibraryManager libMgr)
    {
      try
      {
        IOperationStatus status = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.AddPictures(album, postParams, svrLib, libMgr));
        EventAggregator.GetEvent<PicturesUploadedEvent>().Publish(new AlsarelUIEventArgs() { Context = context, Payload = status });

      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<PicturesUploadedEventFailureEvent>().Publish(new AlsarelUIEventArgs() { Context = context, Payload = ex });
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// Runs synchronously on the caller's thread and writes the thumbnail to thumbPath. Errors are
    /// published and never thrown back.
    /// </summary>
    public void GetAnimationThumb(IPicture picture, float timeOffset, string thumbPath)
    {
      try
      {
        _librarySvc.GetAnimationThumb(picture, timeOffset, thumbPath);
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// This method and those below it up to UpgradePictures report only exceptions. The service
    /// result is ignored and no success event is raised, so callers must observe changes some other
    /// way.
    /// </summary>
    public async void SetGPUProcessing(bool bEnableGPU)
    {
      try
      {
        object ret = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.SetGPUProcessing(bEnableGPU));
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// targetIndex is passed to the service unchanged; no range check is made here.
    /// </summary>
    public async void MovePictures(IAlbum album, IList<IPicture> picList, int targetIndex)
    {
      try
      {
        object ret = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.MovePictures(album, picList, targetIndex));
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    public async void ApplyAdjustments(IList<IPicture> pics)
    {
      try
      {
        object ret = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.ApplyAdjustments(pics));
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// The direction flag is forwarded as is; true asks the service to rotate clockwise.
    /// </summary>
    public async void RotatePictures(IList<IPicture> pics, bool isClockwise)
    {
      try
      {
        object ret = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.RotatePictures(pics, isClockwise));
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    public async void RevertPictures(IList<IPicture> picsToRevert)
    {
      try
      {
        object ret = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.RevertPictures(picsToRevert));
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// The service result is published only when bSwitchToPicture is true. Otherwise the edit
    /// completes with no event at all.
    /// </summary>
    public async void EditInPhotoshop(object context, IList<IPicture> picsToEdit, IAlbum album, bool bSwitchToPicture)
    {
      try
      {
        object pic = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.EditInPhotoshop(picsToEdit, album));

        if (bSwitchToPicture)
        {
          EventAggregator.GetEvent<SelectPicEvent>().Publish(new AlsarelUIEventArgs() { Context = context, Payload = pic });
        }
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }

    /// <summary>
    /// Synchronous check that returns false when the service throws. An exception therefore looks
    /// the same as a plain "cannot send".
    /// </summary>
    public bool CanSendToPhotoshop(IList<IPicture> picsToEdit)
    {
      bool bRet = false;

      try
      {
        bRet = _librarySvc.CanSendToPhotoshop(picsToEdit);
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }

      return bRet;
    }

    /// <summary>
    /// Upgrades the given pictures in the background and reports only exceptions.
    /// </summary>
    public async void UpgradePictures(IList<IPicture> pics)
    {
      try
      {
        object ret = await System.Threading.Tasks.Task.Factory.StartNew(() => _librarySvc.UpgradePictures(pics));
      }
      catch (Exception ex)
      {
        EventAggregator.GetEvent<AppExceptionEvent>().Publish(ex);
      }
    }
  }
}
