using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace Alsarel.UI.Common.Extension
{
    public static class WindowExtensions
    {
        /// <summary>
        /// Lets a WPF window serve where Windows Forms expects an IWin32Window; each call creates a
        /// new wrapper.
        /// </summary>
        public static System.Windows.Forms.IWin32Window AsWin32Window(this Window window)
        {
            return new WPF32Window(window);
        }
    }
}
