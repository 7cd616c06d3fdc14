/*
 * Writes one CSV file per requested entity type for a single account. It creates a result builder
 * for each of the five types. For each type present in entityTypes, it wraps that builder in its
 * own CsvBuilder and writes a file named from savePath, the prefix and the type's display name.
 * Files are written in the fixed order Account, Campaign, AdGroup, Keyword, Ad, whatever order the
 * input has.
 */
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.Export
{
    public class FullAccountExporter
    {
        public void Build(int accountKey, string savePath, string fileName,IEnumerable<EntityType> entityTypes)
        {
            // All five builders are always constructed, but each queries the database only when
            // BuildCsv calls its Build.
            EntityCsvResultBuilder accountBuilder = new EntityCsvResultBuilder(accountKey, EntityType.Account);
            EntityCsvResultBuilder campaignBuilder = new EntityCsvResultBuilder(accountKey, EntityType.Campaign);
            EntityCsvResultBuilder adgroupBuilder = new EntityCsvResultBuilder(accountKey, EntityType.AdGroup);
            EntityCsvResultBuilder keywordBuilder = new EntityCsvResultBuilder(accountKey, EntityType.Keyword);
            EntityCsvResultBuilder adBuilder = new EntityCsvResultBuilder(accountKey, EntityType.Ad);

            // A null entityTypes exports nothing. A type listed twice is still written only once,
            // because each type is tested with Any.
            if (entityTypes != null && entityTypes.Any(p => p == EntityType.Account))
            {
                CsvBuilder accountFileBuilder = new CsvBuilder();
                accountFileBuilder.AddBuilder(accountBuilder);
                // For prefix report the path is savePath, "/", report_推广账户.csv. If that file
                // exists, CreateNew throws and the later types are not exported.
                accountFileBuilder.BuildCsv(savePath + "/" + ExportFileNameGenerater.GetName(EntityType.Account, fileName));
            }
            if (entityTypes != null && entityTypes.Any(p => p == EntityType.Campaign))
            {
                CsvBuilder campaignFileBuilder = new CsvBuilder();
                campaignFileBuilder.AddBuilder(campaignBuilder);
                campaignFileBuilder.BuildCsv(savePath + "/" + ExportFileNameGenerater.GetName(EntityType.Campaign, fileName));
            }
            if (entityTypes != null && entityTypes.Any(p => p == EntityType.AdGroup))
            {
                CsvBuilder adGroupFileBuilder = new CsvBuilder();
                adGroupFileBuilder.AddBuilder(adgroupBuilder);
                adGroupFileBuilder.BuildCsv(savePath + "/" + ExportFileNameGenerater.GetName(EntityType.AdGroup, fileName));
            }
            if (entityTypes != null && entityTypes.Any(p => p == EntityType.Keyword))
            {
                CsvBuilder keywordFileBuilder = new CsvBuilder();
                keywordFileBuilder.AddBuilder(keywordBuilder);
                keywordFileBuilder.BuildCsv(savePath + "/" + ExportFileNameGenerater.GetName(EntityType.Keyword, fileName));
            }
            if (entityTypes != null && entityTypes.Any(p => p == EntityType.Ad))
            {
                CsvBuilder adFileBuilder = new CsvBuilder();
                adFileBuilder.AddBuilder(adBuilder);
                adFileBuilder.BuildCsv(savePath + "/" + ExportFileNameGenerater.GetName(EntityType.Ad, fileName));
            }

        }
    }
}
