/*
 * Receives a list of pictures to paste along with their source album.
 */
using System.Collections.Generic;


namespace Alsarel.UI.Models
{
    public interface IPasteContext
    {
      void Paste(IList<IPicture> clipPics, IAlbum sourceAlbum);        
    }
}
