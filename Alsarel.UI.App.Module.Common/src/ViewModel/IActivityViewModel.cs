/*
 * Contract pairing an IActivityView with a settable HasActivity flag, a context object and a Close
 * action.
 */
using Alsarel.UI.App.Module.Common.View;
using System;


namespace Alsarel.UI.App.Module.Common.ViewModel
{
    public interface IActivityViewModel
    {

         IActivityView View { get; set; }

         Boolean HasActivity { get; set; }

             Object MyContext { get; set; }

         void Close();

    }
}
