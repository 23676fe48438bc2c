using System.Reflection;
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

        /// <summary>
        /// Makes the window of the calling view model's context the owner, so a dialog stays over
        /// it. As in the share windows, the context's public "View" property is read; a view that
        /// is no window gives the window that holds it. Without one the dialog opens unowned.
        /// </summary>
        public static void SetOwnerFrom(this Window window, object vmContext)
        {
            PropertyInfo pinfo = (vmContext != null) ? vmContext.GetType().GetProperty("View") : null;
            object view = (pinfo != null) ? pinfo.GetValue(vmContext, null) : null;
            Window owner = (view as Window) ?? ((view is DependencyObject) ? Window.GetWindow((DependencyObject)view) : null);
            // Only a window that has been shown can own another.
            if (owner != null && owner != window && owner.IsLoaded)
            {
                window.Owner = owner;
            }
        }
    }
}
