/*
 * Carries upload progress for an event: one progress object per entity type, plus the current
 * upload stage and entity type.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using System;
using System.Collections.Generic;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    public class UploadProcessingEventArgs : EventArgs
    {
        /// <summary>
        /// Maps each of the five entity types to the same objects the properties below return, so
        /// an update made through either path shows in the other. The map holds the instances
        /// present at construction, so assigning a property later changes the property only.
        /// </summary>
        internal Dictionary<EntityType, UploadProgress> UploadProgresses { get; set; }

        private UploadProgress accountUploadProgress = new UploadProgress();
        public UploadProgress AccountUploadProgress
        {
            get { return accountUploadProgress; }
            set { accountUploadProgress = value; }
        }

        private UploadProgress campaignUploadProgress = new UploadProgress();
        public UploadProgress CampaignUploadProgress
        {
            get { return campaignUploadProgress; }
            set { campaignUploadProgress = value; }
        }

        private UploadProgress adGroupUploadProgress = new UploadProgress();
        public UploadProgress AdGroupUploadProgress
        {
            get { return adGroupUploadProgress; }
            set { adGroupUploadProgress = value; }
        }

        private UploadProgress adUploadProgress = new UploadProgress();
        public UploadProgress AdUploadProgress
        {
            get { return adUploadProgress; }
            set { adUploadProgress = value; }
        }

        private UploadProgress keywordUploadProgress = new UploadProgress();
        public UploadProgress KeywordUploadProgress
        {
            get { return keywordUploadProgress; }
            set { keywordUploadProgress = value; }
        }

        /// <summary>
        /// Only Account, Campaign, AdGroup, Ad and Keyword get entries, and looking up another type
        /// with the indexer throws KeyNotFoundException. Field initializers run before this body,
        /// so the objects added here already exist.
        /// </summary>
        public UploadProcessingEventArgs()
        {
            this.UploadProgresses = new Dictionary<EntityType, UploadProgress>();
            this.UploadProgresses.Add(EntityType.Account, this.accountUploadProgress);
            this.UploadProgresses.Add(EntityType.Campaign, this.campaignUploadProgress);
            this.UploadProgresses.Add(EntityType.AdGroup, this.adGroupUploadProgress);
            this.UploadProgresses.Add(EntityType.Ad, this.adUploadProgress);
            this.UploadProgresses.Add(EntityType.Keyword, this.keywordUploadProgress);
        }

        private UploadStageType stage;
        public UploadStageType UploadStage
        {
            get { return stage; }
            set { stage = value; }
        }

        private EntityType entityType;
        public EntityType EntityType
        {
            get { return entityType; }
            set { entityType = value; }
        }
    }
}
