/*
 * A named playlist that holds its pictures in an observable, settable collection.
 */
using System.Collections.ObjectModel;

namespace Alsarel.UI.Models
{
    public interface IPlaylist2
    {
        string Name { get; set; }
        ObservableCollection<IPicture> Pictures { get; set; }
    }
}
