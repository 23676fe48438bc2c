// Stands in for the USB camera device and its manager (LFWrapper.NGUsbCameraManager): a camera is
// connected when the App.config setting "UsbCameraFolder" names a folder that holds pictures.
using System;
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
    }
}
