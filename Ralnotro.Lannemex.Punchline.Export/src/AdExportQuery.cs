/*
 * Describes how ads are exported. It pairs the ad field list with a table name read from the
 * data-access cache's primary-field entry for Ad, and filters on the ad's owning-account column.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.Export
{
    public class AdExportQuery : BaseExportEntityQuery
    {
        public override List<string> QueryFieldNames
        {
            get { return ExportFiledNames.AdFieldNames; }
        }

        public override string TableName
        {
            get
            {
                // Read from the cache's QueryPerspective for EntityType.Ad each time the property
                // is read, unlike Account and Campaign, which use fixed table names.
                return EntityDataAccessCache.PrimaryFields[EntityType].QueryPerspective;
            }
        }

        /// <summary>
        /// For account 42 the clause is the BelongedAccountKey column name followed by =42.
        /// </summary>
        public override string GetAccountWhereClause(int accountKey)
        {

            var fieldInfo = FieldMetadata.FieldInfos["Ad.BelongedAccountKey"];
            return string.Format("{0}={1}", fieldInfo.Name, accountKey);
        }

        public override EntityType EntityType
        {
            get { return EntityType.Ad; }
        }
    }
}
