using System;
using System.Collections.Generic;
using Alsarel.UI.Models;

namespace LFWrapper
{
    /// <summary>
    /// Starts and stops the engine and runs the operations that work on many pictures at once.
    /// </summary>
    public static class NGLoader
    {
        public static IApp Init(AlsarelVersion version, NGBuildType buildType, string resourcePath, string tempPath, string analyticsId, string adapterDescription)
        {
            throw new NotImplementedException();
        }

        public static void Shutdown()
        {
            throw new NotImplementedException();
        }

        public static void BackupDatabase(string libraryPath, bool doCleanup)
        {
            throw new NotImplementedException();
        }

        public static void LoadPicturesFromDirectory(string directoryPath, ILibrary library, IAlbum album)
        {
            throw new NotImplementedException();
        }

        public static void LoadPicturesFromFilesystem(string[] paths, ILibrary library)
        {
            throw new NotImplementedException();
        }

        public static void LoadPicturesFromFilesystem(string[] paths, ILibrary library, IAlbum album)
        {
            throw new NotImplementedException();
        }

        public static void ProcessPicturesForParallax(IList<IPicture> pictures)
        {
            throw new NotImplementedException();
        }

        public static void RemoveParallaxFromPictures(IList<IPicture> pictures)
        {
            throw new NotImplementedException();
        }

        public static void ReprocessPictures(IList<IPicture> pictures)
        {
            throw new NotImplementedException();
        }

        public static void ApplyFilterToPictures(string filterName, IList<IPicture> pictures)
        {
            throw new NotImplementedException();
        }

        public static void ApplyAdjustmentToPictures(IList<IPicture> pictures)
        {
            throw new NotImplementedException();
        }

        public static void RevertAdjustmentsOnPictures(IList<IPicture> pictures)
        {
            throw new NotImplementedException();
        }

        public static void UpgradeViewParameterVersion(IList<IPicture> pictures)
        {
            throw new NotImplementedException();
        }

        public static void RotatePictures90(IList<IPicture> pictures, bool clockwise)
        {
            throw new NotImplementedException();
        }

        public static void ImportDepthMap(IPicture picture, string depthMapPath)
        {
            throw new NotImplementedException();
        }

        public static void RemoveCustomDepthMap(IPicture picture)
        {
            throw new NotImplementedException();
        }

        public static void ExportPictures(IList<IPicture> pictures, string outputPath, string filePrefix, NGExportType exportType, IList<string> exportNames)
        {
            throw new NotImplementedException();
        }

        public static void ExportLibraryDiagnostics(ILibrary library, string outputPath)
        {
            throw new NotImplementedException();
        }

        public static void GenerateAnimationThumbnail(IPicture picture, float timeOffset, string thumbnailPath)
        {
            throw new NotImplementedException();
        }

        public static void SetGpuEnabledPictureOperations(bool enabled)
        {
            throw new NotImplementedException();
        }

        public static void CancelAllPictureOperations()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// One name for each screen, in the order the screens are numbered.
        /// </summary>
        public static IList<string> GetMonitorNames()
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Stores an animation edited in the player with its picture.
    /// </summary>
    public static class NGAnimationTranslator
    {
        public static void PersistAnimation(IAnimation animation)
        {
            throw new NotImplementedException();
        }
    }
}
