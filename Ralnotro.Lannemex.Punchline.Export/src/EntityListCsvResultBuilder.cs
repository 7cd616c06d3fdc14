using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.Export
{
    /// <summary>
    /// Produces the result from entities already queried (the rows of a report grid): one column
    /// per field that maps to a property of the entity type, in the order the fields are given.
    /// </summary>
    public class EntityListCsvResultBuilder : CsvResultBuilder
    {
        private readonly EntityType _entityType;
        private readonly IEnumerable<string> _fieldNames;
        private readonly IEnumerable<IEntity> _entities;

        public EntityListCsvResultBuilder(EntityType entityType, IEnumerable<string> fieldNames, IEnumerable<IEntity> entities)
        {
            _entityType = entityType;
            _fieldNames = fieldNames;
            _entities = entities;
        }

        public override ExportQueryResult Build()
        {
            var propertyInfos = EntityDataAccessCache.EntityPropertyInfos[_entityType];
            List<FieldInfo> fieldInfos = _fieldNames.Select(p => FieldMetadata.FieldInfos[p]).Where(p => propertyInfos.ContainsKey(p.PropertyName)).ToList();
            var dt = new DataTable(EntityDataAccessCache.EntityTypeNames[_entityType]);
            foreach (FieldInfo fieldInfo in fieldInfos)
            {
                dt.Columns.Add(fieldInfo.FieldName, typeof(object));
            }
            foreach (IEntity entity in _entities)
            {
                dt.Rows.Add(fieldInfos.Select(p => propertyInfos[p.PropertyName].GetValue(entity, null)).ToArray());
            }
            return new ExportQueryResult { DataTable = dt, FieldInfos = fieldInfos };
        }
    }
}
