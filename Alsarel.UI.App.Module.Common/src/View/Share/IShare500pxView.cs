using Alsarel.UI.App.Module.Common.ViewModel.Share;
using Alsarel.UI.Common.Interfaces;

namespace Alsarel.UI.App.Module.Common.View.Share
{
    /// <summary>
    /// Interface for View to share photos to 500px.
    /// </summary>
    public interface IShare500pxView : IPopupView
    {          
        /// <summary>
        /// Set ViewsModel and set DataContext.
        /// </summary>
        IShare500pxViewModel ViewModel { get; set; }
    }
}
