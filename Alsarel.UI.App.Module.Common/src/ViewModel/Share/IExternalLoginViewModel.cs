using Alsarel.UI.App.Module.Common.View.Share;
using System;

namespace Alsarel.UI.App.Module.Common.ViewModel.Share
{
    /// <summary>
    /// Interface for a External Login ViewModel.
    /// </summary>
    public interface IExternalLoginViewModel
    {                      
        /// <summary>
        /// Gets and sets the login uri.
        /// </summary>
        String LoginUri { get; set; }

        /// <summary>
        /// Gets and sets the login result.
        /// </summary>
        Boolean LoginResult { get; set; }

        /// <summary>
        /// Gets the window's height.
        /// </summary>
        Double WindowHeight { get; }

        /// <summary>
        /// Gets the windows's width.
        /// </summary>
        Double WindowWidth { get; }

        /// <summary>
        /// Parses the response to get the access token.
        /// </summary>
        Boolean ParseResponse(Uri response);               
    }
}
