namespace Ralnotro.Lannemex.Punchline.UI
{
    using Ralnotro.Lannemex.Punchline.Entities;

    /// <summary>
    /// 新建实体的默认值：新建的推广组、关键词和创意处于启用状态，推广组出价为最低出价。
    /// 所属账户和上级的键由调用者随后设置。
    /// </summary>
    public static class NewEntityInitializer
    {
        public static void InitAdGroup(AdGroup adGroup)
        {
            adGroup.Status = AdGroupStatus.Enabled;
            adGroup.Price = EntityLimitation.AdGroupMinPrice;
        }

        public static void InitKeyword(Keyword keyword)
        {
            keyword.Status = KeywordStatus.Enabled;
        }

        public static void InitAd(Ad ad)
        {
            ad.Status = AdStatus.Enabled;
        }
    }
}
