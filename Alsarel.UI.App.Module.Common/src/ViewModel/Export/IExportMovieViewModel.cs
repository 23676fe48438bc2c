/*
 * Contract for movie export, with MovieParams holding the NGExportMovieParameters and FileLocation
 * holding the destination. Unlike Export, ShowOptions also takes a UIExportType alongside the
 * pictures.
 */
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.Models;
using System;
using System.Collections.Generic;


namespace Alsarel.UI.App.Module.Common.ViewModel.Export
{
    public interface IExportMovieViewModel
    {

             IExportMovieView View { get; set; }

            Object MyContext { get; set; }

         Boolean ExportMovies { get; }

         String FileLocation { get; set; }

         NGExportMovieParameters MovieParams { get; set; }

         void Export(IList<IPicture> pics);

         void ShowOptions(IList<IPicture> pics, UIExportType exportParams);
    }
}
