/*
 * Pairs a filled DataTable with the FieldInfo list that describes its columns in the same order.
 */
using System.Collections.Generic;
using System.Data;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.Export
{
    public class ExportQueryResult
    {
        public DataTable DataTable { get; set; }

        public List<FieldInfo> FieldInfos { get; set; }
    }
}
