#region namespaces

using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Models;

#endregion //namespaces


namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    /// <summary>
    /// Contract used to hand an online album to its view model.
    /// </summary>
    public interface IWebAlbumViewModel
    {
        /// <summary>
        /// Property to access the MVVM View set
        /// </summary>
        IWebAlbumView View { get; set; }

        /// <summary>
        /// Property to access the current web album in focus
        /// </summary>
        IWebAlbum CurrentWebAlbum { get; set; }

        /// <summary>
        /// This is the context under which our ViewModel lives.  Used when duplicating to new windows.
        /// </summary>
        object MyContext { get; set; }

        /// <summary>
        /// Update the MenuContext, which is the Picture that was selected to open the overlay menu.
        /// </summary>
        /// <param name="webPicture"></param>
        void UpdateMenuContext(IWebPicture webPicture);
    }
}
