/*
 * Binds an account key and an entity type. On Build it gets the matching export query from the
 * factory and runs it, returning the raw query result.
 */
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.Export
{
    public class EntityCsvResultBuilder : CsvResultBuilder
    {
        private int _accountKey;
        private EntityType _entityType;
        public EntityCsvResultBuilder(int accountKey, EntityType entityType)
        {
            this._accountKey = accountKey;
            this._entityType = entityType;
        }

        public EntityType EntityType
        {
            get { return _entityType; }
        }

        /// <summary>
        /// The database query runs only when Build is called and runs again on every call. An
        /// entity type the factory does not handle throws from there.
        /// </summary>
        public override ExportQueryResult Build()
        {
            BaseExportEntityQuery query =
                ExportEntityQueryFactory.GetExportEntityQuery(this.EntityType);
            var result = query.Query(this._accountKey);
            return result;
        }

    }
}
