/*
 * Backs the header panel of the batch ad-group input form. It builds two input-format descriptions
 * from fixed field lists: one with a leading parent-campaign column and one without. It then picks
 * between them, and between two sample lines, according to the inherited IsInputParents flag. On
 * construction it starts a campaign query through the base LoadCampaigns, and the base class
 * routes the finished result into OnCampaignQueryCompleted, which refills the bound Campaigns
 * list. When rows do not carry their parent, Validate requires a campaign to be chosen from that
 * list instead.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class BatchAdGroupHeaderViewModel:BatchHeaderViewModel
    {
        private CampaignObject _selectedCampaign;
        /// <summary>
        /// Readonly, so the same collection instance is exposed for the object's whole life. Each
        /// query result replaces its contents through Clear and Add, and a view bound to Campaigns
        /// sees the change through collection notifications.
        /// </summary>
        private readonly ObservableCollection<CampaignObject> _campaigns = new ObservableCollection<CampaignObject>();
        private readonly string _formatDescriptionWithoutParents;
        private readonly string _formatDescriptionWithParents;
        /// <summary>
        /// Column order for rows that leave out the parent campaign. GenerateFotmatString walks the
        /// list in sequence, so this order is exactly the order the description lists the fields
        /// in.
        /// </summary>
        private readonly List<BatchOperationHeaderPropertyItem> _proeprtyItemsWithoutParents
            = new List<BatchOperationHeaderPropertyItem>(){
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADGROUPNAME,true),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADGROUPSTATUS,false),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADGROUPPRICE, false), 
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADGROUPNEGATIVEKEYWORDS, false), 
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADGROUPEXACTNEGATIVEKEYWORDS, false)
                                                        };
        /// <summary>
        /// The same five columns with the parent campaign name prepended as the first column, for
        /// rows that name their parent themselves.
        /// </summary>
        private readonly List<BatchOperationHeaderPropertyItem> _proeprtyItemsWithParents
            = new List<BatchOperationHeaderPropertyItem>(){
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.PARENT_PARENTCAMPAIGNNAME,true),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADGROUPNAME,true),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADGROUPSTATUS,false),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADGROUPPRICE, false), 
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADGROUPNEGATIVEKEYWORDS, false), 
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.ADGROUPEXACTNEGATIVEKEYWORDS, false)
                                                        };

        /// <summary>
        /// Sample lines shown beneath the description, with fields separated by tabs to match the
        /// separator GenerateFotmatString uses.
        /// </summary>
        private readonly string _formatExampleWithoutParents="示例：北京地区\t启用\t1\txxx\txxxx";
        private readonly string _formatExampleWithParents="示例：华北\t北京地区\t启用\t1\txxx xxxx";

        public BatchAdGroupHeaderViewModel()
        {
            // Both descriptions are computed once here, after the field initializers have filled
            // the lists, so FormatDescription only picks a cached string.
            _formatDescriptionWithParents = GenerateFotmatString(_proeprtyItemsWithParents);
            _formatDescriptionWithoutParents = GenerateFotmatString(_proeprtyItemsWithoutParents);

            // Starts the campaign lookup. Campaigns is filled only when the query manager raises
            // QueryCompleted and the base handler calls OnCampaignQueryCompleted.
            LoadCampaigns();
        }

        public ObservableCollection<CampaignObject> Campaigns
        {
            get { return _campaigns; }
        }

        public CampaignObject SelectedCampaign
        {
            get { return _selectedCampaign; }
            set
            {
                // Notifies only when a different campaign is assigned, so setting the same item
                // again raises nothing.
                if (_selectedCampaign != value)
                {
                    _selectedCampaign = value;

                    OnPropertyChanged("SelectedCampaign");
                }
            }
        }

        /// <summary>
        /// No separate change notice is needed here: the base IsInputParents setter raises
        /// FormatDescription and FormatExample whenever the flag flips, and the binding then reads
        /// the other cached string.
        /// </summary>
        public override string FormatDescription
        {
            get 
            {
                if (IsInputParents)
                {
                    return _formatDescriptionWithParents;
                }
                else
                {
                    return _formatDescriptionWithoutParents;
                }
            }
        }

        public override string FormatExample
        {
            get 
            {
                if (IsInputParents)
                {
                    return _formatExampleWithParents;
                }
                else
                {
                    return _formatExampleWithoutParents;
                }
            }
        }

        protected override void OnCampaignQueryCompleted(DistributeQueryResult result)
        {
            // Cleared first so a repeated query replaces rather than appends. A null result or
            // null EntityObjects therefore leaves the list empty.
            Campaigns.Clear();

            if (null != result && null != result.EntityObjects)
            {
                foreach (var item in result.EntityObjects)
                {
                    // Entries are added through an as cast, so an element that is not a
                    // CampaignObject is stored as null.
                    Campaigns.Add(item as CampaignObject);
                }
            }
        }

        public override bool Validate()
        {
            // Passes whenever rows carry their own parent; otherwise a campaign must be selected.
            // Example: IsInputParents false and SelectedCampaign null gives false.
            return IsInputParents || (!IsInputParents && null != SelectedCampaign);
        }
    }
}
