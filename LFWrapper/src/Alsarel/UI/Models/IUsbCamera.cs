using System.Collections.Generic;
using System.ComponentModel;

namespace Alsarel.UI.Models
{
    /// <summary>
    /// A camera connected over USB; its pictures are read through Library, and its background
    /// work is listed in Operations.
    /// </summary>
    public interface IUsbCamera : INotifyPropertyChanged
    {
        string SerialNumber { get; }
        NGUsbCameraType CameraType { get; }
        NGUsbCameraColor Color { get; }
        NGUsbCameraState State { get; }
        ILibrary Library { get; }
        IOperationStatusCollection Operations { get; }
        bool FirmwareUpdateAvailable { get; }
        string FirmwareUpdateVersion { get; }

        IOperationStatus CheckForFirmwareUpdate();
        IOperationStatus DownloadAndInstallFirmwareUpdate();

        /// <summary>
        /// Copies the pictures into the library and, when an album is given, into that album.
        /// </summary>
        IOperationStatus ImportSelectedInto(ILibrary library, IAlbum album, IList<IPicture> pictures, bool applyFilter, bool deleteAfterImport);
        void DeletePictures(IList<IPicture> pictures);
    }
}
