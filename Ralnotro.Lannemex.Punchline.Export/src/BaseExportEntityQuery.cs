/*
 * Runs one export query against SQLite. Each subclass supplies field keys, a table name and an
 * account filter, and Query turns them into a select statement and fills a DataTable. The field
 * keys are resolved through FieldMetadata, so the same FieldInfo list drives both the selected
 * columns and, later, the CSV header text.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.Export
{
    /// <summary>
    /// 代表所有导出类型实体的查询
    /// </summary>
    public abstract class BaseExportEntityQuery
    {
        public abstract List<string> QueryFieldNames { get; }
        public abstract string TableName { get; }

        public abstract string GetAccountWhereClause(int accountKey);

        public abstract EntityType EntityType { get; }

        /// <summary>
        /// The selected columns and the returned FieldInfos both come from QueryFieldNames in the
        /// same order. As a result, the i-th item of each DataRow matches the i-th FieldInfo that
        /// CsvBuilder uses for the header.
        /// </summary>
        public virtual ExportQueryResult Query(int accountKey)
        {
            var columnNames = new StringBuilder();
            if (QueryFieldNames != null)
            {
                foreach (var fieldName in QueryFieldNames)
                {
                    columnNames.AppendFormat("{0},", fieldName);
                }
            }

            FieldInfo[] fieldInfos = this.QueryFieldNames.Select(p => FieldMetadata.FieldInfos[p]).ToArray();
            var selectColumns = fieldInfos.Select(p => p.Name).CommaBracketJoin();
            string sql = string.Format("Select {0} from {1} where {2}", selectColumns, TableName, GetAccountWhereClause(accountKey));
            var result = new ExportQueryResult();
            var dt = new DataTable(TableName);
            result.DataTable = dt;
            result.FieldInfos = fieldInfos.ToList();
            // A new connection is opened and disposed on every call, and nothing is kept between
            // queries.
            using (var conn = SqliteHelper.CreateConnection())
            {
                conn.Open();
                using (var cmd = new SQLiteCommand { Connection = conn })
                {
                    cmd.CommandText = sql;
                    using (var sa = new SQLiteDataAdapter(cmd))
                    {
                        sa.Fill(dt);
                    }
                }
            }

            return result;
        }

    }
}
