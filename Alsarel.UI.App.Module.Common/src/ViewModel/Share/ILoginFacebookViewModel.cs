namespace Alsarel.UI.App.Module.Common.ViewModel.Share
{
    /// <summary>
    /// Interface for login ViewModel for Facebook.
    /// </summary>
    public interface ILoginFacebookViewModel : IExternalLoginViewModel
    {
        /// <summary>
        /// Gets or sets the access token.
        /// </summary>
        string AccessToken { get; set; }
    }
}
