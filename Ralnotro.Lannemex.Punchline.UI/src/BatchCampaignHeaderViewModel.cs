/*
 * Header view model for batch campaign input, which has no parent level. It keeps a single format
 * description built from a fixed campaign field list and one fixed sample line, and neither
 * depends on IsInputParents.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class BatchCampaignHeaderViewModel:BatchHeaderViewModel
    {
        private readonly string _formatDescription;

        /// <summary>
        /// Name is the only field passed true; budget, start date, end date and status follow in
        /// that column order.
        /// </summary>
        private readonly List<BatchOperationHeaderPropertyItem> _proeprtyItemsWithoutParents
            = new List<BatchOperationHeaderPropertyItem>(){
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.CAMPAIGNNAME,true),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.CAMPAIGNBUDGET,false),
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.CAMPAIGNSTARTDATE, false), 
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.CAMPAIGNENDDATE, false), 
                                                            new BatchOperationHeaderPropertyItem(FieldMetadata.CAMPAIGNSTATUS, false)
                                                        };

        public BatchCampaignHeaderViewModel()
        {
            // Built once, so FormatDescription returns the same string whatever the flags are.
            _formatDescription= GenerateFotmatString(_proeprtyItemsWithoutParents);
        }

        public override string FormatDescription
        {
            get {return _formatDescription;}
        }

        public override string FormatExample
        {
            get { return "示例：华北\t100\t2013/1/1 2013/6/30\t启用"; }
        }
    }
}
