/*
 * Contract pairing an INotificationsView with a context object and a settable NewNotices count.
 */
using Alsarel.UI.App.Module.Common.View;
using System;


namespace Alsarel.UI.App.Module.Common.ViewModel
{
    public interface INotificationsViewModel
    {

         INotificationsView View { get; set; }

            Object MyContext { get; set; }

         Int32 NewNotices { get; set; }

    }
}
