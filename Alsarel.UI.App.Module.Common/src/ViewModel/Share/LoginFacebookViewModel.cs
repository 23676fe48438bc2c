/*
 * View model for a 640×480 Facebook login window that lets the Facebook SDK decide whether each
 * navigated URI is an OAuth callback. ParseResponse stores the access token on success. A true
 * return means the flow finished, and LoginResult separates success from a returned error.
 */
using System;
using Facebook;

namespace Alsarel.UI.App.Module.Common.ViewModel.Share
{
    public class LoginFacebookViewModel : ILoginFacebookViewModel
    {

        #region UIMeasures

        public double WindowHeight
        {
            get { return 480; }
        }

        public double WindowWidth
        {
            get { return 640; }
        }
        #endregion

        #region IExternalLoginViewModel Members

        public string AccessToken
        {
            get;
            set;
        }

        public string LoginUri
        {
            get;
            set;
        }

        public bool LoginResult
        {
            get;
            set;
        }

        public bool ParseResponse(Uri response)
        {
            var status = false;

            try
            {
                var oauth = new FacebookClient();
                FacebookOAuthResult oauthResult;

                // TryParseOAuthCallbackUrl returns false for ordinary pages within the login flow,
                // so status stays false and the caller keeps waiting.
                if (oauth.TryParseOAuthCallbackUrl(response, out oauthResult))
                {
                    if (oauthResult.IsSuccess)
                    {
                        var accessToken = oauthResult.AccessToken;

                        AccessToken = accessToken;
                        LoginResult = true;
                        status = true;
                    }
                    else
                    {
                        var errorDescription = oauthResult.ErrorDescription;
                        var errorReason = oauthResult.ErrorReason;
                        // An error callback still ends the flow: status becomes true while
                        // LoginResult is false.
                        LoginResult = false;
                        status = true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return status;
        }

        #endregion
    }
}
