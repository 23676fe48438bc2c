/*
 * Contract whose ShowMeta takes one picture, with the colorProfile string passed to it separately.
 */
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.Models;
using System;


namespace Alsarel.UI.App.Module.Common.ViewModel
{
    public interface IPictureMetadataViewModel
    {

         IPictureMetadataView View { get; set; }

            Object MyContext { get; set; }

        void ShowMeta(IPicture pic, String colorProfile);

    }
}
