/*
 * Imports a tab-separated UTF-8 bulk file of campaigns, ad groups, ads and keywords for one
 * account, and writes a result file with one line per row. Import reads every row, classifies it
 * with MeasureEntityType and passes it to the per-type importer from BaiduEntityImporterFactory,
 * keeping the results both by type and in file order. Each type is then handled in turn: parents
 * are resolved in a committed transaction, entities are split into new and existing, revalidated,
 * and the valid ones go to the provider's Add and Edit. Progress is reported throughout by
 * changing one shared ImportProgressedEventArgs and raising ImportProgressed asynchronously.
 * Finally every input row is written to a gb2312 CSV with its outcome and errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.Enviroment;
using System.Threading;
using System.Data.SQLite;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.FileParser;
using Ralnotro.Lannemex.Punchline.Metadata;
using System.IO;
using Ralnotro.Lannemex.Punchline.Export;
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Normezo.Punchline.Feature
{
    public class BaiduEntityImporter : IEntityImporter
    {
        /// <summary>
        /// Raised from OnImportProgressed without waiting for handlers, and every report passes the
        /// same args instance.
        /// </summary>
        public event ImportProgressedEventHandler ImportProgressed;
        /// <summary>
        /// 从传进来的数据Entry测量实体类型
        /// </summary>
        public EntityType MeasureEntityType(Entry entry)
        {
            // The status columns are checked in the order ad, keyword, ad group, campaign, and the
            // first one that is present and non-empty decides, so a row with both a keyword status
            // and an ad group status filled in counts as a Keyword. A row with none of them
            // throws, which ends the whole Import before any entity is saved or the result file is
            // written.
            if (entry.FieldMappings.ContainsKey("创意启用/暂停信息")
                && !string.IsNullOrEmpty(entry["创意启用/暂停信息"]))
            {
                return EntityType.Ad;
            }
            else if (entry.FieldMappings.ContainsKey("关键词启用/暂停信息")
                && !string.IsNullOrEmpty(entry["关键词启用/暂停信息"]))
            {
                return EntityType.Keyword;
            }
            else if (entry.FieldMappings.ContainsKey("推广单元启用/暂停信息")
                && !string.IsNullOrEmpty(entry["推广单元启用/暂停信息"]))
            {
                return EntityType.AdGroup;
            }
            else if (entry.FieldMappings.ContainsKey("推广计划启用/暂停信息")
                && !string.IsNullOrEmpty(entry["推广计划启用/暂停信息"]))
            {
                return EntityType.Campaign;
            }
            else
            {
                throw new FormatException("Import file data format invalid!");
            }
        }

        public ImportResult Import(int accountKey, string fileName, CancellationToken cancelToken)
        {
            // The result path is BASE_DATA_PATH\import\ plus a timestamp down to milliseconds, and
            // any existing file with that name is deleted below.
            string resultFileName = string.Format(@"{0}\{1}.csv", Path.Combine(Ralnotro.Lannemex.Punchline.Enviroment.AppVariables.BASE_DATA_PATH, "import"), DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ssfff"));
            // Holds the final counts returned to the caller. All four types are preset, so a type
            // with no rows still reports zeros.
            ImportResult rlt = new ImportResult()
            {
                ResultFileName = resultFileName,
                Results = new Dictionary<EntityType, ImportResultItem>
                { 
                    {EntityType.Campaign,new ImportResultItem()}, 
                    {EntityType.AdGroup,new ImportResultItem()}, 
                    {EntityType.Ad,new ImportResultItem()}, 
                    {EntityType.Keyword,new ImportResultItem()} 
                }
            };
            if (!Directory.Exists(Path.GetDirectoryName(resultFileName)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(resultFileName));
            }
            if (File.Exists(resultFileName))
            {
                File.Delete(resultFileName);
            }

            //From file analysis entires
            Dictionary<EntityType, List<EntityResult>> results = new Dictionary<EntityType, List<EntityResult>>
            { 
                {EntityType.Campaign,new List<EntityResult>()}, 
                {EntityType.AdGroup,new List<EntityResult>()}, 
                {EntityType.Ad,new List<EntityResult>()}, 
                {EntityType.Keyword,new List<EntityResult>()} 
            };
            // Keeps every row in input order, so the result file follows the source file line for
            // line after its header.
            List<EntityResult> allResults = new List<EntityResult>();
            // One args object is reused and changed for every progress report. Its ImportResult is
            // separate from rlt and holds the running counts.
            ImportProgressedEventArgs phase = new ImportProgressedEventArgs()
            {
                Phase = UploadPhase.Reading,
                EntityType = EntityType.None,
                CurrentResult = new ImportResult()
                {
                    Results = new Dictionary<EntityType, ImportResultItem> 
                    { 
                        {EntityType.Campaign,new ImportResultItem()}, 
                        {EntityType.AdGroup,new ImportResultItem()}, 
                        {EntityType.Ad,new ImportResultItem()}, 
                        {EntityType.Keyword,new ImportResultItem()} 
                    }
                }
            };
            OnImportProgressed(phase);
            // The header line supplies the field names, which lets Entry look up values by Chinese
            // column name. Missing fields are allowed, and the raw line is kept for
            // EntityResult.Origin.
            using (CsvFileParser fileParser = new CsvFileParser(fileName, Encoding.UTF8)
            {
                Delimiter = "\t",
                AllowMissingField = true,
                ContainHeaderLine = true,
                KeepRawEntryString = true
            })
            {
                Entry entry;
                // Zero-based index of the data row, not counting the header.
                int position = 0;
                while ((entry = fileParser.NextEntry()) != null)
                {
                    EntityType entityType = MeasureEntityType(entry);
                    IBaiduEntityImporter entityImporter = BaiduEntityImporterFactory.GetImporter(entityType);
                    EntityResult er = entityImporter.Analysis(accountKey, entry);
                    er.Origin = entry.RawEntryString;
                    er.Position = position;
                    er.Entry = entry;
                    results[entityType].Add(er);
                    allResults.Add(er);
                    position++;
                }
            }
            phase.Phase = UploadPhase.Importing;
            phase.EntityType = EntityType.Campaign;
            // Sets each type's progress TotalCount to its row count before any saving starts.
            results.Everyone(p => phase.CurrentResult.Results[p.Key].TotalCount = p.Value.Count);
            OnImportProgressed(phase);
            // Types are handled one after another in the dictionary, which was filled in the order
            // Campaign, AdGroup, Ad, Keyword. A type with no rows is skipped entirely and raises
            // no progress of its own.
            foreach (var kv in results)
            {
                List<IEntity> entities = kv.Value.Select(p => p.Entity).ToList();
                if (entities.Count > 0)
                {
                    EntityType entityType = kv.Key;
                    IEntityProvider provider = EntityProviderFactory.GetEntityProvider(entityType);
                    phase.EntityType = entityType;
                    OnImportProgressed(phase);

                    //register progress report
                    EventHandler<EntityProcessingEventArgs> addProcessing = (object sender, EntityProcessingEventArgs pe) =>
                        {
                            phase.CurrentResult.Results[entityType].AddedCount = pe.FinishedCount;
                            OnImportProgressed(phase);
                        };
                    EventHandler<EntityProcessingEventArgs> editProcessing = (object sender, EntityProcessingEventArgs pe) =>
                        {
                            phase.CurrentResult.Results[entityType].EditedCount = pe.FinishedCount;
                            OnImportProgressed(phase);
                        };
                    provider.AddProcessing += addProcessing;
                    provider.EditProcessing += editProcessing;
                    // Rows whose analysis already failed are left out of every later step and end
                    // up in FailedCount.
                    List<IEntity> entities1 = entities.Where(p => p != null && p.HasError == false).ToList();

                    //Child Resolve
                    using (SQLiteConnection conn = SqliteHelper.CreateConnection())
                    {
                        conn.Open();
                        // Committed, so parents generated on the way stay for the children.
                        using (SQLiteTransaction tran = conn.BeginTransaction())
                        {
                            provider.ResolveParent(accountKey, entities1, cancelToken, tran);
                            tran.Commit();
                        }
                    }
                    //Exists
                    List<IEntity> existFoundResult = provider.GetExists(accountKey, entities1, cancelToken);
                    List<IEntity> existEntities, notExistEntities;
                    provider.CheckExists(entities1, existFoundResult, out notExistEntities, out existEntities);

                    //Prepare systemfield values
                    List<string> systemFields = FieldMetadata.FieldsInTables[EntityDataAccessCache.EntityTypeNames[entityType]]
                        .Where(p => p.Name == "ModifiedDate" || p.Name == "SyncStatus").Select(p => p.FieldName).ToList();

                    //Validate
                    notExistEntities.Everyone(p =>
                    {
                        // Validation runs again after parents are resolved, this time with
                        // ValidationBehavior None instead of the IgnoreParent used during
                        // analysis. ChangeInfo marks these entities as new, along with the fields
                        // the row set.
                        p.ValidationBehavior = ValidationBehavior.None;
                        p.ChangeInfo = new ChangeInfo()
                        {
                            OperationAction = OperationActionType.New,
                            ChangedProperties = p.ChangedFieldNames
                        };
                        p.Validate(null, null);
                    });
                    existEntities.Everyone(p =>
                        {
                            p.ValidationBehavior = ValidationBehavior.None;
                            // Existing entities also carry the table's ModifiedDate and SyncStatus
                            // columns, looked up from FieldMetadata above, so an update writes
                            // them along with the row's own fields.
                            p.ChangedFieldNames.AddRange(systemFields);
                            p.ChangeInfo = new ChangeInfo()
                            {
                                OperationAction = OperationActionType.Update,
                                ChangedProperties = p.ChangedFieldNames
                            };
                            p.Validate(null, null);
                        });

                    List<IEntity> validNotExistEntities = notExistEntities.Where(p => !p.HasError).ToList();
                    List<IEntity> validExistEntities = existEntities.Where(p => !p.HasError).ToList();

                    //Report progress after validation.
                    phase.CurrentResult.Results[entityType].FailedCount = entities.Count - validNotExistEntities.Count - validExistEntities.Count;
                    OnImportProgressed(phase);

                    // Only entities that passed revalidation reach the store. New ones are added,
                    // and existing ones are edited with the provider's list of edit fields.
                    provider.Add(validNotExistEntities, cancelToken, true, true, accountKey);
                    provider.Edit(validExistEntities, cancelToken, provider.GetEditFields(), true, true, false, true, true, accountKey);

                    // Added and Edited are the counts handed to Add and Edit, not counts the
                    // provider reports back.
                    rlt.Results[entityType].TotalCount = entities.Count;
                    rlt.Results[entityType].AddedCount = validNotExistEntities.Count;
                    rlt.Results[entityType].EditedCount = validExistEntities.Count;
                    rlt.Results[entityType].FailedCount = entities.Count - validNotExistEntities.Count - validExistEntities.Count;
                }
            }
            phase.Phase = UploadPhase.Reporting;
            OnImportProgressed(phase);

            //Export result.
            string delimiter = ",";
            // With no rows, the created file is left empty and has no header.
            using (FileStream sw = File.Create(resultFileName))
            {
                byte[] ass = new byte[0];
                if (allResults.Count > 0)
                {
                    // The header is the two result columns followed by the first row's field
                    // names. Union drops duplicates, and unlike the data cells the header names
                    // are not passed through CsvBuilder.
                    string head = string.Join(delimiter, new List<string> { "结果", "原因" }.Union(allResults[0].Entry.FieldMappings.Keys)) + "\n";
                    ass = Encoding.GetEncoding("gb2312").GetBytes(head);
                    sw.Write(ass, 0, ass.Length);
                }
                StringBuilder lineContentStrBil = new StringBuilder();
                foreach (EntityResult er in allResults)
                {
                    lineContentStrBil.Clear();
                    // The outcome is read from HasError after revalidation. Error descriptions are
                    // joined with semicolons into the second column.
                    lineContentStrBil.Append(er.Entity.HasError ? "失败" : "成功");
                    lineContentStrBil.Append(delimiter);
                    lineContentStrBil.Append(er.Entity.HasError ? string.Join(";", er.Entity.Errors.Select(p => p.Description)) : string.Empty);
                    // Cells are written in the entry's field order, each escaped by CsvBuilder and
                    // preceded by a comma.
                    foreach (string cell in er.Entry.FieldValues)
                    {
                        lineContentStrBil.Append(delimiter);
                        lineContentStrBil.Append(CsvBuilder.GetFormatedCellString(cell));
                    }
                    lineContentStrBil.Append("\n");
                    // Each line is encoded as gb2312, not as the UTF-8 of the input file.
                    ass = Encoding.GetEncoding("gb2312").GetBytes(lineContentStrBil.ToString());
                    sw.Write(ass, 0, ass.Length);
                }
            }

            return rlt;
        }

        /// <summary>
        /// Returns without waiting for handlers, which run on other threads and may see phase after
        /// Import has changed it further.
        /// </summary>
        protected void OnImportProgressed(ImportProgressedEventArgs e)
        {
            if (ImportProgressed != null)
            {
                // Raised asynchronously and completed via EndInvoke in the callback; each
                // subscriber is invoked on its own, as BeginInvoke needs a single target.
                foreach (ImportProgressedEventHandler handler in ImportProgressed.GetInvocationList())
                {
                    handler.BeginInvoke(this, e, res => (((System.Runtime.Remoting.Messaging.AsyncResult)res).AsyncDelegate as ImportProgressedEventHandler).EndInvoke(res), null);
                }
            }
        }

    }




}
