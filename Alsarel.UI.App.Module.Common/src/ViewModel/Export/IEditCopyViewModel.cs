/*
 * Contract tying an IEditCopyView to the EditCopyOption held in SelectedOption, with
 * ShowEditChoices as the only action it exposes.
 */
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.Common;
using System;


namespace Alsarel.UI.App.Module.Common.ViewModel.Export
{
    public interface IEditCopyViewModel
    {
            IEditCopyView View { get; set; }

            Object MyContext { get; set; }

        EditCopyOption SelectedOption { get; set; }
        void ShowEditChoices();
    }
}
