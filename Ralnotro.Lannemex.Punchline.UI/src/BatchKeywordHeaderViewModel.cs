/*
 * View model for the keyword batch header, which switches between two input layouts according to
 * the inherited IsInputParents flag. When parents are typed in, each row carries campaign and ad
 * group names. Otherwise the user picks a campaign and ad group from bound lists. Construction
 * builds both format descriptions and starts the campaign load. Choosing a campaign triggers an ad
 * group load for its Key, and the query-completed overrides refill the bound collections. Validate
 * then checks that the chosen layout has what it needs.
 */
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class BatchKeywordHeaderViewModel : BatchHeaderViewModel
    {
        public BatchKeywordHeaderViewModel()
        {
            // Field initializers run before the constructor body, so both property lists are
            // already filled here; each description is computed once and stored in a readonly
            // field.
            _formatDescriptionWithParents = GenerateFotmatString(_proeprtyItemsWithParents);
            _formatDescriptionWithoutParents = GenerateFotmatString(_proeprtyItemsWithoutParents);
            LoadCampaigns();
        }

        #region Property items

        /// <summary>
        /// Column layout when parent names are not typed in: keyword fields only, with just the
        /// keyword name required, in the same order as the values in _formatExampleWithoutParents.
        /// </summary>
        private readonly List<BatchOperationHeaderPropertyItem> _proeprtyItemsWithoutParents = new List<BatchOperationHeaderPropertyItem>()
                                                                               {
                                                                                   new BatchOperationHeaderPropertyItem(FieldMetadata.KEYWORDNAME, true),
                                                                                   new BatchOperationHeaderPropertyItem(FieldMetadata.KEYWORDMATCHTYPE),
                                                                                   new BatchOperationHeaderPropertyItem(FieldMetadata.KEYWORDPRICE),
                                                                                   new BatchOperationHeaderPropertyItem(FieldMetadata.KEYWORDDESTINATIONURL),
                                                                                   new BatchOperationHeaderPropertyItem(FieldMetadata.KEYWORDSTATUS),
                                                                               };

        /// <summary>
        /// Column layout when parent names are typed in: campaign and ad group names come first,
        /// and those two plus the keyword name are required.
        /// </summary>
        private readonly List<BatchOperationHeaderPropertyItem> _proeprtyItemsWithParents = new List<BatchOperationHeaderPropertyItem>()
                                                                               {
                                                                                   new BatchOperationHeaderPropertyItem(FieldMetadata.PARENT_PARENTCAMPAIGNNAME, true),
                                                                                   new BatchOperationHeaderPropertyItem(FieldMetadata.PARENT_PARENTADGROUPNAME, true),
                                                                                   new BatchOperationHeaderPropertyItem(FieldMetadata.KEYWORDNAME, true),
                                                                                   new BatchOperationHeaderPropertyItem(FieldMetadata.KEYWORDMATCHTYPE),
                                                                                   new BatchOperationHeaderPropertyItem(FieldMetadata.KEYWORDPRICE),
                                                                                   new BatchOperationHeaderPropertyItem(FieldMetadata.KEYWORDDESTINATIONURL),
                                                                                   new BatchOperationHeaderPropertyItem(FieldMetadata.KEYWORDSTATUS),
                                                                               };

        private readonly string _formatDescriptionWithoutParents;
        private readonly string _formatDescriptionWithParents;

        /// <summary>
        /// The example strings are tab-separated, one value per column in list order: five values
        /// for the layout without parents and seven for the layout with parents.
        /// </summary>
        private readonly string _formatExampleWithoutParents = "示例：北京买手机\t广泛\t1\twww.example.com\t启用";
        private readonly string _formatExampleWithParents = "示例：华北\t北京地区\t北京买手机\t广泛\t1\twww.example.com\t启用";

        #endregion

        #region Binding

        private readonly ObservableCollection<CampaignObject> _campaigns = new ObservableCollection<CampaignObject>();
        private readonly ObservableCollection<AdGroupObject> _adGroups = new ObservableCollection<AdGroupObject>();

        public ObservableCollection<CampaignObject> Campaigns
        {
            get { return _campaigns; }
        }

        public ObservableCollection<AdGroupObject> AdGroups
        {
            get { return _adGroups; }
        }

        private CampaignObject _selectedCampaign = null;

        /// <summary>
        /// The equality check skips notification and the ad group reload when the same campaign is
        /// set again.
        /// </summary>
        public CampaignObject SelectedCampaign
        {
            get { return _selectedCampaign; }
            set
            {
                if (_selectedCampaign != value)
                {
                    _selectedCampaign = value;
                    OnPropertyChanged("SelectedCampaign");
                    OnSelectedCampaignChanged();
                }
            }
        }

        /// <summary>
        /// Setting the campaign to null loads nothing, so AdGroups and SelectedAdGroup keep the
        /// values from the previous campaign.
        /// </summary>
        private void OnSelectedCampaignChanged()
        {
            if (_selectedCampaign != null)
                LoadAdGroups(_selectedCampaign.Key);
        }

        private AdGroupObject _selectedAdGroup = null;

        public AdGroupObject SelectedAdGroup
        {
            get { return _selectedAdGroup; }
            set
            {
                if (_selectedAdGroup != value)
                {
                    _selectedAdGroup = value;
                    OnPropertyChanged("SelectedAdGroup");
                }
            }
        }

        public override string FormatDescription
        {
            // Chooses between the two descriptions built in the constructor, so the shown format
            // follows IsInputParents.
            get { return IsInputParents ? _formatDescriptionWithParents : _formatDescriptionWithoutParents; }
        }

        public override string FormatExample
        {
            get { return IsInputParents ? _formatExampleWithParents : _formatExampleWithoutParents; }
        }

        #endregion

        #region Implements

        protected override void OnCampaignQueryCompleted(DistributeQueryResult result)
        {
            // Clearing first makes each result replace the list rather than append to it; a null
            // result or a null entity list leaves Campaigns empty.
            Campaigns.Clear();
            if (result != null && result.EntityObjects != null)
            {
                foreach (var t in result.EntityObjects)
                {
                    Campaigns.Add(t as CampaignObject);
                }
            }

        }

        protected override void OnAdGroupQueryCompleted(DistributeQueryResult result)
        {
            // Same replace-on-result rule as for campaigns, so switching campaigns discards the
            // previous campaign's ad groups once the new query completes.
            AdGroups.Clear();
            if (result != null && result.EntityObjects != null)
            {
                foreach (var t in result.EntityObjects)
                {
                    AdGroups.Add(t as AdGroupObject);
                }
            }
        }

        #endregion

        /// <summary>
        /// Typed-in parents are always accepted; otherwise both a campaign and an ad group must be
        /// selected, since rows then carry no parent names.
        /// </summary>
        public override bool Validate()
        {
            //Input with parents||(input without parents && campaign&&adgroup selected)
            return IsInputParents || (!IsInputParents && SelectedCampaign != null && SelectedAdGroup != null);
        }
    }
}
