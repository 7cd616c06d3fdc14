/*
 * Implements IExportProvider by creating a FullAccountExporter per call and passing every argument
 * through unchanged.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.Export
{
    public class ExportProvider:IExportProvider
    {
       /// <summary>
       /// fileName becomes the prefix of each generated CSV file name.
       /// </summary>
       public void ExportAll(int accountKey, string savePath, string fileName, IEnumerable<EntityType> entityTypes)
        {
            var fullAccountExporter = new FullAccountExporter();
            fullAccountExporter.Build(accountKey, savePath, fileName, entityTypes);
        }
    }
}
