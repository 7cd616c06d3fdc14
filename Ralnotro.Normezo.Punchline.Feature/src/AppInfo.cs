/*
 * Holds an app ID and a URL as plain get/set string properties, each null until assigned.
 */
namespace Ralnotro.Normezo.Punchline.Feature
{
    public class AppInfo
    {
        string _AppID;

        public string AppID
        {
            get { return _AppID; }
            set { _AppID = value; }
        }

        string _Url;

        public string Url
        {
            get { return _Url; }
            set { _Url = value; }
        }
    }
}
