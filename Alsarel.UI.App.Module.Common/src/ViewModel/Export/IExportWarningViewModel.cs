/*
 * Contract for the export conflict warning. ShowWarning takes a list of conflict strings, and the
 * getter-only SelectedOption gives back an ExportWarningOption, the same type as RenamingOption on
 * the image export view model.
 */
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.Common;
using System.Collections.Generic;


namespace Alsarel.UI.App.Module.Common.ViewModel.Export
{
    public interface IExportWarningViewModel
    {
        object MyContext { get; set; }

         IExportWarningView View { get; set; }

         ExportWarningOption SelectedOption { get; }

         void ShowWarning(IList<string> conflicts);
    }

}
