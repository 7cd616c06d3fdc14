using System;

namespace Ralnotro.Lannemex.Punchline.SearchEngine
{
    /// <summary>
    /// The token reply of the sign-in (access_token, expires_in, scope, refresh_token) with the
    /// client id it was asked for; it expires expires_in seconds after the reply came.
    /// </summary>
    public class AccessTokenInfo
    {
        public AccessTokenInfo(string accessToken, int expiresIn, string scope, string refreshToken, string apiKey, string apiSecret, string userName, string userPassword)
        {
            AccessToken = accessToken;
            ApiKey = apiKey;
            AbsoluteExpiration = DateTime.Now.AddSeconds(expiresIn);
        }

        /// <summary>
        /// Sent as the "accessToken" header of every API call.
        /// </summary>
        public string AccessToken { get; private set; }

        /// <summary>
        /// The OAuth client id, sent as the "apiKey" header of every API call.
        /// </summary>
        public string ApiKey { get; private set; }

        public DateTime AbsoluteExpiration { get; private set; }
    }
}
