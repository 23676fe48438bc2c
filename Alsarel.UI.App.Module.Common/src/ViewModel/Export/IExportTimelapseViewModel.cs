/*
 * Contract for timelapse export. Its movie settings are split into separate properties
 * (ExportType, RenderQuality, Compression and OutputSize), plus FileLocation. It keeps the
 * pictures in PicsToExport and a single CurrentPicture, and ExportMovie has only a getter.
 */
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.Common;
using Alsarel.UI.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LFWrapper;


namespace Alsarel.UI.App.Module.Common.ViewModel.Export
{
    public interface IExportTimelapseViewModel
    {
            IExportTimelapseView View { get; set; }

        Object MyContext { get; set; }

         Boolean ExportMovie { get; }

         String FileLocation { get; set; }

         NGExportType ExportType { get; set; }

         NGMovieRenderQuality RenderQuality { get; set; }

         NGMovieCompression Compression { get; set; }

         NGMovieOutputSize OutputSize { get; set; }

         ObservableCollection<IPicture> PicsToExport { get; set; }

         IPicture CurrentPicture { get; set; }

        void Export(IList<IPicture> pics);
    }
}
