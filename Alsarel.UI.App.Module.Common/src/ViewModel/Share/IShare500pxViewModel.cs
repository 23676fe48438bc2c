using Alsarel.UI.App.Module.Common.View.Share;

namespace Alsarel.UI.App.Module.Common.ViewModel.Share
{
    /// <summary>
    /// Interface for a Share500px ViewModel.
    /// </summary>
    public interface IShare500pxViewModel : IShareUI
    {                
        /// <summary>
        /// Sets the view to be associated with this viewmodel.
        /// </summary>
        IShare500pxView View { get; set; }
    }
}
