// Stands in for the USB camera device and its manager (LFWrapper.NGUsbCameraManager, made by
// NGLoader.Init, and NGUsbCamera): a camera is connected when the App.config setting
// "UsbCameraFolder" names a folder (relative to the program's folder) that holds pictures. The
// camera's library shows the pictures of that folder where they are; importing copies the chosen
// ones into a library or album through the engine, in the background as a camera transfer;
// deleting removes them from the folder. Its firmware version is the one firmware.txt in the
// folder holds, the version offered the one in its Update folder's firmware.txt; installing copies
// the offered one over the camera's. Its calibration data are the .tar files of the folder
// (Calibration.cs).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Alsarel.UI.Models;

namespace LFWrapper
{
    public class NGUsbCameraManager : IUsbCameraManager
    {
        readonly ObservableNativeCollection<IUsbCamera> m_usbCameras = new ObservableNativeCollection<IUsbCamera>();

        public NGUsbCameraManager()
        {
            Refresh();
        }

        public IObservableNativeCollection<IUsbCamera> UsbCameras
        {
            get { return m_usbCameras; }
        }

        /// <summary>
        /// Looks again, now that the program is up: the camera is listed while its folder holds
        /// pictures, and shows them as they are now.
        /// </summary>
        public void OnAppInit()
        {
            Refresh();
        }

        void Refresh()
        {
            string folder = GetCameraFolder();
            string[] pictures = folder == null ? new string[0] : Directory.GetFiles(folder).Where(NGLibrary2.IsPictureFile).ToArray();
            NGUsbCamera camera = m_usbCameras.Count == 0 ? null : (NGUsbCamera)m_usbCameras[0];
            if (camera != null && (pictures.Length == 0 || !camera.Shows(pictures)))
            {
                m_usbCameras.Clear();
                camera = null;
            }
            if (camera == null && pictures.Length > 0)
            {
                m_usbCameras.Add(new NGUsbCamera(folder));
            }
        }

