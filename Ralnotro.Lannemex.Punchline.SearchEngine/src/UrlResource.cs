using System.Configuration;

namespace Ralnotro.Lannemex.Punchline.SearchEngine
{
    /// <summary>
    /// Endpoint addresses of the open API sign-in; the appSettings of the same names replace the
    /// defaults.
    /// </summary>
    public static class UrlResource
    {
        /// <summary>
        /// 用户个人登陆入口地址
        /// </summary>
        public static readonly string AuthBaseUrl = ConfigurationManager.AppSettings["AuthBaseUrl"] ?? "https://openapi.360.cn/oauth2/authorize";

        /// <summary>
        /// AccessToken 请求地址
        /// </summary>
        public static readonly string AccessTokenBaseUrl = ConfigurationManager.AppSettings["AccessTokenBaseUrl"] ?? "https://openapi.360.cn/oauth2/access_token";

        /// <summary>
        /// {0} takes the random number from GetCaptchaUrl.
        /// </summary>
        public static readonly string CaptchaUrlTemplate = ConfigurationManager.AppSettings["CaptchaUrlTemplate"] ?? "https://captcha.360.cn/image.php?app=i360&r={0}";
    }
}
