using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.App.Module.Common.ViewModel.Share;


namespace Alsarel.UI.App.Module.Common.ViewModel
{
    /// <summary>
    /// Interface for a SharePicsViewModel.
    /// This interface is implemented on all ViewModels that are capable of sharing one or more pictures.
    /// </summary>
    public interface ISharePicsViewModel : IShareUI
    {
        /// <summary>
        /// Sets the view to be associated with this viewmodel.
        /// </summary>
        ISharePicsView View { get; set; }
  
    }
}