        /// <summary>
        /// The folder named by the "UsbCameraFolder" setting, when it exists; else null.
        /// </summary>
        internal static string GetCameraFolder()
        {
            string folder = ConfigurationManager.AppSettings["UsbCameraFolder"];
            if (string.IsNullOrWhiteSpace(folder))
            {
                return null;
            }
            folder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder));
            return Directory.Exists(folder) ? folder : null;
        }
    }

    public class NGUsbCamera : NativeModelBase, IUsbCamera
    {
        readonly string m_folder;
        readonly NGOperationStatusCollection m_operations = new NGOperationStatusCollection();
        NGLibrary m_library;
        NGUsbCameraState m_state = NGUsbCameraState.NGUsbCameraStateNormal;
        string m_firmwareUpdateVersion = string.Empty;

        internal NGUsbCamera(string folder)
        {
            m_folder = folder;
        }

        /// <summary>
        /// The name of the camera's folder.
        /// </summary>
        public virtual string SerialNumber
        {
            get { return Path.GetFileName(m_folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)); }
        }

        /// <summary>
        /// The one type of camera there is.
        /// </summary>
        public virtual NGUsbCameraType CameraType { get { return NGUsbCameraType.ILLUM_V1_GEN_1; } }
        public virtual NGUsbCameraColor Color { get { return NGUsbCameraColor.DefaultColor; } }
        public virtual NGUsbCameraState State { get { return m_state; } }

        /// <summary>
        /// The pictures of the folder where they are, read when first asked for.
        /// </summary>
        public virtual ILibrary Library
        {
            get
            {
                lock (m_operations)
                {
                    if (m_library == null)
                    {
                        m_library = NGLibrary.ForFolder(m_folder);
                    }
                    return m_library;
                }
            }
        }

        /// <summary>
        /// The transfers running now.
        /// </summary>
        public virtual IOperationStatusCollection Operations { get { return m_operations; } }
        public virtual bool FirmwareUpdateAvailable { get { return m_firmwareUpdateVersion.Length > 0; } }

        /// <summary>
        /// The newer firmware version the last check found offered; empty when none.
        /// </summary>
        public virtual string FirmwareUpdateVersion { get { return m_firmwareUpdateVersion; } }

        /// <summary>
        /// Compares the camera's firmware version with the one offered. The check is Done once the
        /// caller has the status: on the caller's thread after it, as a check that asks elsewhere
        /// would be.
        /// </summary>
        public virtual IOperationStatus CheckForFirmwareUpdate()
        {
            NGOperation operation = new NGOperation(NGOperationDescriptionType.None, false, false);
            Version offered = ReadFirmwareVersion(Path.Combine(m_folder, "Update"));
            SetFirmwareUpdateVersion(offered > ReadFirmwareVersion(m_folder) ? offered.ToString() : string.Empty);
            SynchronizationContext context = SynchronizationContext.Current;
            if (context == null)
            {
                operation.Finish();
            }
            else
            {
                context.Post(state => operation.Finish(), null);
            }
            return operation;
        }

        /// <summary>
        /// Makes the camera's firmware version the one offered, where one is.
        /// </summary>
        public virtual IOperationStatus DownloadAndInstallFirmwareUpdate()
        {
            NGOperation operation = new NGOperation(NGOperationDescriptionType.UpgradeCamera, false, false);
            string offered = Path.Combine(m_folder, "Update", FirmwareFile);
            if (File.Exists(offered))
            {
                File.Copy(offered, Path.Combine(m_folder, FirmwareFile), true);
            }
            SetFirmwareUpdateVersion(string.Empty);
            operation.Finish();
            return operation;
        }

        /// <summary>
        /// Copies the pictures (with none given, every picture of the camera, or with applyFilter
        /// those not yet in the library) into the library and album in the background; the camera
        /// is in transfer until it is Done. With deleteAfterImport the imported pictures are then
        /// deleted from the camera.
        /// </summary>
        public virtual IOperationStatus ImportSelectedInto(ILibrary library, IAlbum album, IList<IPicture> pictures, bool applyFilter, bool deleteAfterImport)
        {
            List<IPicture> selected = new List<IPicture>(pictures != null && pictures.Count > 0 ? pictures : GetPicturesToImport(library, applyFilter));
            NGOperation operation = new NGOperation(NGOperationDescriptionType.ImportFromCamera, true, true);
            m_operations.OperationStatuses.Add(operation);
            SetState(NGUsbCameraState.NGUsbCameraStateTransfer);
            Task.Run(() =>
            {
                try
                {
                    // The engine's import runs as this operation, so the camera shows its progress.
                    NGLoader.Import(selected.Select(picture => picture.Path).ToList(), library, album, NGOperationDescriptionType.ImportFromCamera, m_folder, operation);
                    if (!operation.Error && deleteAfterImport)
                    {
                        DeletePictures(selected);
                    }
                }
                catch (Exception e)
                {
                    NGLog.Error(e.Message);
                    operation.Fail(NGOperationError.None);
                }
                finally
                {
                    operation.Finish();
                    m_operations.OperationStatuses.Remove(operation);
                    SetState(NGUsbCameraState.NGUsbCameraStateNormal);
                }
            });
            return operation;
        }

        /// <summary>
        /// Deletes the pictures' files from the camera's folder and takes them out of its library.
        /// </summary>
        public virtual void DeletePictures(IList<IPicture> pictures)
        {
            foreach (IPicture picture in pictures.ToList())
            {
                if (string.Equals(Path.GetDirectoryName(picture.Path), Path.GetFullPath(m_folder).TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
                {
                    File.Delete(picture.Path);
                    picture.RemoveFromLibrary();
                }
            }
        }

        /// <summary>
        /// Whether the camera shows these picture files (or has not read its folder yet).
        /// </summary>
        internal bool Shows(IList<string> files)
        {
            lock (m_operations)
            {
                return m_library == null || new HashSet<string>(m_library.GetSpecialAlbum(NGPictureListFilter.All).Pictures.Select(picture => picture.Path)).SetEquals(files);
            }
        }

        IList<IPicture> GetPicturesToImport(ILibrary library, bool applyFilter)
        {
            IPictureList pictures = Library.GetSpecialAlbum(NGPictureListFilter.Recents);
            IPictureList newPictures = applyFilter ? pictures.FilterByPictureSha1(library) : null;
            return (newPictures ?? pictures).Pictures;
        }

        void SetState(NGUsbCameraState state)
        {
            m_state = state;
            this.Raise("State");
        }

        const string FirmwareFile = "firmware.txt";

        /// <summary>
        /// The version firmware.txt in the folder holds; 0.0 where there is none.
        /// </summary>
        static Version ReadFirmwareVersion(string folder)
        {
            string file = Path.Combine(folder, FirmwareFile);
            return File.Exists(file) ? new Version(File.ReadAllText(file).Trim()) : new Version(0, 0);
        }

        void SetFirmwareUpdateVersion(string version)
        {
            m_firmwareUpdateVersion = version;
            this.Raise("FirmwareUpdateVersion");
            this.Raise("FirmwareUpdateAvailable");
        }
    }
}
