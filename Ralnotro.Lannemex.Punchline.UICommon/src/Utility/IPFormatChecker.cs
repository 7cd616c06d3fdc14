using System.Text.RegularExpressions;

namespace Ralnotro.Lannemex.Punchline.UICommon.Utility
{
   public static  class  IPFormatChecker
    {     
        static string _pattrn = @"^(?<First>2[0-4]\d|25[0-5]|[01]?\d\d?)\.(?<Second>2[0-4]\d|25[0-5]|[01]?\d\d?)\.(?<Third>2[0-4]\d|25[0-5]|[01]?\d\d?)\.(?<Fourth>2[0-4]\d|25[0-5]|[01]?\d\d?|\*)$";

        public static bool CheckIP(string ip)
        {
            // A null ip makes Regex.IsMatch throw ArgumentNullException.
            if (Regex.IsMatch(ip, _pattrn))
            {
                return true;
            }
            else
            {
                return false;
            }

        }
    }
}
