/*
 * View model for a fixed 1200×600 500px login window that inspects each navigated URI for an OAuth
 * callback. ParseResponse reads the query string, fills AccessToken and AccessTokenSecret, and
 * sets LoginResult. A true return means the URI ended the login, either by success or by cancel,
 * and LoginResult tells which.
 */
using System;

namespace Alsarel.UI.App.Module.Common.ViewModel.Share
{
    public class Login500pxViewModel : ILogin500pxViewModel
    {
        #region UIMeasures

        public double WindowHeight
        {
            get { return 600; }
        }

        public double WindowWidth
        {
            get { return 1200; }
        }
        #endregion

        #region IExternalLoginViewModel Members

        public string AccessToken
        {
            get;
            set;
        }

        public string AccessTokenSecret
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

        /// <summary>
        /// Returns false for a URI that is neither a token callback nor a cancel. It also returns
        /// false when any step throws, because the catch swallows the exception and status keeps
        /// its initial false.
        /// </summary>
        public bool ParseResponse(Uri response)
        {
            var status = false;

            try
            {
                var accessInfoResponse = response.Query;

                if (!string.IsNullOrWhiteSpace(accessInfoResponse) &&
                    accessInfoResponse.Contains("oauth_token") && accessInfoResponse.Contains("oauth_token_secret"))
                {
                    // Example: "?oauth_token=abc&oauth_token_secret=xyz" becomes two pairs, giving
                    // AccessToken "abc" and AccessTokenSecret "xyz". Values are read by position,
                    // so the token pair must come first.
                    accessInfoResponse = accessInfoResponse.Replace("?", "");
                    var tokenResponseCollection = accessInfoResponse.Split('&');
                    var tokenInfo = tokenResponseCollection[0].Split('=');
                    AccessToken = tokenInfo[1];

                    tokenInfo = tokenResponseCollection[1].Split('=');
                    AccessTokenSecret = tokenInfo[1];

                    LoginResult = true;
                    status = true;
                }
                else if (string.IsNullOrWhiteSpace(accessInfoResponse) && response.ToString()
                                                                                 .Contains("authorize"))
                {
                    // Canceled
                    LoginResult = false;
                    // Reported as handled only when the query is empty and the URI text contains
                    // "authorize".
                    status = true;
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
