/*
 * Offers select-all and unselect-all commands next to an observable, settable collection of
 * selected pictures.
 */
using System.Collections.ObjectModel;

namespace Alsarel.UI.Models
{
    public interface IPictureContainer
    {
        void SelectAll();

        void UnSelectAll();

        ObservableCollection<IPicture> SelectedPics { get; set; }
    }
}
