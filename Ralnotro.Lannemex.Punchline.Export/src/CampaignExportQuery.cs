/*
 * Supplies the campaign export query. It pairs the campaign field list with the literal Campaign
 * table and a filter on the campaign's owning-account column.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.Export
{
    public class CampaignExportQuery:BaseExportEntityQuery
    {
        public override List<string> QueryFieldNames
        {
            get { return ExportFiledNames.CampaignFieldNames; }
        }

        public override string TableName
        {
            get { return "Campaign"; }
        }

        /// <summary>
        /// For account 42 this returns the BelongedAccountKey column name followed by =42, which
        /// Query appends after where.
        /// </summary>
        public override string GetAccountWhereClause(int accountKey)
        {

            var fieldInfo = FieldMetadata.FieldInfos["Campaign.BelongedAccountKey"];
            return string.Format("{0}={1}", fieldInfo.Name, accountKey);
        }

        public override EntityType EntityType
        {
            get { return EntityType.Campaign; }
        }
    }
}
