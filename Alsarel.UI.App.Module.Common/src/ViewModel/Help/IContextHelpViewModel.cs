using Alsarel.UI.App.Module.Common.View.Help;
using System;


namespace Alsarel.UI.App.Module.Common.ViewModel.Help
{
   /// <summary>
   /// Contract for the context help screen bound to MyContext.
   /// </summary>
   public interface IContextHelpViewModel
   {
        IContextHelpView View { get; set; }

        Object MyContext { get; set; }
    }


   /// <summary>
   /// The page whose context help is asked for, carried as the payload of AppShowContextHelpEvent.
   /// </summary>
   public enum ContextHelpPage { PicturePage, LibraryPage }
}
