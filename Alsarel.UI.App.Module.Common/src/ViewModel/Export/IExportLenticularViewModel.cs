/*
 * Contract for lenticular export. Its settings sit in an NGExportLenticularAssetsParameters held
 * in ExportParams, with FileLocation and PicsToExport beside it. ShowOptions and Export each take
 * the picture list as an argument.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.Models;

namespace Alsarel.UI.App.Module.Common.ViewModel.Export
{
    public interface IExportLenticularViewModel
    {
        IExportLenticularView View { get; set; }

        Object MyContext { get; set; }

        Boolean ExportImages { get; }

        String FileLocation { get; set; }

        NGExportLenticularAssetsParameters ExportParams { get; set; }

        ObservableCollection<IPicture> PicsToExport { get; set; }

        void Export(IList<IPicture> pics);

        void ShowOptions(IList<IPicture> pics);
    }
}
