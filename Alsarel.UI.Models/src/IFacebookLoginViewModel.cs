/*
 * Holds two settable strings, a Facebook login URI and a Facebook token.
 */
namespace Alsarel.UI.Models
{
    public interface IFacebookLoginViewModel
    {
        string FacebookLoginUri { get; set; }
        string FacebookToken { get; set; }
    }
}
