/*
 * Reads one page of rows from a SQLite table or view into a DataTable and can also count every row
 * that matches the same filter. The public GetData resolves the requested field names through
 * FieldMetadata and opens one connection. It runs the paged SELECT through the protected GetData,
 * checks for cancellation, then runs GetTotalCount on that same connection. The where clause is
 * appended after "WHERE 1 = 1", so it must be empty or begin with a connective such as AND.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Metadata;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Enviroment;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{
    public class DataAccessBase
    {
        public DataTable GetData(IEnumerable<string> returnFieldNames, string whereClause, string perspective, string orderByClause, int start, int count, out int totalCount,bool returnTotalCount, CancellationToken token)
        {
            DataTable dt = new DataTable(perspective);
            // The names are resolved to FieldInfo entries, so the SELECT uses each FieldInfo.Name
            // as the column rather than the name that was passed in.
            FieldInfo[] returnFields = returnFieldNames.Select(p => FieldMetadata.FieldInfos[p]).ToArray();
            string fieldNames = returnFields.Select(p => p.Name).CommaBracketJoin();
            using (SQLiteConnection connection = SqliteHelper.CreateConnection())
            {
                connection.Open();
                // With no return fields the SELECT is skipped, and dt is returned with no columns
                // or rows, while the count can still run.
                if (returnFields.Length > 0)
                    GetData(whereClause, perspective, orderByClause, start, count, dt, fieldNames, connection);
                // Cancellation is checked only after the page query has finished, not while it
                // runs.
                token.ThrowIfCancellationRequested();
                

                if (returnTotalCount)
                    totalCount = GetTotalCount(whereClause, perspective, connection);
                else
                    totalCount = -1; //not available
            }
            return dt;
        }

        protected void GetData(string whereClause, string perspective, string orderByClause, int start, int count, DataTable dt, string fieldNames, SQLiteConnection connection)
        {
            using (SQLiteCommand command = new SQLiteCommand { Connection = connection })
            {
                // An example whereClause is " AND x = 1". "Limit start, count" is SQLite's
                // offset-then-row-count form, so start 20 and count 10 return matching rows 21 to
                // 30. ORDER BY is always emitted, so orderByClause must not be empty.
                string cmdText = string.Format(@"SELECT {0} FROM {1} WHERE 1 = 1 {2} ORDER BY {3} Limit {4}, {5}",
                                               fieldNames, perspective,
                                               whereClause, orderByClause, start, count);
                command.CommandText = cmdText;
                // The timing covers only the adapter fill and is used just for the optional query
                // log.
                DateTime beginTime = DateTime.Now;
                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
                {
                    adapter.Fill(dt);
                }

                if (AppVariables.QueryLogEnabled)
                {
                    CustomLogManager.Log("Query", cmdText + "\r\n" + string.Format(@"{0} records returned, costs {1}ms", dt.Rows.Count, (DateTime.Now - beginTime).TotalMilliseconds));
                }
            }
        }

        protected int GetTotalCount(string whereClause, string perspective, SQLiteConnection connection)
        {
            int totalCount;
            using (SQLiteCommand command = new SQLiteCommand { Connection = connection })
            {
                // The filter is the same as the page query but has no ORDER BY or LIMIT, so the
                // count covers all matches and not just the page.
                command.CommandText = string.Format(@"SELECT COUNT(*) FROM {0} WHERE 1 = 1 {1}", perspective,
                                                    whereClause);
                totalCount = Convert.ToInt32(command.ExecuteScalar());
            }
            return totalCount;
        }
    }
}
