using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.Models;
using System;
using System.Collections.Generic;

namespace Alsarel.UI.App.Module.Common.ViewModel
{
    /// <summary>
    /// Interface for a select old library ViewModel.
    /// </summary>
    public interface ISelectOldLibraryViewModel
    {
        /// <summary>
        /// Sets the view to be associated with this ViewModel.
        /// </summary>
        ISelectOldLibraryView View { get; set; }

        /// <summary>
        /// Gets or sets the context by getters and setters.
        /// </summary>
        /// <remarks>
        /// Context is the object associating with the display information of this View.
        /// </remarks>
        Object MyContext { get; set; }

        /// <summary>
        /// Gets or sets the result of the selection. True for user sucessfully selects a library. 
        /// False for user fails to select a library.
        /// </summary>
        Boolean SelectResult { get; set; }

        /// <summary>
        /// Gets or sets the selected library.
        /// </summary>
        GlycerinLibraryPath SelectedLibrary { get; set; }

        /// <summary>
        /// Selects the library.
        /// </summary>
        /// <param name="libs">The library list to select from.</param>
        /// <param name="isFTU">To indicates if this selection is conducting at FTU page. True if this selection is conducting at FTU page.</param>
        /// <returns>True for user sucessfully selects a library. False for user fails to select a library</returns>
        Boolean SelectLibrary(GlycerinLibraries libs, Boolean isFTU);
    }

    /// <summary>
    /// The older libraries offered for migration.
    /// </summary>
    public class GlycerinLibraries
    {
        public IList<GlycerinLibraryPath> Paths { get; set; }
    }

    /// <summary>
    /// One older library: its folder, and whether it is the one to offer first.
    /// </summary>
    public class GlycerinLibraryPath
    {
        public String Path { get; set; }
        public Boolean IsDefault { get; set; }
    }
}
