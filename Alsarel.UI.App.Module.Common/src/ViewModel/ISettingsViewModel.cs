using Alsarel.UI.App.Module.Common.View;
using System;

namespace Alsarel.UI.App.Module.Common.ViewModel
{
    /// <summary>
    /// Interface for a Settings ViewModel.
    /// </summary>
    public interface ISettingsViewModel
    {
        /// <summary>
        /// Sets the view to be associated with this ViewModel.
        /// </summary>
        ISettingsView View { get; set; }

        /// <summary>
        /// Gets or sets the context by getters and setters.
        /// </summary>
        /// <remarks>
        /// Context is the object associating with the display information of this View.
        /// </remarks>
        Object MyContext { get; set; }

        /// <summary>
        /// Changes the settings.
        /// </summary>
        void ChangeSettings();
    }
}
