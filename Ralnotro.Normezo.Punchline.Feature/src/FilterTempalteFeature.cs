/*
 * Wraps FilterTempalteDataAccess for adding, updating, deleting and loading filter templates, with
 * a new data-access object on each call, and copies every loaded base entity into a
 * FilterTempalteExtension so callers get the typed QueryFilters view.
 */
namespace Ralnotro.Normezo.Punchline.Feature
{
    using Ralnotro.Lannemex.Punchline.DataAccess;

    using System.Collections.Generic;
    using System.Linq;

    public class FilterTempalteFeature
    {
        public int Add(FilterTempalteExtension entity)
        {
            return new FilterTempalteDataAccess().Add(entity);
        }

        public void Update(FilterTempalteExtension entity)
        {
            new FilterTempalteDataAccess().Update(entity);
        }

        public void Delete(int Key)
        {
            new FilterTempalteDataAccess().Delete(Key);
        }

        public FilterTempalteExtension GetEntity(int Key)
        {
            return CastFilterTempalteExtension(new FilterTempalteDataAccess().GetEntity(Key));
        }

        public List<FilterTempalteExtension> GetAll()
        {
            // Each loaded template goes through CastFilterTempalteExtension, and an empty store
            // gives an empty list.
            return new FilterTempalteDataAccess().GetAll().Select(p => CastFilterTempalteExtension(p)).ToList<FilterTempalteExtension>();
        }

        /// <summary>
        /// Copies seven properties by hand, including the raw Filters string that QueryFilters
        /// reads; a base property not listed here is lost, and a null template throws
        /// NullReferenceException.
        /// </summary>
        protected FilterTempalteExtension CastFilterTempalteExtension(Ralnotro.Lannemex.Punchline.Entities.FilterTempalte template)
        {
            return new FilterTempalteExtension()
            {
                TargetEntityType = template.TargetEntityType,
                Filters = template.Filters,
                Key = template.Key,
                Name = template.Name,
                CreatedDate = template.CreatedDate,
                Description = template.Description,
                BelongedAccountKey = template.BelongedAccountKey
            };
        }
    }
}
