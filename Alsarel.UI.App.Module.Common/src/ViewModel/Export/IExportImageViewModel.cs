/*
 * Contract for exporting pictures. It holds the naming settings (FileName, FileLocation,
 * FilePrefix, SelectedPrefixOption and RenamingOption), the pictures in PicsToExport and the
 * UIExportType settings in ExportParams. The nested movie and lenticular export view models are
 * exposed through getter-only properties.
 */
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.Common;
using Alsarel.UI.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace Alsarel.UI.App.Module.Common.ViewModel.Export
{
    public interface IExportImageViewModel
    {

             IExportImageView View { get; set; }

         Object MyContext { get; set; }

         Boolean ExportImages { get; }

         String FileName { get; set; }


         String FileLocation { get; set; }


         String FilePrefix { get; set; }

         IList<String> ExportNames { get;}

         UIExportType ExportParams { get; set; }

         PrefixOption SelectedPrefixOption { get; set; }

         ObservableCollection<IPicture> PicsToExport { get; set; }

         ExportWarningOption RenamingOption { get; set; }

         IExportMovieViewModel ExportMovieOptions { get; }

         IExportLenticularViewModel ExportLenticularOptions { get; }

        void Export(IList<IPicture> pics);
    }

    /// <summary>
    /// The two values SelectedPrefixOption can take.
    /// </summary>
    public enum PrefixOption { UseOriginal, UsePrefix }
}
