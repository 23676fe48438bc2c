/*
 * Turns an operation status bound from the UI into a localized label for that operation. Convert
 * reads the status's DescriptionType and picks a matching resource string. For some types it also
 * reads values such as the filter name, picture ID or source path through GetDescriptionData and
 * formats them into that string. Filter names pass through GetLocalizedFilterName first. A value
 * that is not an operation status, or a type with no case, ends up with the unspecified-operation
 * text, and ConvertBack throws, so bindings using this converter must be one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Models;

namespace Alsarel.UI.Common.Converters
{
    using Alsarel.Resources.Common.Properties;

    public class ActivityToNameConverter : IValueConverter
    {
        #region Utility Function

        /// <summary>
        /// The switch holds only a default label, so every name, null included, is returned exactly
        /// as given; a case added above default is where a given filter name would get different
        /// display text.
        /// </summary>
        private string GetLocalizedFilterName(string name)
        {
            switch (name)
            {
                default:
                    return name;
            }
        }

        #endregion Utility Function

        /// <summary>
        /// Returns a string on every path: the unspecified label for null or foreign input,
        /// otherwise the text chosen by the switch below. Only value is read; targetType, parameter
        /// and culture are ignored.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Starts as the fallback text, so any DescriptionType that reaches the default label
            // below still shows as an unspecified operation.
            string descriptionText = Resources.UnspecifiedOperation;
            // The as-cast yields null for any object that does not implement IOperationStatus, so
            // the next check treats that object the same as a null binding value.
            IOperationStatus os = value as IOperationStatus;

            if (os == null)
            {
                return Resources.UnspecifiedOperation;
            }


            // Each case either copies a fixed resource string or calls string.Format with a
            // resource format and values read from the status. For the formatted cases, the number
            // and order of arguments must match the placeholders in the resource text, or
            // string.Format throws FormatException when a placeholder index exceeds the arguments
            // given.
            switch (os.DescriptionType)
            {
                case NGOperationDescriptionType.ApplyPostFilter:
                    // Two arguments, in this order: the filter name through
                    // GetLocalizedFilterName, then the picture ID after StripPath. The in-player
                    // variant below passes the same pair to its own format string.
                    descriptionText = string.Format(Resources.ApplyPostFilterOperation, GetLocalizedFilterName(os.GetDescriptionData(NGOperationDataKey.FilterName)), os.GetDescriptionData(NGOperationDataKey.PictureID).StripPath());
                    break;
                case NGOperationDescriptionType.ApplyPostFilterInPlayer:
                    descriptionText = string.Format(Resources.ApplyPostFilterInPlayerOperation, GetLocalizedFilterName(os.GetDescriptionData(NGOperationDataKey.FilterName)), os.GetDescriptionData(NGOperationDataKey.PictureID).StripPath());
                    break;
                case NGOperationDescriptionType.BackupCameraLibrary:
                    descriptionText = Resources.BackupCameraOperation;
                    break;
                case NGOperationDescriptionType.CompressCameraDemodPictures:
                    descriptionText = Resources.CompressCameraDemodOperation;
                    break;
                case NGOperationDescriptionType.CreateCameraLibrary:
                    descriptionText = Resources.CreateCameraLibraryOperation;
                    break;
                case NGOperationDescriptionType.DeleteCameraPictures:
                    descriptionText = Resources.DeleteCameraPicturesOperation;
                    break;
                case NGOperationDescriptionType.ExportRawLfpPicture:
                    descriptionText = Resources.ExportRawLfpOperation;
                    break;
                case NGOperationDescriptionType.ExportRefocusSliceToJPEG:
                    descriptionText = Resources.ExportRefocusSliceToJpegOperation;
                    break;
                case NGOperationDescriptionType.ExportStackLfpPicture:
                    descriptionText = Resources.ExportStackLfpOperation;
                    break;
                case NGOperationDescriptionType.GenerateAccelerationStack:
                    descriptionText = Resources.GenerateAccelerationStackOperation;
                    break;
                case NGOperationDescriptionType.GenerateCameraDemodSha1s:
                    descriptionText = Resources.GenerateCameraDemodSha1Operation;
                    break;
                case NGOperationDescriptionType.GenerateLowQualityStack:
                    // Picture-scoped operations such as this one pass a single argument, the
                    // picture ID through StripPath.
                    descriptionText = string.Format(Resources.GenerateLowQualityStackOperation, os.GetDescriptionData(NGOperationDataKey.PictureID).StripPath());
                    break;
                case NGOperationDescriptionType.GenerateParallax:
                    descriptionText = string.Format(Resources.GenerateParallaxOperation, os.GetDescriptionData(NGOperationDataKey.PictureID).StripPath());
                    break;
                case NGOperationDescriptionType.GenerateThumbnail:
                    descriptionText = string.Format(Resources.GenerateThumbnailOperation, os.GetDescriptionData(NGOperationDataKey.PictureID).StripPath());
                    break;
                case NGOperationDescriptionType.ImportDirectory:
                    // Unlike the picture cases, the source path is inserted as GetDescriptionData
                    // returns it, with no StripPath call.
                    descriptionText = string.Format(Resources.ImportDirectoryOperation, os.GetDescriptionData(NGOperationDataKey.SourcePath));
                    break;
                case NGOperationDescriptionType.ImportFromCamera:
                    descriptionText = Resources.ImportFromCameraOperation;
                    break;
                case NGOperationDescriptionType.PackageStackLfpForUpload:
                    descriptionText = Resources.PackageStackLfpForUpload;
                    break;
                case NGOperationDescriptionType.RemoveParallax:
                    descriptionText = string.Format(Resources.RemoveParallaxOperation, os.GetDescriptionData(NGOperationDataKey.PictureID).StripPath());
                    break;
                // None maps explicitly to the same text as the fallback, so it reads the same as
                // an unknown type.
                case NGOperationDescriptionType.None:
                    descriptionText = Resources.UnspecifiedOperation;
                    break;
                case NGOperationDescriptionType.UpgradeCameraBackup:
                    descriptionText = Resources.UpgradeCameraBackupOperation;
                    break;
                case NGOperationDescriptionType.UpgradeCameraInstall:
                    descriptionText = Resources.UpgradeCameraInstallOperation;
                    break;
                case NGOperationDescriptionType.UpgradeCamera:
                    descriptionText = Resources.UpgradeCameraOperation;
                    break;
                case NGOperationDescriptionType.UpgradeCameraReboot:
                    descriptionText = Resources.UpgradeCameraRebootOperation;
                    break;
                case NGOperationDescriptionType.UpgradeCameraRestore:
                    descriptionText = Resources.UpgradeCameraRestoreOperation;
                    break;
                case NGOperationDescriptionType.UploadCameraDemod:
                    descriptionText = Resources.UploadCameraDemodOperation;
                    break;
                case NGOperationDescriptionType.UploadPicturesBatch:
                    descriptionText = Resources.UploadPicturesBatchOperation;
                    break;
                case NGOperationDescriptionType._GlycerineLibraryMigration:
                    descriptionText = Resources.GlycerineLibraryMigrationOperation;
                    break;
                case NGOperationDescriptionType.ExportMovieFromLfp:
                    // Movie export is the only export case here that names the picture; the other
                    // export cases use fixed text.
                    descriptionText = string.Format(Resources.ExportMovieOperation, os.GetDescriptionData(NGOperationDataKey.PictureID).StripPath());
                    break;
                case NGOperationDescriptionType.Rotate90:
                    descriptionText = Resources.Rotate90Operation;
                    break;
                case NGOperationDescriptionType.ApplyAdjustmentInPlayer:
                    descriptionText = Resources.ApplyAdjustmentInPlayerOperation;
                    break;
                case NGOperationDescriptionType.ApplyAdjustment:
                    descriptionText = Resources.ApplyAdjustmentOperation;
                    break;
                case NGOperationDescriptionType.ApplyCropInPlayer:
                    descriptionText = Resources.ApplyCropInPlayerOperation;
                    break;
                case NGOperationDescriptionType.ExportStillImage:
                    descriptionText = Resources.ExportStillImageOperation;
                    break;
                case NGOperationDescriptionType.ExportDepthMap:
                    descriptionText = Resources.ExportDepthMapOperation;
                    break;
                case NGOperationDescriptionType.ImportDepthMap:
                    descriptionText = Resources.ImportDepthMapOperation;
                    break;
                case NGOperationDescriptionType.ExportCalibrationData:
                    descriptionText = Resources.ExportCalibrationDataOperation;
                    break;
                case NGOperationDescriptionType.ImportCalibrationData:
                    descriptionText = Resources.ImportCalibrationDataOperation;
                    break;
                case NGOperationDescriptionType.PreprocessForPhotoshop:
                    descriptionText = Resources.PreprocessForPhotoshopOperation;
                    break;

                case NGOperationDescriptionType.ExportLenticularData:
                    descriptionText = Resources.ExportLenticularOperation;
                    break;
                // Enum values with no case keep the fallback set before the switch instead of
                // throwing.
                default:
                    break;
            }

            return descriptionText;
        }

        /// <summary>
        /// Labels cannot be turned back into operations, so any two-way binding fails here with
        /// NotSupportedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
