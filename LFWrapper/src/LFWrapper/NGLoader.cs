using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Alsarel.UI.Models;

namespace LFWrapper
{
    /// <summary>
    /// Starts and stops the engine and runs the operations that work on many pictures at once.
    /// Each operation is listed in the app's operation collection (and in the Operations of the
    /// pictures it works on) while it runs, and has reached NGOperationState.Done when the call
    /// returns; it can be paused, resumed and canceled from another thread meanwhile.
    /// </summary>
    public static class NGLoader
    {
        static NGApp s_app;
        static bool s_gpuEnabledPictureOperations = true;

        internal static string TempPath
        {
            get { return s_app != null ? s_app.UserTempPathRoot : Path.Combine(Path.GetTempPath(), "Alsarel"); }
        }

        /// <summary>
        /// The folder of the user's depth-effect presets, beside the engine's temporary folder.
        /// </summary>
        internal static string PresetsPath
        {
            get { return Path.Combine(Path.GetDirectoryName(TempPath.TrimEnd(Path.DirectorySeparatorChar)), "DepthFxPresets"); }
        }

        /// <summary>
        /// The presets that come with the program, beside its files.
        /// </summary>
        internal static string SystemPresetsPath
        {
            get { return s_app == null ? null : Path.Combine(s_app.ApplicationPathRoot, "DepthFxPresets"); }
        }

        /// <summary>
        /// Collection changes of the engine run on the calling thread from now on (see
        /// ObservableNativeCollection).
        /// </summary>
        public static IApp Init(AlsarelVersion version, NGBuildType buildType, string resourcePath, string tempPath, string analyticsId, string adapterDescription)
        {
            EngineThread.Capture();
            Directory.CreateDirectory(tempPath);
            s_app = new NGApp(version, buildType, resourcePath, tempPath, new NGUsbCameraManager());
            return s_app;
        }

        /// <summary>
        /// Cancels what still runs and empties the temporary folder; libraries are already on disk.
        /// </summary>
        public static void Shutdown()
        {
            CancelAllPictureOperations();
            NGSoftwareUpdater.Shutdown();
            if (s_app != null && Directory.Exists(s_app.UserTempPathRoot))
            {
                foreach (string entry in Directory.GetFileSystemEntries(s_app.UserTempPathRoot))
                {
                    try
                    {
                        if (Directory.Exists(entry)) Directory.Delete(entry, true); else File.Delete(entry);
                    }
                    catch (IOException)
                    {
                    }
                }
            }
            s_app = null;
        }

        /// <summary>
        /// Copies library.json into the library's Backups folder, named by the time; with doCleanup
        /// only the newest five backups are kept.
        /// </summary>
        public static void BackupDatabase(string libraryPath, bool doCleanup)
        {
            string file = LibraryFile.PathIn(libraryPath);
            if (!File.Exists(file))
            {
                return;
            }
            string backups = Path.Combine(libraryPath, NGLibrary2.BackupsFolder);
            Directory.CreateDirectory(backups);
            File.Copy(file, Path.Combine(backups, "library-" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".json"), true);
            if (doCleanup)
            {
                foreach (string old in Directory.GetFiles(backups, "*.json").OrderByDescending(name => name).Skip(5))
                {
                    File.Delete(old);
                }
            }
        }

        /// <summary>
        /// Imports the picture files of the folder and its subfolders.
        /// </summary>
        public static void LoadPicturesFromDirectory(string directoryPath, ILibrary library, IAlbum album)
        {
            string[] files = Directory.GetFiles(directoryPath, "*", SearchOption.AllDirectories).Where(NGLibrary2.IsPictureFile).OrderBy(file => file).ToArray();
            Import(files, library, album, NGOperationDescriptionType.ImportDirectory, directoryPath);
        }

        public static void LoadPicturesFromFilesystem(string[] paths, ILibrary library)
        {
            LoadPicturesFromFilesystem(paths, library, null);
        }

        public static void LoadPicturesFromFilesystem(string[] paths, ILibrary library, IAlbum album)
        {
            Import(paths, library, album, NGOperationDescriptionType.ImportDirectory, paths.Length > 0 ? Path.GetDirectoryName(paths[0]) : string.Empty);
        }

