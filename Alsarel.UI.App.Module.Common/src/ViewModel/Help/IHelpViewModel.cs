using Alsarel.UI.App.Module.Common.View.Help;
using System;

namespace Alsarel.UI.App.Module.Common.ViewModel.Help
{
    /// <summary>
    /// Interface for a help ViewModel.
    /// </summary>
    public interface IHelpViewModel
    {
        /// <summary>
        /// Sets the view to be associated with this ViewModel.
        /// </summary>
        IHelpView View { get; set; }

        /// <summary>
        /// Shows the help with the specified panel.
        /// </summary>
        void ShowHelp(IHelpPanel panel);

        /// <summary>
        /// Gets or sets the current help panel.
        /// </summary>
        IHelpPanel CurrentHelpPanel { get; set; }

        /// <summary>
        /// Gets or sets the context by getters and setters.
        /// </summary>
        /// <remarks>
        /// Context is the object associating with the display information of this View.
        /// </remarks>
        Object MyContext { get; set; }
    }
}
