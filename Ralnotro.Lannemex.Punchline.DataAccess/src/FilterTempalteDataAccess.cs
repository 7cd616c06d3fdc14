/*
 * Reads and writes rows of the FilterTempalte table, mapping each row to a FilterTempalte entity.
 * Every method builds a parameterized SQLiteCommand and runs it through SqliteHelper with its
 * shared connection string. The entity's TargetEntityType is stored in the Category column and
 * cast back to EntityType when read. CreatedDate is read here but never written.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{
	/// <summary>
	/// 数据访问类:FilterTempalte
	/// </summary>
	public class FilterTempalteDataAccess
	{
		/// <summary>
		/// 增加一条数据
		/// </summary>
		public int Add(FilterTempalte entity)
		{
			// Both statements run in one command. The scalar is the first column of the SELECT,
			// the rowid of the row just inserted, which is returned to the caller.
			string sql = @"insert into FilterTempalte(Name,Category,BelongedAccountKey,Filters,Description) values (@Name,@Category,@BelongedAccountKey,@Filters,@Description);select LAST_INSERT_ROWID()";
			SQLiteParameter[] parameters = {
					new SQLiteParameter("@Name", entity.Name),
					new SQLiteParameter("@Category", entity.TargetEntityType),
					new SQLiteParameter("@BelongedAccountKey", entity.BelongedAccountKey),
					new SQLiteParameter("@Filters", entity.Filters),
					new SQLiteParameter("@Description", entity.Description)
					};

			SQLiteCommand cmd = new SQLiteCommand(sql);
			cmd.Parameters.AddRange(parameters);
			object obj = SqliteHelper.ExecuteScalar(SqliteHelper.CONNECTION_STRING, cmd);
			// Returns 0 if nothing came back; a rowid above int.MaxValue makes Convert.ToInt32
			// throw OverflowException.
			return obj == null ? 0 : Convert.ToInt32(obj);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public void Update(FilterTempalte entity)
		{
			// BelongedAccountKey is not in the SET list, so a template stays with the account it
			// was added under; a Key with no row updates nothing.
			string sql = @"update FilterTempalte set Name=@Name,Category=@Category,Filters=@Filters,Description=@Description where Key=@Key";
			SQLiteParameter[] parameters = {
					new SQLiteParameter("@Name",entity.Name),
					new SQLiteParameter("@Category",entity.TargetEntityType),
					new SQLiteParameter("@Filters", entity.Filters),
					new SQLiteParameter("@Description", entity.Description),
					new SQLiteParameter("@Key", entity.Key)};
			SQLiteCommand cmd = new SQLiteCommand(sql);
			cmd.Parameters.AddRange(parameters);
			SqliteHelper.ExecuteNonQuery(SqliteHelper.CONNECTION_STRING, cmd);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public void Delete(int Key)
		{
			string sql = @"delete from FilterTempalte where Key=@Key";
			SQLiteParameter[] parameters = {
					new SQLiteParameter("@Key", DbType.Int32,4)			};
			parameters[0].Value = Key;
			SQLiteCommand cmd = new SQLiteCommand(sql);
			cmd.Parameters.AddRange(parameters);
			SqliteHelper.ExecuteNonQuery(SqliteHelper.CONNECTION_STRING, cmd);
		}

		/// <summary>
		/// 获取实体
		/// </summary>
		public FilterTempalte GetEntity(int Key)
		{
			string sql =
				"select Key,Name,Category,BelongedAccountKey,Filters,Description,CreatedDate from FilterTempalte " +
				" where Key=@Key";
			SQLiteParameter[] parameters = {
					new SQLiteParameter("@Key", DbType.Int32,4)};
			parameters[0].Value = Key;

			SQLiteCommand cmd = new SQLiteCommand(sql);
			cmd.Parameters.AddRange(parameters);
			DataSet ds = SqliteHelper.ExecuteDataSet(SqliteHelper.CONNECTION_STRING, cmd);

			// Returns null when no row has this Key.
			if (ds.Tables[0].Rows.Count > 0)
			{
				return DataRowToEntity(ds.Tables[0].Rows[0]);
			}
			else
			{
				return null;
			}
		}
		/// <summary>
		/// 获取全部FilterTempalte
		/// </summary>
		/// <returns></returns>
		public List<FilterTempalte> GetAll()
		{
			List<FilterTempalte> ret = new List<FilterTempalte>();
			// No WHERE or ORDER BY: templates of every account are returned, in no defined order.
			string sql = "select Key,Name,Category,BelongedAccountKey,Filters,Description,CreatedDate FROM FilterTempalte ";
			SQLiteCommand cmd = new SQLiteCommand(sql);
			DataSet ds = SqliteHelper.ExecuteDataSet(SqliteHelper.CONNECTION_STRING, cmd);
			foreach (DataRow row in ds.Tables[0].Rows)
			{
				FilterTempalte item = DataRowToEntity(row);
				ret.Add(item);
			}
			return ret;
		}

		/// <summary>
		/// Init FilterTempalte with DataRow
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
		protected FilterTempalte DataRowToEntity(DataRow row)
		{
			// Key, BelongedAccountKey and Category go through int.Parse on their text, so a NULL
			// in any of them (empty text) throws FormatException; only Description maps NULL to
			// null. Category is parsed as an integer and cast to EntityType.
			FilterTempalte product = new FilterTempalte
			{
				Key = int.Parse(row["Key"].ToString()),
				BelongedAccountKey = int.Parse(row["BelongedAccountKey"].ToString()),
				Name = row["Name"].ToString(),
				TargetEntityType = (EntityType)int.Parse(row["Category"].ToString()),
				Filters = row["Filters"].ToString(),
				Description = (row["Description"] == DBNull.Value) ? null : row["Description"].ToString(),
				CreatedDate = Convert.ToDateTime(row["CreatedDate"])
			};
			return product;
		}
	}
}