        /// <summary>
        /// Copies the files into the library (and the album, if one is given), as one operation of
        /// all the files (the one given, else a new one). Files that cannot be read are left out
        /// and reported as a PictureImportFailure notification; the pictures that came in, as
        /// PictureImportComplete.
        /// </summary>
        internal static NGOperation Import(IList<string> files, ILibrary library, IAlbum album, NGOperationDescriptionType descriptionType, string sourcePath, NGOperation operation = null)
        {
            NGLibrary2 target = (NGLibrary2)library;
            DateTime importDate = DateTime.Now;
            List<IPicture> imported = new List<IPicture>();
            int failed = 0;
            operation = operation ?? new NGOperation(descriptionType, true, true);
            Run(descriptionType, files, file => null, file =>
            {
                try
                {
                    imported.Add(target.AddPicture(file, importDate));
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    failed++;
                    operation.Fail(NGOperationError.None);
                }
            }, NGOperationDataKey.SourcePath, sourcePath, operation, () =>
            {
                target.Save();
                if (album != null)
                {
                    album.AddPictures(imported);
                }
                target.RefreshLists();
            });
            if (failed > 0)
            {
                Notify(NGNotificationTypeId.PictureImportFailure, NGNotificationDataKey.Count, failed.ToString());
            }
            if (imported.Count > 0)
            {
                Notify(NGNotificationTypeId.PictureImportComplete, NGNotificationDataKey.ImageCount, imported.Count.ToString());
            }
            return operation;
        }

        public static void ProcessPicturesForParallax(IList<IPicture> pictures)
        {
            Run(NGOperationDescriptionType.GenerateParallax, pictures, p => p, p => Set((NGPicture)p, r => r.HasPerspectiveStack = true, "HasPerspectiveStack", "HasWarpStack"));
        }

        public static void RemoveParallaxFromPictures(IList<IPicture> pictures)
        {
            Run(NGOperationDescriptionType.RemoveParallax, pictures, p => p, p => Set((NGPicture)p, r => r.HasPerspectiveStack = false, "HasPerspectiveStack", "HasWarpStack"));
        }

        /// <summary>
        /// Reads the pictures' files again and draws their previews and thumbnails anew.
        /// </summary>
        public static void ReprocessPictures(IList<IPicture> pictures)
        {
            Run(NGOperationDescriptionType.GenerateLowQualityStack, pictures, p => p, p =>
            {
                NGPicture picture = (NGPicture)p;
                picture.m_library.Process(picture);
                picture.Changed("HasRefocusStack");
                picture.Raise("CanBeAdjusted");
                picture.Raise("ThumbName");
                picture.Raise("AccelStacks");
            });
        }

        /// <summary>
        /// Sets the pictures' post filter and draws their thumbnails anew.
        /// </summary>
        public static void ApplyFilterToPictures(string filterName, IList<IPicture> pictures)
        {
            Run(NGOperationDescriptionType.ApplyPostFilter, pictures, p => p, p =>
            {
                Set((NGPicture)p, r => r.PostFilterName = filterName, "PostFilterName");
                p.GenerateThumbnail();
            }, NGOperationDataKey.FilterName, filterName);
        }

        /// <summary>
        /// Draws the thumbnails with the view parameters the pictures hold now.
        /// </summary>
        public static void ApplyAdjustmentToPictures(IList<IPicture> pictures)
        {
            Run(NGOperationDescriptionType.ApplyAdjustment, pictures, p => p, p => p.GenerateThumbnail());
        }

        /// <summary>
        /// Puts every view parameter back to its default (keeping the version and the orientation) and drops the post
        /// filter.
        /// </summary>
        public static void RevertAdjustmentsOnPictures(IList<IPicture> pictures)
        {
            Run(NGOperationDescriptionType.ApplyAdjustment, pictures, p => p, p =>
            {
                NGViewParameters defaults = new NGViewParameters();
                defaults.version = p.ViewParameters.version;
                defaults.orientation = p.ViewParameters.orientation;
                p.ViewParameters = defaults;
                Set((NGPicture)p, r => r.PostFilterName = null, "PostFilterName");
                p.GenerateThumbnail();
            });
        }

        public static void UpgradeViewParameterVersion(IList<IPicture> pictures)
        {
            Run(NGOperationDescriptionType.ApplyAdjustment, pictures, p => p, p => p.SetViewParameterVersion(NGVersionIDMetadata.LatestVersion()));
        }

        public static void RotatePictures90(IList<IPicture> pictures, bool clockwise)
        {
            Run(NGOperationDescriptionType.Rotate90, pictures, p => p, p => p.Rotate90(clockwise));
        }

        /// <summary>
        /// The file becomes the picture's custom depth map (copied into its folder).
        /// </summary>
        public static void ImportDepthMap(IPicture picture, string depthMapPath)
        {
            Run(NGOperationDescriptionType.ImportDepthMap, new[] { picture }, p => p, p =>
            {
                NGPicture target = (NGPicture)p;
                string file = Path.Combine(target.Folder, "depthmap" + Path.GetExtension(depthMapPath));
                File.Copy(depthMapPath, file, true);
                Set(target, r => r.DepthMapFile = target.m_library.RelativePath(file), "HasCustomDepthMap", "DepthMap");
            });
        }

