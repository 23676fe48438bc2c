using Alsarel.UI.App.Module.Common.View.Share;


namespace Alsarel.UI.App.Module.Common.ViewModel.Share
{
    /// <summary>
    /// Interface for a ShareFacebook ViewModel.
    /// </summary>
    public interface IShareFacebookViewModel : IShareUI
    {                
        /// <summary>
        /// Sets the view to be associated with this viewmodel.
        /// </summary>
        IShareFacebookView View { get; set; }
    }
}
