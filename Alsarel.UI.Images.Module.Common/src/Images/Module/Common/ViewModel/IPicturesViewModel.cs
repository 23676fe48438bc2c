#region Namespaces

using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Models;
using LFWrapper;

#endregion

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    /// <summary>
    /// The full picture list and the filtered current list are kept separately.
    /// </summary>
    public interface IPicturesViewModel
    {
        IPicturesView View { get; set; }
        IObservableNativeCollection<IPicture> Pictures { get; set; }
        IObservableNativeCollection<IPicture> CurrentPictures { get; set; }
        IPictureList CurrentPicList { get; set; }
        IPicture CurrentPicture { get; set; }
        object MyContext { get; set; }
        string CurrentFilter { get; set; }
        /// <summary>
        /// Overlay display flag to show the user the sharing panel
        /// </summary>
        bool ShowSharePicker { get; set; }
        /// <summary>
        /// Overlay display flag to show the warning overlay
        /// </summary>
        bool ShowWarningView { get; set; }
             
        /// <summary>
        /// Loads the pictures that match the filter parameter.
        /// </summary>
        void LoadPictures(string filterParam);
        void ApplyFilter(string filterName);
        /// <summary>
        /// Update the MenuContext, which is the Picture that was selected to open the overlay menu.
        /// </summary>
        /// <param name="menuContext"></param>
        void UpdateMenuContext(IPicture menuContext);
        void ShowCurrentPicture(IPicture currPic);
    }
}
