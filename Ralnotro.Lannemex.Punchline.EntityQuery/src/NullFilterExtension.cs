/*
 * Extension helpers that wrap a single filter in an OR group with an IS NULL or IS NOT NULL test
 * on its own field. ResolveNull applies this only where SQL's NULL handling would silently drop
 * rows.
 */
using System;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    public static class NullFilterExtension
    {
        public static UnionIsNullFilterGroup UnionNull(this FilterItem filter)
        {
            return new UnionIsNullFilterGroup(filter);
        }

        public static UnionIsNotNullFilterGroup UnionNotNull(this FilterItem filter)
        {
            return new UnionIsNotNullFilterGroup(filter);
        }

        public static IFilter ResolveNull(this FilterItem filter)
        {
            if (string.IsNullOrEmpty(filter.FieldName))
            {
                throw new ArgumentException("FieldName should not null or empty");
            }
            // Negated operators (!=, NOT IN, NOT LIKE) evaluate to unknown when the column is
            // NULL. On a nullable string field, the filter is therefore ORed with IS NULL so that
            // those rows still match.
            switch (filter.CompareType)
            {
                case CompareType.NotEqual:
                case CompareType.NotIn:
                case CompareType.NotStartsWith:
                case CompareType.NotEndsWith:
                case CompareType.NotContains:
                    FieldInfo fieldInfo = FieldMetadata.FieldInfos[filter.FieldName];
                    if (fieldInfo.CLRType == typeof(string) && fieldInfo.IsNullable)
                    {
                        return filter.UnionNull();
                    }
                    else
                    {
                        return filter;
                    }

                // These operators, including None, are returned unchanged, and a value outside
                // both lists throws.
                case CompareType.None:
                case CompareType.Equal:
                case CompareType.GreaterThan:
                case CompareType.GreaterThanOrEqual:
                case CompareType.LessThanOrEqual:
                case CompareType.LessThan:
                case CompareType.Between:
                case CompareType.In:
                case CompareType.StartsWith:
                case CompareType.EndsWith:
                case CompareType.Contains:
                case CompareType.IsEmpty:
                case CompareType.IsNotEmpty:
                case CompareType.IsNull:
                case CompareType.IsNotNull:
                    return filter;
                default:
                    throw new ArgumentException(string.Format("{0} is not supported", filter.CompareType));
            }
        }
    }
}
