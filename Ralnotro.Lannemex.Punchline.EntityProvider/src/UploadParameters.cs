/*
 * Holds per-entity-type options for uploads and the result of parsing one file entry. Each
 * UploadParameters subclass carries the parent keys its entity type needs, and Count returns a
 * fixed number: 0 for campaigns, 1 for ad groups, which carry a campaign key, and 2 for ads, which
 * carry campaign and ad group keys. EntityResult ties a parsed Entry to the entity built from it
 * and its position in the file.
 */
using Ralnotro.FileParser;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntityProvider
{
    public abstract class UploadParameters
    {
        public abstract int Count { get; }
    }

    public class AdGroupUploadParameter : UploadParameters
    {
        /// <summary>
        /// 广告组所属计划
        /// </summary>
        public int CampaignKey { get; set; }

        public override int Count
        {
            get { return 1; }
        }
    }

    public class AdUploadParameter : UploadParameters
    {
        public bool IsAdd { get; set; }

        public bool HasParent { get; set; }

        /// <summary>
        /// 计划key
        /// </summary>
        public int CampaignKey { get; set; }

        /// <summary>
        /// 广告所属广告组
        /// </summary>
        public int AdGroupKey { get; set; }

        public override int Count
        {
            get { return 2; }
        }
    }

    /// <summary>
    /// Carries no keys; CampaignEntityProvider.ProcessDuplicate creates a fresh instance for each
    /// GetExists call.
    /// </summary>
    public class CampaignUploadParameter : UploadParameters
    {
        public override int Count
        {
            get { return 0; }
        }
    }

    public class EntityResult
    {
        /// <summary>
        /// 在文件中的位置
        /// </summary>
        public int Position { get; set; }

        public string Origin { get; set; }

        public IEntity Entity { get; set; }

        public Entry Entry { get; set; }
    }
}
