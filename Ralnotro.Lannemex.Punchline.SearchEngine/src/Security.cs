/*
 * Signs a user in to the open API through the OAuth2 authorization-code flow and caches the
 * resulting token per login name. GetAccessToken first calls GetAuthCode, which posts the login
 * form and takes the code from the query of the response's URI. ContinueAccessToken then exchanges
 * that code for a token and stores it in AccessTokenInfosCache, which HasCachedAccessToken
 * consults. When the static Captcha value is set, it is appended to the login form. A cancelled
 * web request is rethrown as OperationCanceledException.
 */
using Ralnotro.Lannemex.Punchline.Https;
using Ralnotro.Lannemex.Punchline.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.SearchEngine
{
    public class Security
    {
        /// <summary>
        /// Returns true only when an entry exists, is not null, and expires no earlier than five
        /// minutes after the local DateTime.Now. A token with three minutes left therefore counts
        /// as absent.
        /// </summary>
        public static bool HasCachedAccessToken(string loginName)
        {
            AccessTokenInfo accessTokenInfo;
            if (AccessTokenInfosCache.TryGetValue(loginName, out accessTokenInfo))
            {
                if (accessTokenInfo != null)
                {
                    if (accessTokenInfo.AbsoluteExpiration >= DateTime.Now.AddMinutes(5))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Static dictionary keyed by user name. Each successful exchange overwrites the entry, and
        /// nothing here removes entries.
        /// </summary>
        public static Dictionary<string, AccessTokenInfo> AccessTokenInfosCache = new Dictionary<string, AccessTokenInfo>();

        /// <summary>
        /// A captcha answer entered by the user. When non-empty, GetAuthCode appends it to the
        /// login form as the captcha field.
        /// </summary>
        private static string _captcha;
        public static string Captcha
        {
            get { return _captcha; }
            set { _captcha = value; }
        }

        /// <summary>
        /// Exchanges authorizationCode for a token with a GET to the access-token endpoint, passing
        /// 60 as the timeout argument and the token's WaitHandle for cancellation. expires_in is
        /// cast to int and passed into AccessTokenInfo, together with the scope, the refresh token
        /// and the caller's credentials. The new AccessTokenInfo is cached under userName and then
        /// returned.
        /// </summary>
        public static AccessTokenInfo ContinueAccessToken(string apiKey, string apiSecret, string userName, string userPassword, CancellationToken token, string authorizationCode)
        {
            string url = String.Format("{0}?grant_type=authorization_code&code={1}&client_id={2}&client_secret={3}&redirect_uri=oob", UrlResource.AccessTokenBaseUrl, authorizationCode, apiKey, apiSecret);

            string result = Http.Get(url, 60, null, token.WaitHandle);

            JsonObject authorizationResultJo = JsonObject.Parse(result);

            AccessTokenInfo accessTokenInfo = new AccessTokenInfo(authorizationResultJo.GetString("access_token"), (int)authorizationResultJo.GetInt("expires_in"), authorizationResultJo.GetString("scope"), authorizationResultJo.GetString("refresh_token"), apiKey, apiSecret, userName, userPassword);

            AccessTokenInfosCache[userName] = accessTokenInfo;

            return accessTokenInfo;
        }

        /// <summary>
        /// A null or empty code becomes an AuthorizationException, which passes through the catch
        /// unchanged. A WebException with status RequestCanceled becomes
        /// OperationCanceledException, and other web errors are rethrown as they are.
        /// </summary>
        public static AccessTokenInfo GetAccessToken(string apiKey, string apiSecret, string userName, string userPassword, CancellationToken token)
        {
            try
            {
                string authorizationCode = GetAuthCode(apiKey, userName, userPassword, token);
                if (String.IsNullOrEmpty(authorizationCode))
                {
                    throw new AuthorizationException("Invalid user name or password/you didn't auth");
                }

                return ContinueAccessToken(apiKey, apiSecret, userName, userPassword, token, authorizationCode);
            }
            catch (WebException e)
            {
                if (e.Status == WebExceptionStatus.RequestCanceled)
                {
                    throw new OperationCanceledException("Get access token canceled");
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Only builds the browser authorization address for interactive sign-in; it sends no
        /// request.
        /// </summary>
        public static string GetAuthorizationUrl(string apiKey)
        {
            return string.Format("{0}?response_type=code&client_id={1}&redirect_uri=oob&scope=basic&display=dianjing&relogin=www.ralnotro.com", UrlResource.AuthBaseUrl, apiKey);
        }

        /// <summary>
        /// The user name and password are URL-encoded into the form body. The code is read from the
        /// query string of response.ResponseUri. If that parameter is absent, Get returns null, and
        /// GetAccessToken treats that as a failed login.
        /// </summary>
        public static string GetAuthCode(string apiKey, string userName, string userPassword, CancellationToken token)
        {
            try
            {
                string url = String.Format("{0}?response_type=code&client_id={1}&redirect_uri=oob&scope=basic&display=dianjing", UrlResource.AuthBaseUrl, apiKey);
                string referer = string.Format("https://openapi.360.cn/oauth2/authorize?response_type=code&client_id={0}&redirect_uri=oob&scope=basic&display=dianjing", apiKey);
                string postData = String.Format("client_id={0}&response_type=code&redirect_uri=oob&state=&scope=basic&display=dianjing&mid=&version=&DChannel=&type=qihoo&username={1}&password={2}{3}", apiKey, System.Web.HttpUtility.UrlEncode(userName), System.Web.HttpUtility.UrlEncode(userPassword), !String.IsNullOrEmpty(Captcha) ? String.Format("&captcha={0}", Captcha) : String.Empty);
                var postDateBytes = System.Text.Encoding.UTF8.GetBytes(postData);

                HttpWebResponse response = Https.Http.Req(url, "POST", postDateBytes, 60, null, token.WaitHandle, @"application/x-www-form-urlencoded", referer, true);

                string code = System.Web.HttpUtility.ParseQueryString(response.ResponseUri.Query).Get("code");
                // Closes the response once the code has been read from its URI.
                response.Close();

                return code;
            }
            catch (WebException e)
            {
                if (e.Status == WebExceptionStatus.RequestCanceled)
                {
                    throw new OperationCanceledException("Get access token canceled");
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// One shared Random supplies the number substituted into CaptchaUrlTemplate, so successive
        /// captcha URLs usually differ.
        /// </summary>
        private static System.Random _random = new Random();

        public static string GetCaptchaUrl()
        {
            return string.Format(UrlResource.CaptchaUrlTemplate, _random.Next());
        }
    }
}
