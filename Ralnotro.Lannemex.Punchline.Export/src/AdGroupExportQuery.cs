/*
 * Describes how ad groups are exported. It pairs the ad-group field list with a table name read
 * from the data-access cache entry for AdGroup, and filters on the group's owning-account column.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.Export
{
    public class AdGroupExportQuery : BaseExportEntityQuery
    {
        public override List<string> QueryFieldNames
        {
            get { return ExportFiledNames.AdGroupFieldNames; }
        }

        public override string TableName
        {
            get
            {
                // Taken from the cache's QueryPerspective for EntityType.AdGroup on every read,
                // not from a fixed table name.
                return EntityDataAccessCache.PrimaryFields[EntityType].QueryPerspective;
            }
        }

        /// <summary>
        /// For account 7 this produces the BelongedAccountKey column name followed by =7, which
        /// Query places after where.
        /// </summary>
        public override string GetAccountWhereClause(int accountKey)
        {

            var fieldInfo = FieldMetadata.FieldInfos["AdGroup.BelongedAccountKey"];
            return string.Format("{0}={1}", fieldInfo.Name, accountKey);
        }

        public override EntityType EntityType
        {
            get { return EntityType.AdGroup; }
        }
    }
}