        public static void RemoveCustomDepthMap(IPicture picture)
        {
            NGPicture target = (NGPicture)picture;
            if (target.HasCustomDepthMap)
            {
                File.Delete(target.DepthMap);
                Set(target, r => r.DepthMapFile = null, "HasCustomDepthMap", "DepthMap");
            }
        }

        /// <summary>
        /// Writes one file (or folder) per picture into outputPath, named exportNames[i] where the
        /// caller gave names, else filePrefix and the picture's name. Light-field types copy the
        /// picture's file; image types draw the picture with its view parameters; DepthMap writes
        /// the depth map as PNG, named by the picture's Id (which the Import dialog matches) rather
        /// than its name; Bundle and ExplodedTiffStackFolder write a folder.
        /// </summary>
        public static void ExportPictures(IList<IPicture> pictures, string filePrefix, string outputPath, NGExportType exportType, IList<string> exportNames)
        {
            Directory.CreateDirectory(outputPath);
            NGOperationDescriptionType descriptionType = exportType == NGExportType.DepthMap ? NGOperationDescriptionType.ExportDepthMap
                : IsLightFieldExport(exportType) ? NGOperationDescriptionType.ExportRawLfpPicture : NGOperationDescriptionType.ExportStillImage;
            int index = 0;
            Run(descriptionType, pictures, p => p, p =>
            {
                string name = exportNames != null && index < exportNames.Count ? exportNames[index] : (filePrefix ?? string.Empty) + (exportType == NGExportType.DepthMap ? p.Id : p.Name);
                index++;
                ExportPicture((NGPicture)p, Path.Combine(outputPath, name), exportType);
            });
        }

        static bool IsLightFieldExport(NGExportType exportType)
        {
            switch (exportType)
            {
                case NGExportType.RawLfp:
                case NGExportType.CompressedRawLfp:
                case NGExportType.RawLfpWithCameraSerial:
                case NGExportType.StackLfp:
                case NGExportType.PackagedStackForUpload:
                case NGExportType.AdjustableWarpStackLfp:
                case NGExportType.XRawLfp:
                case NGExportType.AdjustableXRawLfp:
                    return true;
                default:
                    return false;
            }
        }

        static void ExportPicture(NGPicture picture, string target, NGExportType exportType)
        {
            switch (exportType)
            {
                case NGExportType.RawLfp:
                case NGExportType.CompressedRawLfp:
                case NGExportType.RawLfpWithCameraSerial:
                    CopyPictureFile(picture, target, ".lfr");
                    break;
                case NGExportType.StackLfp:
                case NGExportType.PackagedStackForUpload:
                case NGExportType.AdjustableWarpStackLfp:
                    CopyPictureFile(picture, target, ".lfp");
                    break;
                case NGExportType.XRawLfp:
                case NGExportType.AdjustableXRawLfp:
                    CopyPictureFile(picture, target, ".lfx");
                    break;
                case NGExportType.DepthMap:
                    if (picture.HasCustomDepthMap)
                    {
                        File.Copy(picture.DepthMap, target + ".png", true);
                    }
                    else
                    {
                        ImageIO.WriteDepthMap(picture.Path, target + ".png");
                    }
                    break;
                case NGExportType.StillTiff:
                    ImageIO.WriteView(picture.Path, picture.ViewParameters, target + ".tif", 0);
                    break;
                case NGExportType.Jps3dJpegStereo:
                case NGExportType.SideBySideStereoJpeg:
                    ImageIO.WriteView(picture.Path, picture.ViewParameters, target + ".jps", 0);
                    break;
                case NGExportType.ExplodedTiffStackFolder:
                    Directory.CreateDirectory(target);
                    ImageIO.WriteView(picture.Path, picture.ViewParameters, Path.Combine(target, picture.Name + ".tif"), 0);
                    break;
                case NGExportType.Bundle:
                    Directory.CreateDirectory(target);
                    foreach (string file in Directory.GetFiles(picture.Folder))
                    {
                        File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
                    }
                    break;
                case NGExportType.PNGMovie:
                    ImageIO.WriteView(picture.Path, picture.ViewParameters, target + ".png", 0);
                    break;
                default:
                    ImageIO.WriteView(picture.Path, picture.ViewParameters, target + ".jpg", 0);
                    break;
            }
        }

        /// <summary>
        /// The picture's own file; an ordinary image keeps its own extension.
        /// </summary>
        static void CopyPictureFile(NGPicture picture, string target, string extension)
        {
            File.Copy(picture.Path, target + (picture.IsReadOnly ? Path.GetExtension(picture.Path) : extension), true);
        }

