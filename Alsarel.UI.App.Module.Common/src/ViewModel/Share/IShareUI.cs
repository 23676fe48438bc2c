using Alsarel.UI.Models;
using System.Collections.Generic;

namespace Alsarel.UI.App.Module.Common.ViewModel.Share
{
    /// <summary>
    /// Common sharing contract used by the share ViewModels for each online service.
    /// </summary>
    public interface IShareUI
    {
        /// <summary>
        /// Gets or sets the context by getters and setters.
        /// </summary>
        /// <remarks>
        /// Context is the object associating with the display information of this View.
        /// </remarks>
        object MyContext { get; set; }

        /// <summary>
        /// Shares the specified pictures.
        /// </summary>
        void Share(IList<IPicture> picsToShare);

        /// <summary>
        /// Upload the specified album.
        /// </summary>
        void ShareAlbum(IAlbum album);
    }
}
