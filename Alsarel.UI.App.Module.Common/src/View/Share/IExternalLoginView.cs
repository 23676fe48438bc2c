using System.Windows;
using Alsarel.UI.App.Module.Common.ViewModel.Share;

namespace Alsarel.UI.App.Module.Common.View.Share
{
    /// <summary>
    /// Interface for View to login to external web sites.
    /// </summary>
    public interface IExternalLoginView
    {         
        /// <summary>
        /// Set ViewsModel and set DataContext.
        /// </summary>
        IExternalLoginViewModel ViewModel { get; set; }
    }
}
