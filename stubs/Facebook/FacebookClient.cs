// Stands in for the Facebook SDK's FacebookClient: reads the result of a sign-in from the OAuth callback address.
using System;
using System.Collections.Generic;

namespace Facebook
{
    /// <summary>
    /// Reads a sign-in result from the query and fragment of a callback address. This stub keeps
    /// only the access token and error fields, so an address that carries only a code is not taken
    /// as a callback, unlike the Facebook SDK.
    /// </summary>
    public class FacebookClient
    {
        /// <summary>
        /// An address whose fragment or query carries "access_token" or "error" is a callback;
        /// any other address gives false and a null result.
        /// </summary>
        public bool TryParseOAuthCallbackUrl(Uri url, out FacebookOAuthResult facebookOAuthResult)
        {
            var values = new Dictionary<string, string>();
            AddParameters(url.Query, values);
            AddParameters(url.Fragment, values);

            string accessToken;
            string error;
            values.TryGetValue("access_token", out accessToken);
            values.TryGetValue("error", out error);
            if (accessToken == null && error == null)
            {
                facebookOAuthResult = null;
                return false;
            }

            string errorReason;
            string errorDescription;
            values.TryGetValue("error_reason", out errorReason);
            values.TryGetValue("error_description", out errorDescription);
            facebookOAuthResult = new FacebookOAuthResult
            {
                AccessToken = accessToken,
                ErrorReason = errorReason,
                ErrorDescription = errorDescription,
                IsSuccess = error == null
            };
            return true;
        }

        private static void AddParameters(string part, Dictionary<string, string> values)
        {
            foreach (string pair in part.TrimStart('?', '#').Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                {
                    values[Decode(pair.Substring(0, eq))] = Decode(pair.Substring(eq + 1));
                }
            }
        }

        private static string Decode(string value)
        {
            return Uri.UnescapeDataString(value.Replace('+', ' '));
        }
    }

    public class FacebookOAuthResult
    {
        public bool IsSuccess { get; internal set; }

        public string AccessToken { get; internal set; }

        public string ErrorReason { get; internal set; }

        public string ErrorDescription { get; internal set; }
    }
}
