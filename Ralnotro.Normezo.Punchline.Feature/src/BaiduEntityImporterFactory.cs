/*
 * Maps an entity type to one of four importer instances. The instances are created once, when the
 * class is first used, and every caller shares them.
 */
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Normezo.Punchline.Feature
{
    public static class BaiduEntityImporterFactory
    {
        private static IBaiduEntityImporter campaignEntityImporter = new BaiduCampaignImporter();
        private static IBaiduEntityImporter adGroupEntityImporter = new BaiduAdGroupImporter();
        private static IBaiduEntityImporter adEntityImporter = new BaiduAdImporter();
        private static IBaiduEntityImporter keywordEntityImporter = new BaiduKeywordImporter();

        public static IBaiduEntityImporter GetImporter(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Campaign:
                    return campaignEntityImporter;
                case EntityType.AdGroup:
                    return adGroupEntityImporter;
                case EntityType.Ad:
                    return adEntityImporter;
                case EntityType.Keyword:
                    return keywordEntityImporter;
                default:
                    // EntityType.None or any other value throws here. MeasureEntityType never
                    // returns None, so Import only ever reaches the four handled cases.
                    throw new System.ArgumentException(string.Format("Entity type {0} is invalid", entityType));
            }
        }
    }
}
