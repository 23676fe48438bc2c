using Alsarel.UI.App.Module.Common.View;
using System;

namespace Alsarel.UI.App.Module.Common.ViewModel
{
    /// <summary>
    /// Interface for a FTU ViewModel.
    /// </summary>
    public interface IFTUViewModel
    {
        /// <summary>
        /// Sets the view to be associated with this ViewModel.
        /// </summary>
        IFTUView View { get; set; }

        /// <summary>
        /// Gets or sets the context by getters and setters.
        /// </summary>
        /// <remarks>
        /// Context is the object associating with the display information of this View.
        /// </remarks>
        Object MyContext { get; set; }
        
        /// <summary>
        /// Gets or sets the FTU Path.
        /// </summary>
        String FTUPath { get; set; }

        /// <summary>
        /// Shows the FTU.
        /// </summary>
        void ShowFTU();
    }
}
