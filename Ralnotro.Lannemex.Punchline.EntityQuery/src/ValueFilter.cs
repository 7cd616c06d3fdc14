/*
 * Defines an abstract filter that compares a field against one value. The KnownType attributes let
 * data-contract serialization read back the listed filter types. Its script is not built here:
 * FilterFactory supplies a filter for CompareType, and the field name and value are copied onto
 * it.
 */
using System.Runtime.Serialization;
using Ralnotro.Lannemex.Punchline.EntityQuery;

namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    [DataContract]
    [KnownType(typeof(GreaterThanOrEqualFilter))]
    [KnownType(typeof(GreaterThanFilter))]
    [KnownType(typeof(NotEndsWithFilter))]
    [KnownType(typeof(ContainsFilter))]
    [KnownType(typeof(ValueFilter))]
    [KnownType(typeof(FilterGroup))]
    [KnownType(typeof(CollectionFilter))]
    [KnownType(typeof(StartsWithFilter))]
    [KnownType(typeof(NotStartsWithFilter))]
    [KnownType(typeof(LessThanFilter))]
    [KnownType(typeof(EqualFilter))]
    [KnownType(typeof(EndsWithFilter))]
    [KnownType(typeof(NotEqualFilter))]
    [KnownType(typeof(NotContainsFilter))]
    [KnownType(typeof(LessThanOrEqualFilter))]
    public abstract class ValueFilter : FilterItem
    {
        [DataMember]
        public object Value { get; set; }

        public override string ToScript()
        {
            // The cast throws if the factory's result is not a ValueFilter.
            ValueFilter v= (ValueFilter) FilterFactory.Get(this.CompareType);
            v.FieldName = this.FieldName;
            v.Value = this.Value;
            return v.ToScript();
        }
    }
}
