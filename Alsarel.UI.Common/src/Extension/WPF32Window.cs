using System;
using System.Windows;
using System.Windows.Interop;

namespace Alsarel.UI.Common.Extension
{
    /// <summary>
    /// The handle of a WPF window, for Windows Forms dialogs that take an owner.
    /// </summary>
    public class WPF32Window : System.Windows.Forms.IWin32Window
    {
        public WPF32Window(Window window)
        {
            Handle = new WindowInteropHelper(window).Handle;
        }

        public IntPtr Handle { get; private set; }
    }
}
