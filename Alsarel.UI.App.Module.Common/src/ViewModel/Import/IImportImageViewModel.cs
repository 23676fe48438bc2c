/*
 * Contract for importing images, paired both ways with IImportImageView. Import takes no
 * arguments, so the Files list, InputDirectory and ImportParams it needs must already be set on
 * the object.
 */
using Alsarel.UI.App.Module.Common.View.Import;
using Alsarel.UI.Models;
using System;
using System.Collections.Generic;


namespace Alsarel.UI.App.Module.Common.ViewModel.Import
{
    public interface IImportImageViewModel
    {
       
          IImportImageView View { get; set; }

            Object MyContext { get; set; }

        Boolean ImportImages { get; }


         IList<String> Files { get; set; }


         String InputDirectory { get; set; }

         UIImportType ImportParams { get; set; }

        
         void Import();
    }
}
