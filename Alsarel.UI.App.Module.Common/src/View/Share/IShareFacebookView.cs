using Alsarel.UI.App.Module.Common.ViewModel.Share;
using Alsarel.UI.Common.Interfaces;

namespace Alsarel.UI.App.Module.Common.View.Share
{
    /// <summary>
    /// Interface for View to share photos and stories to FaceBook.
    /// </summary>
    public interface IShareFacebookView : IPopupView
    {          
        /// <summary>
        /// Set ViewsModel and set DataContext.
        /// </summary>
        IShareFacebookViewModel ViewModel { get; set; }
    }
}
