/*
 * Contract for the import-images view. It is paired both ways with IImportImageViewModel, whose
 * View property points back to it.
 */
using Alsarel.UI.App.Module.Common.ViewModel.Import;
using System;


namespace Alsarel.UI.App.Module.Common.View.Import
{
    public interface IImportImageView
    {
       
         IImportImageViewModel ViewModel { get; set; }
       
         void CloseView();
       
         bool ShowView(Object MyContext);
    }

}
