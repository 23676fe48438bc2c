using System.Reflection;
using System.Windows;

namespace Alsarel.UI.App.Module
{
    /// <summary>
    /// Shared by the dialog windows of this module.
    /// </summary>
    internal static class ViewExtensions
    {
        /// <summary>
        /// Makes the window of the calling view model's context the owner, so the dialog stays
        /// over it. As in the share windows, the context's public "View" property is read; a view
        /// that is no window gives the window that holds it. Without one the dialog opens unowned.
        /// </summary>
        internal static void SetOwnerFrom(this Window window, object vmContext)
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