        /// <summary>
        /// Writes library.json and the pictures' metadata and settings (as the library file holds
        /// them) into outputPath.
        /// </summary>
        public static void ExportLibraryDiagnostics(ILibrary library, string outputPath)
        {
            Directory.CreateDirectory(outputPath);
            string file = LibraryFile.PathIn(library.Path);
            if (File.Exists(file))
            {
                File.Copy(file, Path.Combine(outputPath, LibraryFile.FileName), true);
            }
            File.WriteAllLines(Path.Combine(outputPath, "pictures.txt"), ((NGLibrary2)library).AllPictures().Select(p =>
                string.Join("\t", p.Id, p.Name, p.Path, p.IsBroken ? "broken" : "ok", p.HasRefocusStack ? "processed" : "unprocessed")));
        }

        /// <summary>
        /// Draws the picture as its animation shows it at timeOffset, thumbnail-sized.
        /// </summary>
        public static void GenerateAnimationThumbnail(IPicture picture, float timeOffset, string thumbnailPath)
        {
            ImageIO.WriteView(picture.Path, ((NGAnimation)picture.Animation).ViewAt(timeOffset), thumbnailPath, NGPicture.ThumbnailSize);
        }

        /// <summary>
        /// Kept for the picture operations; the stand-in renderer draws on the processor either way.
        /// </summary>
        public static void SetGpuEnabledPictureOperations(bool enabled)
        {
            s_gpuEnabledPictureOperations = enabled;
        }

        public static void CancelAllPictureOperations()
        {
            if (s_app == null)
            {
                return;
            }
            foreach (IOperationStatus operation in s_app.Operations.OperationStatuses)
            {
                if (operation.CanBeCanceled)
                {
                    operation.Cancel();
                }
            }
        }

        /// <summary>
        /// One name for each screen, in the order the screens are numbered; none where there is no
        /// display to ask (a machine without one has no screens).
        /// </summary>
        public static IList<string> GetMonitorNames()
        {
            try
            {
                return Screen.AllScreens.Select(screen => screen.DeviceName.TrimStart('\\', '.')).ToList();
            }
            catch (TypeInitializationException)
            {
                return new List<string>();
            }
        }

        internal static void Notify(NGNotificationTypeId typeId, NGNotificationDataKey key, string data)
        {
            NGApp app = s_app;
            if (app != null)
            {
                app.Notifications.Add(typeId, key, data);
            }
        }

        static void Set(NGPicture picture, Action<PictureRecord> change, params string[] propertyNames)
        {
            lock (picture.m_library.m_sync)
            {
                change(picture.m_record);
            }
            picture.Changed(propertyNames[0]);
            foreach (string propertyName in propertyNames.Skip(1))
            {
                picture.Raise(propertyName);
            }
        }

        /// <summary>
        /// Runs work on each item as one operation: listed while it runs, with its length (the
        /// number of items) known from the start, stopping before the next item once canceled,
        /// waiting while paused, then running completing (if given), and Done at the end. The
        /// picture of each item (if any) lists the operation among its Operations meanwhile.
        /// </summary>
        internal static NGOperation Run<T>(NGOperationDescriptionType descriptionType, IList<T> items, Func<T, IPicture> pictureOf, Action<T> work, NGOperationDataKey dataKey = NGOperationDataKey.PictureID, string data = null, NGOperation operation = null, Action completing = null)
        {
            operation = operation ?? new NGOperation(descriptionType, true, true);
            operation.Step(0, items.Count);
            if (data != null)
            {
                operation.SetDescriptionData(dataKey, data);
            }
            NGApp app = s_app;
            List<IOperationStatusCollection> lists = items.Select(pictureOf).Where(p => p != null).Select(p => p.Operations).ToList();
            if (app != null)
            {
                lists.Add(app.OperationStatusCollection);
            }
            foreach (IOperationStatusCollection list in lists)
            {
                list.OperationStatuses.Add(operation);
            }
            try
            {
                for (int i = 0; i < items.Count && operation.Continue(); i++)
                {
                    IPicture picture = pictureOf(items[i]);
                    if (picture != null)
                    {
                        operation.SetDescriptionData(NGOperationDataKey.PictureID, picture.Path);
                    }
                    work(items[i]);
                    operation.Step(i + 1, items.Count);
                }
                if (completing != null)
                {
                    completing();
                }
            }
            finally
            {
                operation.Finish();
                foreach (IOperationStatusCollection list in lists)
                {
                    list.OperationStatuses.Remove(operation);
                }
            }
            return operation;
        }
    }

    /// <summary>
    /// Stores an animation edited in the player with its picture.
    /// </summary>
    public static class NGAnimationTranslator
    {
        public static void PersistAnimation(IAnimation animation)
        {
            ((NGAnimation)animation).Store();
        }
    }
}
