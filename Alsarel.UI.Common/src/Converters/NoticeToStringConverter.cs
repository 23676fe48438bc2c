/*
 * Turns a notification into display text. Its TypeId selects one resource string. Only
 * PictureImportComplete fills placeholders, with the image count and a singular or plural word. A
 * value that is not an INotification, or a type id with no case below, yields an empty string.
 * Conversion back is not supported.
 */
using System;
using Alsarel.UI.Models;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace Alsarel.UI.Common.Converters
{
    public class NoticeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as cast gives null for any other type, which skips the switch.
            var notice = value as INotification;

            string output = string.Empty;
            // Only the PictureImportComplete case fills this.
            string imageCountThumbnail = string.Empty;
            if (notice != null)
            {
                // Each case reads exactly one resource, so a new notification type needs its own
                // case here to show any text.
                switch (notice.TypeId)
                {
                    case NGNotificationTypeId.CameraConnectionFailure:
                        // string.Format with no arguments still parses the resource as a format
                        // string. Doubled braces collapse to one, and a placeholder such as {0}
                        // throws FormatException.
                        output = string.Format(Alsarel.Resources.Common.Properties.Resources.CameraConnectionFailure);
                        break;

                    case NGNotificationTypeId.FirmwareUpdateAvailable:
                        output = string.Format(Alsarel.Resources.Common.Properties.Resources.FirmwareUpdateAvailable);
                        break;

                    case NGNotificationTypeId.FirmwareUpdateFailureLowBattery:
                        output = string.Format(Alsarel.Resources.Common.Properties.Resources.FirmwareUpdateFailureLowBattery);
                        break;

                    case NGNotificationTypeId.FirmwareUpdateFailureNoInternet:
                        output = string.Format(Alsarel.Resources.Common.Properties.Resources.FirmwareUpdateFailureNoInternet);
                        break;

                    case NGNotificationTypeId.FirmwareUpdateRequired:
                        output = string.Format(Alsarel.Resources.Common.Properties.Resources.FirmwareUpdateRequired);
                        break;

                    case NGNotificationTypeId.FtuLivingFiltersDemonstration:
                        output = string.Format(Alsarel.Resources.Common.Properties.Resources.FtuLivingFiltersDemonstration);
                        break;

                    case NGNotificationTypeId.FtuPerspectiveShiftDemonstration:
                        output = string.Format(Alsarel.Resources.Common.Properties.Resources.FtuPerspectiveShiftDemonstration);
                        break;

                    case NGNotificationTypeId.FtuPictureImportAlbumCreation:
                        output = string.Format(Alsarel.Resources.Common.Properties.Resources.FtuPictureImportAlbumCreation);
                        break;

                    case NGNotificationTypeId.FtuPictureImportDeletion:
                        output = string.Format(Alsarel.Resources.Common.Properties.Resources.FtuPictureImportDeletion);
                        break;

                    case NGNotificationTypeId.LibraryCorruption:
                        output = string.Format(Alsarel.Resources.Common.Properties.Resources.LibraryCorruption);
                        break;

                    case NGNotificationTypeId.LibraryWriteFailure:
                        output = string.Format(Alsarel.Resources.Common.Properties.Resources.LibraryWriteFailure);
                        break;

                    case NGNotificationTypeId.PictureImportComplete:
                        // If the ImageCount data is missing or not a whole number, int.Parse
                        // throws and the conversion fails.
                        int imageCount = int.Parse(notice.GetData(NGNotificationDataKey.ImageCount));
                        // A count of 1 picks SinglePicture. Any other count, 0 or 5 for example,
                        // picks MultiplePictures.
                        if (imageCount == 1)
                        {
                            imageCountThumbnail = Alsarel.Resources.Common.Properties.Resources.SinglePicture;
                        }
                        else
                        {
                            imageCountThumbnail = Alsarel.Resources.Common.Properties.Resources.MultiplePictures;
                        }
                        // The count is argument {0} and the chosen word is argument {1}.
                        output = string.Format(Alsarel.Resources.Common.Properties.Resources.PictureImportComplete, imageCount, imageCountThumbnail);
                        break;

                    case NGNotificationTypeId.PictureImportFailure:
                        output = string.Format(Alsarel.Resources.Common.Properties.Resources.PictureImportFailure);
                        break;

                    case NGNotificationTypeId.SharePictureComplete:
                        // SharePictureComplete maps to the resource named SharePictures.
                        output = string.Format(Alsarel.Resources.Common.Properties.Resources.SharePictures);
                        break;

                    case NGNotificationTypeId.SoftwareUpdateAvailable:
                        output = string.Format(Alsarel.Resources.Common.Properties.Resources.SoftwareUpdateAvailable);
                        break;

                    case NGNotificationTypeId.SoftwareUpdateFailureNoInternet:
                        output = string.Format(Alsarel.Resources.Common.Properties.Resources.SoftwareUpdateFailureNoInternet);
                        break;

                    // The general and newer-library variants each have their own resource string.
                    case NGNotificationTypeId.SoftwareUpdateRequiredGeneral:
                        output = string.Format(Alsarel.Resources.Common.Properties.Resources.SoftwareUpdateRequiredGeneral);
                        break;

                    case NGNotificationTypeId.SoftwareUpdateRequiredNewerLibrary:
                        output = string.Format(Alsarel.Resources.Common.Properties.Resources.SoftwareUpdateRequiredNewerLibrary);
                        break;
                }
            }

            // Unmatched type ids return the empty string set at the start.
            return output;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any binding that writes back through this converter throws here.
            throw new NotImplementedException();
        }

    }
}
