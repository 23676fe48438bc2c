namespace Alsarel.UI.App.Module.Common.ViewModel.Share
{
    /// <summary>
    /// Interface for login ViewModel for 500px.
    /// </summary>
    public interface ILogin500pxViewModel : IExternalLoginViewModel
    {
        /// <summary>
        /// Gets or sets the access token.
        /// </summary>
        string AccessToken { get; set; }

        /// <summary>
        /// Gets or sets the access token secret.
        /// </summary>
        string AccessTokenSecret { get; set; }
    }
}
