/*
 * Appends a URL-encoded name=value pair to a string, always joined with an ampersand.
 */
using System.Web;

namespace Ralnotro.Lannemex.Punchline.Https
{
    public static class UrlExtesion
    {
        public static string AddParameter(this string str,string paramName,object paramValue)
        {
            // Example: "a".AddParameter("q", "x y") gives "a&q=x+y".
            return string.Format("{0}&{1}={2}", str, paramName, HttpUtility.UrlEncode(paramValue.ToString()));
        }
    }
}
