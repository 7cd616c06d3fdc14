/*
 * Backs the header of the batch ad input form, which has two switches: IsNew (add versus edit) and
 * the inherited IsInputParents. It keeps four precomputed format descriptions and four sample
 * lines, one for each combination. It loads campaigns at construction and, whenever a non-null
 * campaign is selected, loads that campaign's ad groups. Both query results come back through the
 * OnCampaignQueryCompleted and OnAdGroupQueryCompleted overrides into bound collections. When rows
 * do not carry their parents, Validate requires both a campaign and an ad group to be chosen.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class BatchAdHeaderViewModel : BatchHeaderViewModel
    {
        private CampaignObject _selectedCampaign;
        private AdGroupObject _selectedAdGroup;
        private readonly ObservableCollection<CampaignObject> _campaigns = new ObservableCollection<CampaignObject>();
        private readonly ObservableCollection<AdGroupObject> _adGroups = new ObservableCollection<AdGroupObject>();
        private readonly string _addFormatDescriptionWithoutParents;
        private readonly string _addFormatDescriptionWithParents;
        private readonly string _editFormatDescriptionWithoutParents;
        private readonly string _editFormatDescriptionWithParents;
        /// <summary>
        /// Read and written only through IsEdit. The format choice in FormatDescription and
        /// FormatExample depends on IsNew, not on this field.
        /// </summary>
        private bool _isEdit;

        /// <summary>
        /// Add mode without parents: title, description, destination URL and display URL are passed
        /// true, and status is passed false.
        /// </summary>
        private readonly List<BatchOperationHeaderPropertyItem> _proeprtyItemsWithoutParentsForAdd
            = new List<BatchOperationHeaderPropertyItem>(){
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADTITLE,true),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADDESCRIPTION1,true),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADDESTINATIONURL, true),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADDISPLAYURL, true), 
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADSTATUS, false)
                                                        };

        /// <summary>
        /// Add mode with parents: the same five fields preceded by parent-campaign and
        /// parent-ad-group name columns, seven columns in all.
        /// </summary>
        private readonly List<BatchOperationHeaderPropertyItem> _proeprtyItemsWithParentsForAdd
            = new List<BatchOperationHeaderPropertyItem>(){
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.PARENT_PARENTCAMPAIGNNAME,true),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.PARENT_PARENTADGROUPNAME,true),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADTITLE,true),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADDESCRIPTION1,true),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADDESTINATIONURL, true),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADDISPLAYURL, true), 
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADSTATUS, false)
                                                        };
        /// <summary>
        /// Edit mode without parents: the same five fields as add mode, each passed false.
        /// </summary>
        private readonly List<BatchOperationHeaderPropertyItem> _proeprtyItemsWithoutParentsForEdit
            = new List<BatchOperationHeaderPropertyItem>(){
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADTITLE,false),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADDESCRIPTION1,false),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADDESTINATIONURL, false),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADDISPLAYURL, false), 
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADSTATUS, false)
                                                        };
        /// <summary>
        /// Edit mode with parents: rows start with the ad ID column instead of parent names. The ID
        /// is the only entry here passed true, and the five editable fields follow it.
        /// </summary>
        private readonly List<BatchOperationHeaderPropertyItem> _proeprtyItemsWithParentsForEdit
            = new List<BatchOperationHeaderPropertyItem>(){
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADID,true),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADTITLE,false),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADDESCRIPTION1,false),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADDESTINATIONURL, false),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADDISPLAYURL, false), 
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADSTATUS, false)
                                                        };

        /// <summary>
        /// Sample lines for each mode, tab-separated in the same column order as the matching list.
        /// </summary>
        private readonly string _addFormatExampleWithoutParents = "示例：北京去哪买手机\t北京最大的手机商城\twww.example.com\twww.example.com\t启用\t";
        private readonly string _addFormatExampleWithParents = "示例：华北\t北京地区\t北京去哪买手机\t北京最大的手机商城\twww.example.com\twww.example.com\t启用";

        private readonly string _editFormatExampleWithoutParents = "示例：北京去哪买手机\t北京最大的手机商城\twww.example.com\twww.example.com\t启用\t";
        /// <summary>
        /// Unlike the add-with-parents sample, which begins with the two parent names, the
        /// edit-with-parents sample begins with a numeric ID.
        /// </summary>
        private readonly string _editFormatExampleWithParents = "示例：10000001\t北京去哪买手机\t北京最大的手机商城\twww.example.com\twww.example.com\t启用";

        /// <summary>
        /// Starts in add mode, so a freshly built view model shows the add descriptions.
        /// </summary>
        private bool _isNew = true;
        

        public BatchAdHeaderViewModel()
        {
            // All four descriptions are built once from the lists. Later mode switches only choose
            // among these cached strings.
            _addFormatDescriptionWithParents = GenerateFotmatString(_proeprtyItemsWithParentsForAdd);
            _addFormatDescriptionWithoutParents = GenerateFotmatString(_proeprtyItemsWithoutParentsForAdd);
            _editFormatDescriptionWithParents = GenerateFotmatString(_proeprtyItemsWithParentsForEdit);
            _editFormatDescriptionWithoutParents = GenerateFotmatString(_proeprtyItemsWithoutParentsForEdit);

            //初始设置为有上一层头部
            IsInputParents = true;

            // Campaign loading starts here. AdGroups stays empty until SelectedCampaign is set to
            // a non-null campaign.
            LoadCampaigns();
        }

        public bool IsNew
        {
            get { return _isNew; }
            set
            {
                if (_isNew != value)
                {
                    _isNew = value;

                    OnPropertyChanged("IsNew");
                    // Both derived strings are announced alongside IsNew because FormatDescription
                    // and FormatExample branch on IsNew; without these notices, bindings would
                    // keep showing the old text.
                    OnPropertyChanged("FormatDescription");
                    OnPropertyChanged("FormatExample");
                }
            }
        }

        public bool IsEdit
        {
            get { return _isEdit; }
            set
            {
                if (_isEdit != value)
                {
                    _isEdit = value;

                    OnPropertyChanged("IsEdit");
                    OnPropertyChanged("FormatDescription");
                    OnPropertyChanged("FormatExample");

                    // Any change of IsEdit forces rows back to carrying parents. This goes through
                    // the base setter, so it raises its own notifications only if the flag was
                    // false; when it was already true, nothing further happens.
                    IsInputParents = true;
                }
            }
        }

        public ObservableCollection<CampaignObject> Campaigns
        {
            get { return _campaigns; }
        }

        public ObservableCollection<AdGroupObject> AdGroups
        {
            get { return _adGroups; }
        }

        public CampaignObject SelectedCampaign
        {
            get { return _selectedCampaign; }
            set
            {
                if (_selectedCampaign != value)
                {
                    _selectedCampaign = value;

                    OnPropertyChanged("SelectedCampaign");

                    // Runs after the notification, so listeners see the new campaign before its ad
                    // groups start loading.
                    OnSelectedCampaignChanged();
                }
            }
        }

        private void OnSelectedCampaignChanged()
        {
            // Setting the selection to null starts no query, so AdGroups keeps the groups of the
            // previously selected campaign.
            if (null != _selectedCampaign)
            {
                // The campaign's Key is passed to LoadAdGroups, which builds an ad-group query
                // limited to that one parent.
                LoadAdGroups(_selectedCampaign.Key);
            }
        }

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
            get
            {
                // The outer branch picks the parent layout and the inner branch picks the add or
                // edit column set. Example: IsInputParents true and IsNew false returns the
                // description that starts with the ad ID column.
                if (IsInputParents)
                {
                    if (IsNew)
                    {
                        return _addFormatDescriptionWithParents;
                    }
                    else
                    {
                        return _editFormatDescriptionWithParents;
                    }
                }
                else
                {
                    if (IsNew)
                    {
                        return _addFormatDescriptionWithoutParents;
                    }
                    else
                    {
                        return _editFormatDescriptionWithoutParents;
                    }
                }
            }
        }

        public override string FormatExample
        {
            get { 
                // Uses the same two conditions in the same nesting as FormatDescription, so the
                // sample shown matches the description shown.
                if(IsInputParents)
                {
                    if (IsNew)
                    {
                        return _addFormatExampleWithParents;
                    }
                    else
                    {
                        return _editFormatExampleWithParents;
                    }
                }
                else
                {
                    if (IsNew)
                    {
                        return _addFormatExampleWithoutParents;
                    }
                    else
                    {
                        return _editFormatExampleWithoutParents;
                    }
                }
            }
        }

        protected override void OnCampaignQueryCompleted(DistributeQueryResult result)
        {
            // Clear-then-fill: a null result leaves Campaigns empty, and entries that are not
            // CampaignObject become null items.
            Campaigns.Clear();

            if (null != result && null != result.EntityObjects)
            {
                foreach (var item in result.EntityObjects)
                {
                    Campaigns.Add(item as CampaignObject);
                }
            }
        }

        protected override void OnAdGroupQueryCompleted(DistributeQueryResult result)
        {
            // Each completed ad-group query replaces the whole list, so selecting another campaign
            // swaps in that campaign's groups rather than merging them.
            AdGroups.Clear();

            if (null != result && null != result.EntityObjects)
            {
                foreach (var item in result.EntityObjects)
                {
                    AdGroups.Add(item as AdGroupObject);
                }
            }
        }

        public override bool Validate()
        {
            // With parents in the rows nothing else is required; otherwise both pickers must hold
            // a value. Example: a campaign chosen but no ad group gives false.
            return IsInputParents || (!IsInputParents && null != SelectedCampaign && null != SelectedAdGroup);
        }
    }
}
