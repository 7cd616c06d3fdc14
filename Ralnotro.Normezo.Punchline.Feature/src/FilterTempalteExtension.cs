/*
 * Exposes a template's serialized Filters string as a typed filter list, where reading
 * deserializes the string and writing serializes a list back into it.
 */
namespace Ralnotro.Normezo.Punchline.Feature
{
    using System.Collections.Generic;

    using Ralnotro.Lannemex.Punchline.Common;
    using Ralnotro.Lannemex.Punchline.EntityQuery;

    public class FilterTempalteExtension : Ralnotro.Lannemex.Punchline.Entities.FilterTempalte
    {
        public List<IFilter> QueryFilters
        {
            get
            {
                return SerializerHelper.Deserialize<List<IFilter>>(Filters);
            }
            set
            {
                Filters = SerializerHelper.Serialize<List<IFilter>>(value);
            }
        }

        /// <summary>
        /// QueryFilters is derived from Filters, so it is reported as changed too; edits to a list
        /// already read are not stored until it is assigned back.
        /// </summary>
        protected override void OnFiltersChanged()
        {
            base.OnFiltersChanged();
            OnPropertyChanged("QueryFilters");
        }
    }
}
