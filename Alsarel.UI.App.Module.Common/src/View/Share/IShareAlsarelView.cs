using Alsarel.UI.App.Module.Common.ViewModel.Share;
using Alsarel.UI.Common.Interfaces;

namespace Alsarel.UI.App.Module.Common.View.Share
{
    /// <summary>
    /// Interface for View to share photos and stories to Alsarel.
    /// </summary>
    public interface IShareAlsarelView : IPopupView
    {                     
        /// <summary>
        /// Set ViewsModel and set DataContext.
        /// </summary>
        IShareAlsarelViewModel ViewModel { get; set; }

        /// <summary>
        /// Shows or hides the help text on the Alsarel share screen.
        /// </summary>
        void UpdateHelpText(bool bShouldShow);
        /// <summary>
        /// Asks the view for the name to use for a new web story.
        /// </summary>
        string GetNewWebStoryName();
    }
}
