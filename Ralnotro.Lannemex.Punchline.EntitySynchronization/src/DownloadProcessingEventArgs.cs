/*
 * Carries download progress to event handlers. It keeps one SynchronizationProgress per entity
 * type, reachable through named properties and through an internal dictionary keyed by EntityType.
 * It also holds the current stage and the entity type being worked on.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using System;
using System.Collections.Generic;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    /// <summary>
    /// 下载过程事件参数：当前阶段、当前实体类型和每种实体的下载进度
    /// </summary>
    public class DownloadProcessingEventArgs : EventArgs
    {
        /// <summary>
        /// Filled by the constructor with the same objects the named properties hold, so a progress
        /// updated through a key also shows through the matching property.
        /// </summary>
        internal Dictionary<EntityType, SynchronizationProgress> DownloadProgresses { get; set; }

        private SynchronizationProgress accountDownloadProgress = new SynchronizationProgress();
        public SynchronizationProgress AccountDownloadProgress
        {
            get { return accountDownloadProgress; }
            set { accountDownloadProgress = value; }
        }

        private SynchronizationProgress campaignDownloadProgress = new SynchronizationProgress();
        public SynchronizationProgress CampaignDownloadProgress
        {
            get { return campaignDownloadProgress; }
            set { campaignDownloadProgress = value; }
        }

        private SynchronizationProgress adGroupDownloadProgress = new SynchronizationProgress();
        public SynchronizationProgress AdGroupDownloadProgress
        {
            get { return adGroupDownloadProgress; }
            set { adGroupDownloadProgress = value; }
        }

        private SynchronizationProgress adDownloadProgress = new SynchronizationProgress();
        public SynchronizationProgress AdDownloadProgress
        {
            get { return adDownloadProgress; }
            set { adDownloadProgress = value; }
        }

        private SynchronizationProgress keywordDownloadProgress = new SynchronizationProgress();
        public SynchronizationProgress KeywordDownloadProgress
        {
            get { return keywordDownloadProgress; }
            set { keywordDownloadProgress = value; }
        }

        /// <summary>
        /// Field initializers run before this body, so each progress object already exists when it
        /// is added. If a property setter later replaces one, the dictionary still holds the object
        /// it was built with.
        /// </summary>
        public DownloadProcessingEventArgs()
        {
            this.DownloadProgresses = new Dictionary<EntityType, SynchronizationProgress>();
            this.DownloadProgresses.Add(EntityType.Account, this.accountDownloadProgress);
            this.DownloadProgresses.Add(EntityType.Campaign, this.campaignDownloadProgress);
            this.DownloadProgresses.Add(EntityType.AdGroup, this.adGroupDownloadProgress);
            this.DownloadProgresses.Add(EntityType.Ad, this.adDownloadProgress);
            this.DownloadProgresses.Add(EntityType.Keyword, this.keywordDownloadProgress);
        }

        /// <summary>
        /// Holds default(DownloadStageType), the value 0, until it is set.
        /// </summary>
        private DownloadStageType stage;
        public DownloadStageType DownloadStage
        {
            get { return stage; }
            set { stage = value; }
        }

        /// <summary>
        /// Holds default(EntityType), the value 0, until it is set.
        /// </summary>
        private EntityType entityType;
        public EntityType EntityType
        {
            get { return entityType; }
            set { entityType = value; }
        }
    }
}
