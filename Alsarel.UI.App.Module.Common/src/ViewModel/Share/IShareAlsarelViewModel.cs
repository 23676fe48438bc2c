using Alsarel.UI.App.Module.Common.View.Share;

namespace Alsarel.UI.App.Module.Common.ViewModel.Share
{
    /// <summary>
    /// Interface for a ShareAlsarel ViewModel.
    /// </summary>
    public interface IShareAlsarelViewModel : IShareUI
    {                
        /// <summary>
        /// Sets the view to be associated with this viewmodel.
        /// </summary>
        IShareAlsarelView View { get; set; }
    }
}
