/*
 * Contract holding the selected AppMode. A new context can arrive through UpdateContext as well as
 * through the MyContext setter.
 */
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.Models;
using System;


namespace Alsarel.UI.App.Module.Common.ViewModel
{
    public interface IAppViewModel
    {

         IAppView View { get; set; }

         Object MyContext { get; set; }

         AppMode SelectedMode { get; set; }

         void UpdateContext(Object newContext);

    }

}
