using Alsarel.UI.Models;

namespace Alsarel.UI.Common.Interfaces
{
    /// <summary>
    /// An album as shown in the album grid; AlbumCover implements it.
    /// </summary>
    public interface IAlbumCover
    {
        IAlbum CurrentAlbum { get; set; }
    }
}
