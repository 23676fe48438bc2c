// Stands in for the USB camera device and its manager (LFWrapper.NGUsbCameraManager): a camera is
// connected when the App.config setting "UsbCameraFolder" names a folder that holds pictures.
using System;
using System.Configuration;
using System.IO;
using Alsarel.UI.Models;

namespace LFWrapper
{
    public class NGUsbCameraManager : IUsbCameraManager
    {
        IObservableNativeCollection<IUsbCamera> m_usbCameras;

        public NGUsbCameraManager()
        {
        }

        public IObservableNativeCollection<IUsbCamera> UsbCameras
        {
            get { return m_usbCameras; }
        }

        public void OnAppInit()
        {
        }

        /// <summary>
        /// The folder named by the "UsbCameraFolder" setting, when it exists; else null.
        /// </summary>
        internal static string GetCameraFolder()
        {
            string folder = ConfigurationManager.AppSettings["UsbCameraFolder"];
            return string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder) ? null : folder;
        }
    }
}
