/*
 * Supplies the account-level export query. It pairs the account field list with the literal
 * Account table and a filter on the account's own key column, so the export returns only the one
 * account row.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.Export
{
    public class AccountExportQuery : BaseExportEntityQuery
    {
        public override List<string> QueryFieldNames
        {
            get { return ExportFiledNames.AccountFieldNames; }
        }

        public override string TableName
        {
            get { return "Account"; }
        }

        /// <summary>
        /// For account key 42 this returns the name of the Account.Key column followed by =42, and
        /// the int goes straight into the SQL text.
        /// </summary>
        public override string GetAccountWhereClause(int accountKey)
        {

            var fieldInfo = FieldMetadata.FieldInfos["Account.Key"];
            return string.Format("{0}={1}", fieldInfo.Name, accountKey);
        }

        public override EntityType EntityType
        {
            get { return EntityType.Account; }
        }
    }
}
