using LFWrapper;

namespace Alsarel.UI.Models
{
    /// <summary>
    /// The cameras connected now; OnAppInit starts watching for cameras once the program is up.
    /// </summary>
    public interface IUsbCameraManager
    {
        IObservableNativeCollection<IUsbCamera> UsbCameras { get; }
        void OnAppInit();
    }
}
