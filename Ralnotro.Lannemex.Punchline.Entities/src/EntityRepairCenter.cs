namespace Ralnotro.Lannemex.Punchline.Entities
{
    public static class EntityRepairCenter
    {
        public const string DefaultUrlPrefix = "http://";

        public static string RepairUrl(string url)
        {
            return string.Format("{0}{1}", DefaultUrlPrefix, url);
        }
    }
}
