/*
 * Entry point for exporting one account's entities; ExportProvider treats the third string as a
 * file-name prefix.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.Export
{
    public interface IExportProvider
    {
       void ExportAll(int accountKey, string savePath, string filePath, IEnumerable<EntityType> entityTypes);
    }
}
