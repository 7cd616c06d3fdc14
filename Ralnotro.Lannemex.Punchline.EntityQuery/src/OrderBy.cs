/*
 * Builds one ORDER BY term from field metadata, comparing case-insensitively with SQLite's NOCASE
 * collation and choosing ASC or DESC from IsAscendingBy.
 */
using Ralnotro.Lannemex.Punchline.Metadata;
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    public class OrderBy : IOrderBy, ISqlScriptable
    {
        public string FieldName { get; set; }

        public bool IsAscendingBy { get; set; }

        public int OrderIndex { get; set; }

        public string GetScript()
        {
            FieldInfo fieldInfo = FieldMetadata.FieldInfos[this.FieldName];
            string result = string.Format("{0} {1} {2}", fieldInfo.Name, "COLLATE NOCASE", IsAscendingBy ? "ASC" : "DESC");
            return result;
        }
    }
}
