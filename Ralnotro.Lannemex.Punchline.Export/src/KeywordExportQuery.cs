/*
 * Describes how keywords are exported. It pairs the keyword field list with a table name read from
 * the data-access cache entry for Keyword, and filters on the keyword's owning-account column.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.Export
{
    public class KeywordExportQuery : BaseExportEntityQuery
    {
        public override List<string> QueryFieldNames
        {
            get { return ExportFiledNames.KeywordFieldNames; }
        }

        public override string TableName
        {
            get
            {
                // Looked up in the cache's QueryPerspective for EntityType.Keyword on every read,
                // not fixed in this class.
                return EntityDataAccessCache.PrimaryFields[EntityType].QueryPerspective;
            }
        }

        /// <summary>
        /// For account 42 the clause is the BelongedAccountKey column name followed by =42, which
        /// Query appends after where.
        /// </summary>
        public override string GetAccountWhereClause(int accountKey)
        {

            var fieldInfo = FieldMetadata.FieldInfos["Keyword.BelongedAccountKey"];
            return string.Format("{0}={1}", fieldInfo.Name, accountKey);
        }

        public override EntityType EntityType
        {
            get { return EntityType.Keyword; }
        }
    }
}
