using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Alsarel.UI.App.Module.Common.ViewModel.Share
{
    /// <summary>
    /// Signs requests to the 500px API with OAuth 1.0a (HMAC-SHA1) for the consumer and the access
    /// token of the signed-in user.
    /// </summary>
    public class OAuthHelper
    {
        string _consumerKey;
        string _consumerSecret;

        public OAuthHelper(string consumerKey, string consumerSecret)
        {
            _consumerKey = consumerKey;
            _consumerSecret = consumerSecret;
        }

        public string AccessToken { get; set; }

        public string AccessTokenSecret { get; set; }

        /// <summary>
        /// Gives the parameter list that follows "Authorization: OAuth " for a GET of url with the
        /// query queryParams ("name=value" pairs joined by '&amp;', or empty).
        /// </summary>
        public string GetOAuthData(string url, string queryParams)
        {
            var oauth = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { "oauth_consumer_key", _consumerKey },
                { "oauth_nonce", Guid.NewGuid().ToString("N") },
                { "oauth_signature_method", "HMAC-SHA1" },
                { "oauth_timestamp", ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString() },
                { "oauth_token", AccessToken ?? string.Empty },
                { "oauth_version", "1.0" }
            };

            // The signature covers the OAuth and the query parameters, encoded and sorted by name,
            // then by value.
            var all = oauth.Select(p => new KeyValuePair<string, string>(Escape(p.Key), Escape(p.Value))).ToList();
            if (!string.IsNullOrWhiteSpace(queryParams))
            {
                foreach (string pair in queryParams.Split('&'))
                {
                    string[] nameValue = pair.Split(new[] { '=' }, 2);
                    all.Add(new KeyValuePair<string, string>(Escape(Uri.UnescapeDataString(nameValue[0])),
                        Escape(nameValue.Length > 1 ? Uri.UnescapeDataString(nameValue[1]) : string.Empty)));
                }
            }
            string parameters = string.Join("&", all.OrderBy(p => p.Key, StringComparer.Ordinal)
                .ThenBy(p => p.Value, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value));

            string baseString = "GET&" + Escape(url) + "&" + Escape(parameters);
            string key = Escape(_consumerSecret) + "&" + Escape(AccessTokenSecret ?? string.Empty);
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(key)))
            {
                oauth.Add("oauth_signature", Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString))));
            }

            return string.Join(", ", oauth.Select(p => string.Format("{0}=\"{1}\"", p.Key, Escape(p.Value))));
        }

        static string Escape(string value)
        {
            return Uri.EscapeDataString(value);
        }
    }
}
