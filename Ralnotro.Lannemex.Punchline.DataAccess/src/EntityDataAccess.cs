/*
 * Provides per-entity-type data access over SQLite; a subclass supplies EntityType, and Init loads
 * that type's primary key field, property reflection map and table name from
 * EntityDataAccessCache. Get reuses DataAccessBase.GetData and turns each returned row into an
 * entity. Add, Edit and Delete run on the caller's transaction and its connection, so committing
 * or rolling back is left to the caller. Fields marked IsEncrypted are AES-encrypted before they
 * are written. ResolveParentKey, ResolveChildren and SetSubConflict do nothing here and exist for
 * subclasses to override.
 */
namespace Ralnotro.Lannemex.Punchline.DataAccess
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.Linq;
    using System.Threading;
    using Ralnotro.Lannemex.Punchline.Common;
    using Ralnotro.Lannemex.Punchline.Entities;
    using Ralnotro.Lannemex.Punchline.Metadata;
    using Torravio.Punchline.Encryption;
    public abstract class EntityDataAccess : DataAccessBase
    {
        #region Properties & Fields
        /// <summary>
        /// This is the table name used in the generated SQL; Init takes it from the primary field's
        /// ParentName.
        /// </summary>
        protected string perspective;
               
        protected FieldInfo primaryField;
        /// <summary>
        /// Keyed by FieldInfo.PropertyName, this map gives the reflection PropertyInfo used to read
        /// an entity's values into command parameters.
        /// </summary>
        protected Dictionary<string,System.Reflection.PropertyInfo> PropertyInfos;

        public abstract EntityType EntityType { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityDataAccess"/> class.
        /// </summary>
        public EntityDataAccess()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only Init sets perspective, primaryField and PropertyInfos, and every write, delete and
        /// count method here reads them. primaryField must be loaded first because perspective is
        /// derived from it.
        /// </summary>
        protected virtual void Init()
        {
            primaryField = EntityDataAccessCache.PrimaryFields[this.EntityType];
            PropertyInfos = EntityDataAccessCache.EntityPropertyInfos[this.EntityType];
            perspective = this.primaryField.ParentName;
        }

        protected virtual void ResolveParentKey<T>(IEnumerable<T> entities, CancellationToken token, SQLiteTransaction transaction) where T : IEntity
        {
        }

        /// <summary>
        /// The perspective parameter hides the field of the same name, so Get queries whatever
        /// table or view is passed in rather than this.perspective.
        /// </summary>
        public List<T> Get<T>(IEnumerable<string> returnFieldNames, string whereClause, string perspective, string orderByClause, int start, int count, out int totalCount, bool returnTotalCount, CancellationToken token) where T:IEntity,new()
        {
            List<T> entities = new List<T>();
            FieldInfo[] returnFields = returnFieldNames.Select(p => FieldMetadata.FieldInfos[p]).ToArray();

            DataTable dt = GetData(returnFieldNames, whereClause, perspective, orderByClause, start, count, out totalCount, returnTotalCount, token);
            // Without return fields dt has no rows, and the result is an empty list.
            if (returnFields.Length > 0)
                foreach (DataRow row in dt.Rows)
                {
                    token.ThrowIfCancellationRequested();

                    T entity = EntityValueSetter.SetEntityValue<T>(row, returnFields, this.PropertyInfos);

                    entities.Add(entity);
                }
            return entities;
        }

        public List<T> Add<T>(IEnumerable<T> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction) where T : IEntity
        {
            FieldInfo[] fields = fieldNames.Select(p => FieldMetadata.FieldInfos[p]).ToArray();
            using (SQLiteCommand command = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                // One command is reused for every entity. The appended "select
                // last_insert_rowid();" makes ExecuteScalar return the new row's id, and there is
                // one positional "?" per field, so three fields give "VALUES(?,?,?)".
                command.CommandText = string.Format("INSERT INTO {0}({1}) VALUES({2});select last_insert_rowid();",
                        perspective,
                        fields.Select(p => p.Name).CommaBracketJoin(),
                        "?".Repeat(",", fields.Length));
                // The parameters are created once and matched by position to the fields array;
                // only their values change for each entity.
                for (int i = 0; i < fields.Length; ++i)
                    command.Parameters.Add(new SQLiteParameter());

                foreach (T entity in entities)
                {
                    token.ThrowIfCancellationRequested();

                    for (int i = 0; i < fields.Length; i++)
                {
                // The property value is read with "as string", so a value that is not a string
                // reaches Encrypt as null.
                if (fields[i].IsEncrypted)
                {
                    command.Parameters[i].Value = EncryptionFactory
                        .Get(EncryptionType.AES)
                        .Encrypt(PropertyInfos[fields[i].PropertyName].GetValue(entity,null) as string,
                                 EncryptionFactory.KEY,
                                 EncryptionFactory.IV);
                }
                else
                    command.Parameters[i].Value = PropertyInfos[fields[i].PropertyName].GetValue(entity,null);
                }

                   
                    // The generated rowid is stored back into the entity's Key before
                    // ResolveParentKey is called with the same entities.
                    entity.Key = Convert.ToInt32(command.ExecuteScalar());
                }

                ResolveParentKey(entities, token, transaction);
            }

            return entities.ToList();
        }

        public List<T> Edit<T>(IEnumerable<T> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction) where T : IEntity
        {
            var fields = fieldNames.Select(p => FieldMetadata.FieldInfos[p]).ToArray();
            using (SQLiteCommand command = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                foreach (T entity in entities)
                {
                    token.ThrowIfCancellationRequested();
                    FieldInfo[] tempFields = fields;
                    // A non-empty ChangedFieldNames limits the update to the requested fields that
                    // also changed, and an entity with no such overlap is skipped. A null or empty
                    // list updates every requested field.
                    if (entity.ChangedFieldNames != null && entity.ChangedFieldNames.Count > 0)
                    {

                        tempFields = fieldNames.Intersect(entity.ChangedFieldNames).Select(p => FieldMetadata.FieldInfos[p]).ToArray();
                        if (tempFields.Length == 0)
                            continue;
                    }
                    // For fields A and B with primary column Id, this builds SET [A] = ?,[B] = ?
                    // WHERE [Id] = ?.
                    command.CommandText = string.Format("UPDATE {0} SET {1} WHERE {2} = ?;",
                                                        perspective, tempFields.Select(p => p.Name).BracketJoin(" = ?,") + " = ?",
                                                        primaryField.Name.Bracket());

                    // One extra parameter is added for the key value in the WHERE clause, and it
                    // takes the last position.
                    for (int i = 0; i < tempFields.Length + 1; ++i)
                        command.Parameters.Add(new SQLiteParameter());

                    for (int i = 0; i < tempFields.Length; ++i)
                    {
                        if (tempFields[i].IsEncrypted)
                        {
                            command.Parameters[i].Value = EncryptionFactory
                            .Get(EncryptionType.AES)
                            .Encrypt(PropertyInfos[tempFields[i].PropertyName].GetValue(entity,null) as string,
                                     EncryptionFactory.KEY,
                                     EncryptionFactory.IV);
                        }
                        else
                            command.Parameters[i].Value =
                                PropertyInfos[tempFields[i].PropertyName].GetValue(entity,null);
                    }
                    // The key comes from the property mapped to primaryField, not from entity.Key.
                    command.Parameters[tempFields.Length].Value = PropertyInfos[primaryField.PropertyName].GetValue(entity,null);
                    command.ExecuteNonQuery();
                    
                    // The field count can differ between entities, so the parameters are cleared
                    // to let each iteration start with exactly tempFields.Length + 1 of them.
                    command.Parameters.Clear();
                }
            }

            return entities.ToList();
        }


        public void Delete<T>(IEnumerable<T> entities, CancellationToken token, SQLiteTransaction transaction) where T : IEntity
        {
            // Each entity's Key is passed to the overload that deletes by primary field.
            Delete<T>(entities.Select(p => p.Key), token, transaction);
        }

        public void Delete<T>(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {
            // A null or empty key set returns without touching the database.
            if (entityKeys == null || entityKeys.Count() == 0)
                return;
            using (SQLiteCommand command = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                // The keys are joined straight into the statement, so keys 3, 7 and 9 give "IN
                // (3,7,9)" against the bracketed primary field column.
                command.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN ({2})", this.perspective,
                                                    this.primaryField.Name.Bracket(), string.Join(",", entityKeys));
                command.ExecuteNonQuery();
            }
        }

        public void Delete<T>(IEnumerable<long> entityIDs, CancellationToken token, SQLiteTransaction transaction)
        {
            if (entityIDs == null || entityIDs.Count() == 0)
                return;
            using (SQLiteCommand command = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                // Unlike the int overload, this matches a column literally named ID instead of the
                // primary field.
                command.CommandText = string.Format("DELETE FROM {0} WHERE ID IN ({1})", this.perspective, string.Join(",", entityIDs));
                command.ExecuteNonQuery();
            }
        }


        /// <summary>
        /// Opens its own connection outside any transaction and counts this table's rows whose
        /// BelongedAccountKey equals accountKey.
        /// </summary>
        public int GetTotalCount(int accountKey)
        {
            using (SQLiteConnection connection = SqliteHelper.CreateConnection())
            {
                connection.Open();
                using (SQLiteCommand command = new SQLiteCommand { Connection = connection })
                {
                    command.CommandText = string.Format("SELECT COUNT(*) FROM {0} WHERE BelongedAccountKey = {1}", this.perspective, accountKey);

                    object obj = command.ExecuteScalar();
                    return Convert.ToInt32(obj);
                }
            }
        }

        /// <summary>
        /// Returns the source type change status
        /// </summary>
        /// <param name="sourceType"></param>
        /// <param name="sourceKeys"></param>
        /// <param name="cancelToken"></param>
        /// <returns>key is the source entity key, value means whether it has local change</returns>
        public Dictionary<int, bool> CheckLocalChange(EntityType sourceType, IEnumerable<int> sourceKeys, CancellationToken cancelToken)
        {
            Dictionary<int, bool> result = new Dictionary<int, bool>();

            // The foreign key column is built from the source type's name, so a type name X gives
            // the column BelongedXKey.
            string foreignKeyName = string.Format("Belonged{0}Key", EntityDataAccessCache.EntityTypeNames[sourceType]);

            //第二个列的值总是true，表示确实有SyncStatus不为0的项
            string cmdText
                = string.Format("SELECT {0}, 1 FROM {1} WHERE SyncStatus != 0 AND {0} IN ({2}) GROUP BY {0} HAVING COUNT(*) > 0",
                                            foreignKeyName,
                                            EntityDataAccessCache.EntityTypeNames[this.EntityType].Bracket(),
                                            string.Join(",", sourceKeys.Distinct()));

            DataTable dt = new DataTable(this.perspective);

            using (SQLiteConnection connection = SqliteHelper.CreateConnection())
            {
                connection.Open();
                using (SQLiteCommand command = new SQLiteCommand {Connection = connection})
                {
                    command.CommandText = cmdText;
                    using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
                    {
                        adapter.Fill(dt);
                    }
                }
            }

            // Only keys that have changes appear, each mapped to true; a key missing from the
            // result means no row with a nonzero SyncStatus was found for it.
            foreach (DataRow row in dt.Rows)
            {
                result.Add(Convert.ToInt32(row[0]),Convert.ToBoolean(row[1]));
            }

            return result;
        }

       

        /// <summary>
        /// Does nothing in this class; subclasses override it to handle child rows of the given
        /// keys within the caller's transaction.
        /// </summary>
        public virtual void ResolveChildren(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {
        }

        /// <summary>
        /// Also does nothing in this class; it is a hook for subclasses, with the same key, token
        /// and transaction arguments.
        /// </summary>
        public virtual void SetSubConflict(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {
        }

        #endregion
    }
}
