/*
 * Carries out local add, edit, delete, permanent delete, revoke and tab-separated text upload for
 * one entity type over the local SQLite store; subclasses supply the type, the edit fields and
 * parent resolution. Each write method copies its input to a list, opens a connection and
 * transaction through SqliteHelper, calls the data access objects DataAccessFactory returns for
 * EntityType, and commits. Afterwards it reports through its event, which the sync Edit raises
 * only on request. Local status changes are decided from the SyncStatus stored in the table, not
 * from the entity in memory. Upload parses rows into entities, resolves parents, splits them into
 * existing and new by name and parent key, and passes them through Add and the full Edit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Ralnotro.FileParser;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.EntityProvider
{
    /// <summary>
    /// 实体提供者基类：本地新增、编辑、删除、永久删除、撤销以及文本批量上传的公共流程。
    /// 本地操作（设置默认值/备份）改变同步状态：新增 => LocalNew，编辑 => LocalUpdated（LocalNew 保持不变），
    /// 删除 => LocalDeleted（LocalNew 直接删除）；同步或下载写回时按调用方给定的值保存。
    /// </summary>
    public abstract class EntityProvider : IEntityProvider
    {
        /// <summary>
        /// Each entity event is raised once per call, after the transaction commits, with
        /// TotalCount and FinishedCount both set to the number of input entities; an exception
        /// before that point raises nothing.
        /// </summary>
        public event EventHandler<EntityProcessingEventArgs> AddProcessing;
        public event EventHandler<ProcessingEventArgs> RevokeProcessing;
        public event EventHandler<EntityProcessingEventArgs> EditProcessing;
        public event EventHandler<EntityProcessingEventArgs> RemoveProcessing;

        protected abstract EntityType EntityType { get; }

        /// <summary>
        /// 文本上传时不含表头的列顺序（显示名）
        /// </summary>
        protected virtual string[] GetHeaders
        {
            // With this empty default, a header line with any column fails ValidateHeader, and
            // headerless rows get an empty mapping.
            get { return new string[0]; }
        }

        private string TypeName
        {
            get { return EntityDataAccessCache.EntityTypeNames[EntityType]; }
        }

        public virtual void CalculateErrors(IEnumerable<IEntity> entities)
        {
            // Errors are cleared first so each entity keeps only what this Validate call reports.
            entities.Everyone(p =>
            {
                p.Errors.Clear();
                p.Validate();
            });
        }

        public virtual List<IEntity> Add(IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            // Local add: defaults and LocalNew status, duplicate and limit checks, no parent
            // lookup.
            return Add(entities, cancelToken, true, false);
        }

        /// <summary>
        /// Returns only the rows inserted, while the event still gets every input entity. With
        /// isSetDefaultValue false, the entities are written as given: status untouched, no excess
        /// or duplicate check, and none filtered out by HasError.
        /// </summary>
        public virtual List<IEntity> Add(IEnumerable<IEntity> entities, CancellationToken cancelToken, bool isSetDefaultValue,
                                         bool isResolveParent, int accountKey = 0)
        {
            cancelToken.ThrowIfCancellationRequested();
            // Materialized once so the same objects are stamped, checked, filtered and reported.
            List<IEntity> list = entities.ToList();
            List<IEntity> toBeAdded = list;
            // 本地新增：默认值、新增状态
            if (isSetDefaultValue)
            {
                list.Everyone(p =>
                {
                    SetDefaultValue(p);
                    p.SyncStatus = SyncStatusType.LocalNew;
                    p.ConflictStatus = ConflictStatusType.None;
                });
            }

            var dataAccess = DataAccessFactory.GetEntityDataAccess(EntityType);
            // An exception before Commit leaves the transaction uncommitted, so a throw from
            // ResolveParent, ValidateExcess or the insert saves nothing of the batch.
            using (SQLiteConnection conn = SqliteHelper.CreateConnection())
            {
                conn.Open();
                using (SQLiteTransaction tran = conn.BeginTransaction())
                {
                    if (isResolveParent)
                    {
                        // Runs inside the same transaction and before the duplicate check, so
                        // whatever it writes is committed or dropped together with the batch.
                        ResolveParent(accountKey, list, cancelToken, tran);
                    }
                    if (isSetDefaultValue)
                    {
                        // Both checks run on the full list and the filter comes after them: the
                        // limit check may throw for the whole batch, while duplicates only get
                        // errors and are left out of toBeAdded.
                        ValidateExcess(list, cancelToken);
                        ProcessDuplicate(list, cancelToken);
                        toBeAdded = list.Where(p => !p.HasError).ToList();
                    }
                    if (toBeAdded.Count > 0)
                    {
                        // Inserts every non-primary-key column of the type's table, so these
                        // entities do not supply the primary key.
                        dataAccess.Add(toBeAdded, FieldMetadata.FieldsInTables[TypeName].Where(p => !p.IsPrimaryKey).Select(p => p.FieldName), cancelToken, tran);
                    }
                    tran.Commit();
                }
            }

            // Reports list rather than toBeAdded, so handlers also see the entities rejected with
            // errors.
            OnProcessing(AddProcessing, list);
            return toBeAdded;
        }

        public virtual List<IEntity> Edit(IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            // Local edit: writes GetEditFields, sets defaults, backs up and marks status, resolves
            // children, and keeps the backup for Revoke.
            return Edit(entities, cancelToken, GetEditFields(), true, true, false, false, false);
        }

        /// <summary>
        /// 同步写回：按给定字段保存实体本身的值（不备份、不改同步状态），没有错误的实体移除备份；
        /// logOperatingEntities 为 true 时报告 EditProcessing。
        /// </summary>
        public virtual List<IEntity> Edit(IEnumerable<IEntity> entities, CancellationToken cancelToken, IEnumerable<string> fieldsToUpdate, bool logOperatingEntities = false)
        {
            List<IEntity> list = entities.ToList();
            // isBackup is false, so status and fields come from the caller, no duplicate check
            // runs and every entity is written; children are resolved after the write.
            EditEntities(list, cancelToken, fieldsToUpdate, false, false, false, true, false, 0);
            using (SQLiteConnection conn = SqliteHelper.CreateConnection())
            {
                conn.Open();
                using (SQLiteTransaction tran = conn.BeginTransaction())
                {
                    // Runs in a second transaction after EditEntities has committed, so the
                    // entities without errors no longer have a copy for Revoke to restore.
                    DataAccessFactory.GetEntityBackupDataAccess(EntityType).Remove(list.Where(p => !p.HasError).Select(p => p.Key), cancelToken, tran);
                    tran.Commit();
                }
            }
            if (logOperatingEntities)
            {
                OnProcessing(EditProcessing, list);
            }
            return list;
        }

        public virtual List<IEntity> Edit(IEnumerable<IEntity> entities, CancellationToken cancelToken,
                                          IEnumerable<string> fieldNames,
                                          bool isBackup, bool isSetDefaultValue, bool isRemoveBackup, bool isResolveChildren,
                                          bool isResolveParent, int accountKey = 0)
        {
            List<IEntity> list = entities.ToList();
            // Returns the entities actually written, which with isBackup set excludes those
            // ProcessDuplicate flagged; the event still gets the whole list.
            var edited = EditEntities(list, cancelToken, fieldNames, isBackup, isSetDefaultValue, isRemoveBackup, isResolveChildren, isResolveParent, accountKey);
            OnProcessing(EditProcessing, list);
            return edited;
        }

        public virtual List<IEntity> Remove(IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            cancelToken.ThrowIfCancellationRequested();
            List<IEntity> list = entities.ToList();
            // 未发布的本地新增实体直接删除，其余实体备份后标记为本地删除，等待同步
            var storedStatus = GetStoredSyncStatus(list.Select(p => p.Key), cancelToken);
            var localNews = list.Where(p => storedStatus.ContainsKey(p.Key) && storedStatus[p.Key] == SyncStatusType.LocalNew).ToList();
            var toBeMarked = list.Except(localNews).ToList();
            toBeMarked.Everyone(p =>
            {
                p.SyncStatus = SyncStatusType.LocalDeleted;
                p.ModifiedDate = DateTime.Now;
                // Appends the status and date columns to an entity's non-empty change list.
                AddSystemFields(p);
            });
            // Resets local-new entities to LocalNew in memory so the event reports the status they
            // had when deleted.
            localNews.Everyone(p => p.SyncStatus = SyncStatusType.LocalNew);

            // Removal uses the connection with foreign keys on, unlike Revoke, so the schema's
            // foreign-key actions apply when rows are deleted.
            using (SQLiteConnection conn = SqliteHelper.CreateConnectionWithForeign())
            {
                conn.Open();
                using (SQLiteTransaction tran = conn.BeginTransaction())
                {
                    // The backup by key comes before the status edit, so the copy is the row as
                    // stored before LocalDeleted was written.
                    DataAccessFactory.GetEntityBackupDataAccess(EntityType).Backup(toBeMarked.Select(p => p.Key), cancelToken, tran);
                    // Only the status and date columns are written; the marked row keeps its other
                    // stored values.
                    DataAccessFactory.GetEntityDataAccess(EntityType).Edit(toBeMarked, GetSystemFields(), cancelToken, tran);
                    // Runs in the same transaction as the marking, so all changes of the call are
                    // saved or none are.
                    RemoveEntities(localNews, cancelToken, tran);
                    tran.Commit();
                }
            }

            OnProcessing(RemoveProcessing, list);
            return list;
        }

        /// <summary>
        /// Deletes rows whatever their status, with no backup, and also drops their existing
        /// backups, so Revoke has nothing left to restore for them.
        /// </summary>
        public virtual List<IEntity> RemovPermanently(IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            cancelToken.ThrowIfCancellationRequested();
            List<IEntity> list = entities.ToList();
            using (SQLiteConnection conn = SqliteHelper.CreateConnectionWithForeign())
            {
                conn.Open();
                using (SQLiteTransaction tran = conn.BeginTransaction())
                {
                    RemoveEntities(list, cancelToken, tran);
                    tran.Commit();
                }
            }

            OnProcessing(RemoveProcessing, list);
            return list;
        }

        /// <summary>
        /// Returns one EntityResult per data row. ErrorCode stays Success when no entity has
        /// errors, also for empty or null content. It becomes ContentTemplateError when the first
        /// row's mapping fails, Failed when every entity has errors, and PartialSuccess otherwise.
        /// </summary>
        public virtual UploadResult Upload(int accountKey, string content, CancellationToken cancelToken, UploadParameters parameter = null, bool isContainsHeader = false)
        {
            UploadResult result = new UploadResult { ErrorCode = ErrorCode.Success, Results = new List<EntityResult>() };
            // 粘贴文本：Tab 分隔，可带显示名表头
            using (var parser = new CsvFileParser(new MemoryStream(Encoding.UTF8.GetBytes(content ?? string.Empty)), Encoding.UTF8)
                                    {
                                        Delimiter = "\t",
                                        ContainHeaderLine = isContainsHeader,
                                        AllowMissingField = true,
                                        KeepRawEntryString = true
                                    })
            {
                Entry entry;
                int position = 0;
                while ((entry = parser.NextEntry()) != null)
                {
                    cancelToken.ThrowIfCancellationRequested();
                    // The mapping is resolved per row: with a header it is the parser's, otherwise
                    // it depends on that row's field count.
                    Dictionary<string, int> fieldMappings = ResolveHeader(isContainsHeader, parameter, entry);
                    // Only the first data row is checked; on failure the method returns at once
                    // and nothing is saved.
                    if (position == 0 && !ValidateHeader(fieldMappings, parameter))
                    {
                        result.ErrorCode = ErrorCode.ContentTemplateError;
                        return result;
                    }
                    entry.FieldMappings = fieldMappings;
                    position++;
                    // ConvertEntity runs for every row; the base version throws
                    // NotSupportedException, which leaves Upload without saving anything.
                    result.Results.Add(new EntityResult
                                           {
                                               Position = position,
                                               Origin = entry.RawEntryString,
                                               Entry = entry,
                                               Entity = ConvertEntity(accountKey, entry, parameter)
                                           });
                }
            }

            List<IEntity> entities = result.Results.Select(p => p.Entity).ToList();
            // Entities with conversion errors stay in the results but are not saved.
            List<IEntity> validEntities = entities.Where(p => !p.HasError).ToList();
            if (validEntities.Count > 0)
            {
                // Parents are resolved in their own committed transaction first, so the lookups
                // and writes that follow see any rows it wrote.
                if (CheckResolveParent(parameter))
                {
                    using (SQLiteConnection conn = SqliteHelper.CreateConnection())
                    {
                        conn.Open();
                        using (SQLiteTransaction tran = conn.BeginTransaction())
                        {
                            ResolveParent(accountKey, validEntities, cancelToken, tran);
                            tran.Commit();
                        }
                    }
                }

                // Existing rows are matched in two steps: GetExists fetches same-name rows of the
                // account, and CheckExists pairs them by parent key and gives matched entities the
                // stored Key.
                List<IEntity> exists = GetExists(accountKey, validEntities, cancelToken, parameter);
                List<IEntity> toAddedEntities, toEditedEntities;
                CheckExists(validEntities, exists, out toAddedEntities, out toEditedEntities);
                if (toAddedEntities.Count > 0)
                {
                    // A local add with isResolveParent false, since parents are already set;
                    // errors that ProcessDuplicate adds here land on the same objects, so they
                    // count in the final ErrorCode.
                    Add(toAddedEntities, cancelToken, true, false, accountKey);
                }
                if (toEditedEntities.Count > 0)
                {
                    // 空单元格不覆盖已存的值：只写给出的字段与系统字段
                    toEditedEntities.Everyone(p => p.ChangedFieldNames.AddRange(GetSystemFields()));
                    // A local edit: stored LocalNew rows stay LocalNew, others become
                    // LocalUpdated, backups are taken, and entities flagged as duplicates are not
                    // written.
                    Edit(toEditedEntities, cancelToken, GetEditFields(), true, true, false, false, false, accountKey);
                }
            }

            if (entities.Any(p => p.HasError))
            {
                // Example: with five rows and two in error the result is PartialSuccess, and with
                // all five in error it is Failed; errors set by Add or Edit above are included.
                result.ErrorCode = entities.All(p => p.HasError) ? ErrorCode.Failed : ErrorCode.PartialSuccess;
            }
            return result;
        }

        public virtual int GetTotalCount(int accountKey)
        {
            return DataAccessFactory.GetEntityDataAccess(EntityType).GetTotalCount(accountKey);
        }

        public virtual int GetTotalCountByParent(int parentKey)
        {
            return DataAccessFactory.GetEntityDataAccess(EntityType).GetTotalCountByParent(parentKey);
        }

        /// <summary>
        /// Restores the backed-up rows for the given keys; isCascading is passed through to the
        /// backup data access.
        /// </summary>
        public virtual void Revoke(IEnumerable<int> entities, CancellationToken cancelToken, bool isCascading)
        {
            cancelToken.ThrowIfCancellationRequested();
            List<int> keys = entities.ToList();
            // 不开外键：恢复用 REPLACE，外键级联会删掉子实体
            using (SQLiteConnection conn = SqliteHelper.CreateConnection())
            {
                conn.Open();
                using (SQLiteTransaction tran = conn.BeginTransaction())
                {
                    DataAccessFactory.GetEntityBackupDataAccess(EntityType).Revoke(keys, cancelToken, tran, isCascading);
                    tran.Commit();
                }
            }

            if (RevokeProcessing != null)
            {
                // Both counts are the number of keys passed in, duplicates included.
                RevokeProcessing(this, new ProcessingEventArgs { TotalCount = keys.Count, FinishedCount = keys.Count });
            }
        }

        public virtual IEntity ConvertEntity(int accountKey, Entry entry, UploadParameters parameter = null)
        {
            // Types that accept text upload override this; the base rejects upload for its type.
            throw new NotSupportedException(string.Format("{0} can not be uploaded from text", EntityType));
        }

        /// <summary>
        /// 按名称查找账户下已存在的实体
        /// </summary>
        public virtual List<IEntity> GetExists(int accountKey, IEnumerable<IEntity> inputs, CancellationToken cancelToken, UploadParameters parameter = null)
        {
            List<IEntity> names = inputs.ToList();
            if (names.Count == 0)
            {
                return new List<IEntity>();
            }
            FieldInfo[] selectFields = FieldMetadata.FieldsInTables[TypeName].ToArray();
            string uidName = FieldMetadata.FieldInfos[FieldMetadata.ObjectNames[TypeName]].Name;
            // Empty input has already returned, so an IN clause is never empty. Parameters follow
            // placeholder order: the account key first, then one name per input. For example, two
            // inputs give "?,?" with values account key, first name, second name.
            var parameters = new[] { accountKey }.Cast<object>().Concat(names.Select(p => p.EntityName)).Select(p => new SQLiteParameter { Value = p });
            // Only rows of the given account are read, ordered by Key, so among several stored
            // rows with the same name and parent CheckExists takes the lowest Key.
            DataTable table = SqliteHelper.ExecuteDataSet(SqliteHelper.CONNECTION_STRING,
                                                   string.Format("SELECT {0} FROM {1} WHERE BelongedAccountKey = ? AND {2} IN ({3}) ORDER BY [Key]", selectFields.Select(p => p.Name).CommaBracketJoin(),
                                                                 EntityDataAccessCache.PrimaryFields[EntityType].QueryPerspective, uidName, "?".Repeat(",", names.Count)),
                                                   CommandType.Text, parameters.ToArray()).Tables[0];
            // 按输入实体的类型读出行（与 IEntityDataAccess.Get 相同的赋值）
            var setter = typeof(EntityValueSetter).GetMethod("SetEntityValue").MakeGenericMethod(names[0].GetType());
            // Every row is built as the runtime type of the first input through SetEntityValue<T>.
            return table.Rows.Cast<DataRow>().Select(row => (IEntity)setter.Invoke(null, new object[] { row, selectFields, EntityDataAccessCache.EntityPropertyInfos[EntityType] })).ToList();
        }

        /// <summary>
        /// 同一父实体下同名的实体视为已存在，取其 Key 编辑；其余新增
        /// </summary>
        public virtual void CheckExists(List<IEntity> validEntities, List<IEntity> exists, out List<IEntity> toAddedEntities, out List<IEntity> toEditedEntities)
        {
            toAddedEntities = new List<IEntity>();
            toEditedEntities = new List<IEntity>();
            foreach (var item in validEntities)
            {
                // Parent keys are compared with object.Equals on the boxed values, so for types
                // without a parent (both null) the name alone decides; an input named A under
                // parent 5 matches a stored A under 5, not one under 3.
                var exist = exists.FirstOrDefault(p => p.EntityName == item.EntityName && Equals(GetParentKey(p), GetParentKey(item)));
                if (exist != null)
                {
                    // Taking the stored Key makes the later Edit update that row instead of
                    // inserting a new one.
                    item.Key = exist.Key;
                    toEditedEntities.Add(item);
                }
                else
                {
                    toAddedEntities.Add(item);
                }
            }
        }

        public abstract string[] GetEditFields();

        /// <summary>
        /// Called within the caller's transaction; Add, EditEntities and Upload invoke it only on
        /// request.
        /// </summary>
        public abstract void ResolveParent(int accountKey, IEnumerable<IEntity> entities, CancellationToken token, SQLiteTransaction transaction, bool autoGenerateParent = true);

        protected virtual void SetDefaultValue(IEntity entity)
        {
            entity.ModifiedDate = DateTime.Now;
        }

        /// <summary>
        /// 检查数量上限，超出时抛出 EntityExcessException
        /// </summary>
        protected virtual void ValidateExcess(IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
        }

        /// <summary>
        /// 检查重名，重名的实体加上错误，不保存
        /// </summary>
        protected virtual void ProcessDuplicate(IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
        }

        /// <summary>
        /// 没有上传参数时父实体名称写在行里，需要按名称解析父实体
        /// </summary>
        protected virtual bool CheckResolveParent(UploadParameters parameter)
        {
            // With parameters, the parent comes from them and ResolveHeader skips those leading
            // columns.
            return parameter == null;
        }

        /// <summary>
        /// 表头中的每一列都必须是本类型的列
        /// </summary>
        protected virtual bool ValidateHeader(Dictionary<string, int> fieldMappings, UploadParameters parameter)
        {
            // An empty mapping passes, and headerless mappings are drawn from GetHeaders, so with
            // this base version only a pasted header line can fail here.
            return fieldMappings.Keys.All(p => GetHeaders.Contains(p));
        }

        /// <summary>
        /// 有表头时使用表头；否则按 GetHeaders 的顺序对应各列，上传参数已给出的父实体列（前 Count 列）跳过
        /// </summary>
        protected virtual Dictionary<string, int> ResolveHeader(bool isContainsHeader, UploadParameters parameter, Entry entry)
        {
            if (isContainsHeader)
            {
                return entry.FieldMappings;
            }
            Dictionary<string, int> result = new Dictionary<string, int>();
            // Example: headers H1..H4, parameter.Count 1 and a two-field row give H2->0 and H3->1;
            // fields past the last header stay unmapped, and with fewer fields the later headers
            // are left out.
            var headers = GetHeaders.Skip(parameter != null ? parameter.Count : 0).Take(entry.FieldCount).ToArray();
            for (int i = 0; i < headers.Length; i++)
            {
                result.Add(headers[i], i);
            }
            return result;
        }

        /// <summary>
        /// Shared core of the Edit overloads: it stamps entities and marks their status in memory,
        /// then in one transaction resolves parents, backs up, writes, removes backups and resolves
        /// children as flagged; it returns what was written.
        /// </summary>
        private List<IEntity> EditEntities(List<IEntity> list, CancellationToken cancelToken, IEnumerable<string> fieldNames,
                                           bool isBackup, bool isSetDefaultValue, bool isRemoveBackup, bool isResolveChildren,
                                           bool isResolveParent, int accountKey)
        {
            cancelToken.ThrowIfCancellationRequested();
            List<IEntity> toBeEdited = list;
            if (isSetDefaultValue)
            {
                list.Everyone(p => SetDefaultValue(p));
            }
            // 本地编辑：已同步的实体变为本地修改，本地新增的实体保持新增
            if (isBackup)
            {
                // Read outside the transaction from the stored rows; keys missing from the table
                // get LocalUpdated.
                var storedStatus = GetStoredSyncStatus(list.Select(p => p.Key), cancelToken);
                list.Everyone(p =>
                {
                    p.SyncStatus = storedStatus.ContainsKey(p.Key) && storedStatus[p.Key] == SyncStatusType.LocalNew
                                       ? SyncStatusType.LocalNew
                                       : SyncStatusType.LocalUpdated;
                    p.ModifiedDate = DateTime.Now;
                    AddSystemFields(p);
                });
            }

            var dataAccess = DataAccessFactory.GetEntityDataAccess(EntityType);
            var backupDataAccess = DataAccessFactory.GetEntityBackupDataAccess(EntityType);
            using (SQLiteConnection conn = SqliteHelper.CreateConnection())
            {
                conn.Open();
                using (SQLiteTransaction tran = conn.BeginTransaction())
                {
                    if (isResolveParent)
                    {
                        ResolveParent(accountKey, list, cancelToken, tran);
                    }
                    if (isBackup)
                    {
                        // The duplicate check and the backup run only for local edits; with
                        // isBackup false every entity is written, errors or not.
                        ProcessDuplicate(list, cancelToken);
                        toBeEdited = list.Where(p => !p.HasError).ToList();
                        // The backup comes before the write, so the copy holds the row as it was
                        // before this edit.
                        backupDataAccess.Backup(toBeEdited.Select(p => p.Key), cancelToken, tran);
                    }
                    if (toBeEdited.Count > 0)
                    {
                        dataAccess.Edit(toBeEdited, fieldNames, cancelToken, tran);
                    }
                    if (isRemoveBackup)
                    {
                        // Uses toBeEdited, so backups of entities filtered out as duplicates stay.
                        backupDataAccess.Remove(toBeEdited.Select(p => p.Key), cancelToken, tran);
                    }
                    if (isResolveChildren)
                    {
                        dataAccess.ResolveChildren(toBeEdited.Select(p => p.Key), cancelToken, tran);
                    }
                    tran.Commit();
                }
            }
            return toBeEdited;
        }

        private void RemoveEntities(List<IEntity> list, CancellationToken cancelToken, SQLiteTransaction tran)
        {
            var keys = list.Select(p => p.Key).ToList();
            // Conflict and backup rows are removed by key before the entity rows, all in the
            // caller's transaction.
            DataAccessFactory.GetEntityConflictDataAccess(EntityType).Remove(keys, cancelToken, tran);
            DataAccessFactory.GetEntityBackupDataAccess(EntityType).Remove(keys, cancelToken, tran);
            DataAccessFactory.GetEntityDataAccess(EntityType).Remove(list, cancelToken, tran);
        }

        /// <summary>
        /// 同步状态与修改时间（实体只写改变的字段时也要写这两个字段）
        /// </summary>
        private List<string> GetSystemFields()
        {
            // Matches on property Name but returns the column FieldName, the form Add and Edit
            // pass to the data access.
            return FieldMetadata.FieldsInTables[TypeName].Where(p => p.Name == "SyncStatus" || p.Name == "ModifiedDate").Select(p => p.FieldName).ToList();
        }

        private void AddSystemFields(IEntity entity)
        {
            // Null or empty change lists are left as they are; otherwise only the system columns
            // not already present are appended.
            if (entity.ChangedFieldNames != null && entity.ChangedFieldNames.Count > 0)
            {
                entity.ChangedFieldNames.AddRange(GetSystemFields().Except(entity.ChangedFieldNames));
            }
        }

        private Dictionary<int, SyncStatusType> GetStoredSyncStatus(IEnumerable<int> keys, CancellationToken cancelToken)
        {
            // Empty input returns an empty map without a query, and keys with no stored row are
            // absent from the result.
            var keyList = keys.Distinct().ToList();
            if (keyList.Count == 0)
            {
                return new Dictionary<int, SyncStatusType>();
            }
            string primaryName = EntityDataAccessCache.PrimaryFields[EntityType].Name.Bracket();
            return SqliteHelper.ExecuteDataSet(SqliteHelper.CONNECTION_STRING,
                                               string.Format("SELECT {0}, SyncStatus FROM {1} WHERE {0} IN ({2})", primaryName, TypeName.Bracket(), "?".Repeat(",", keyList.Count)),
                                               CommandType.Text, keyList.Select(p => new SQLiteParameter { Value = p }).ToArray())
                .Tables[0].Rows.Cast<DataRow>().ToDictionary(p => Convert.ToInt32(p[0]), p => (SyncStatusType)Convert.ToInt32(p[1]));
        }

        private object GetParentKey(IEntity entity)
        {
            // Looks up a property named Belonged{parent type name}Key by reflection; returns null
            // when the type has no parent type or no such property.
            EntityType parentType = EntityRelation.GetParentType(EntityType);
            System.Reflection.PropertyInfo property;
            if (parentType == EntityType.None ||
                !EntityDataAccessCache.EntityPropertyInfos[EntityType].TryGetValue(string.Format("Belonged{0}Key", EntityDataAccessCache.EntityTypeNames[parentType]), out property))
            {
                return null;
            }
            return property.GetValue(entity, null);
        }

        private void OnProcessing(EventHandler<EntityProcessingEventArgs> handler, List<IEntity> entities)
        {
            if (handler != null)
            {
                handler(this, new EntityProcessingEventArgs { TotalCount = entities.Count, FinishedCount = entities.Count, Entities = entities });
            }
        }
    }
}
