/*
 * Builds a serializable tree of query filters that renders itself as SQLite WHERE-clause text.
 * Each leaf FilterItem subclass fixes one CompareType. Its ToScript looks up the column in
 * FieldMetadata by FieldName, passes the column name through Bracket, and formats the operand with
 * GetSqlValue for comparisons or GetEscapeValue for LIKE patterns. FilterGroup joins its
 * children's scripts inside parentheses using the upper-cased FilterType and recurses, so groups
 * can nest. FilterFactory creates an empty leaf for a CompareType, and callers set FieldName and
 * the operand before calling ToScript.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Common;
using System.Runtime.Serialization;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.DataAccess;

namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    /// <summary>
    /// Abstract root of every filter; the KnownType list lets a data-contract serializer restore
    /// the concrete subtype of any member declared as IFilter, such as the entries of
    /// FilterGroup.Filters.
    /// </summary>
    [DataContract]
    [KnownType(typeof(InFilter))]
    [KnownType(typeof(EndsWithFilter))]
    [KnownType(typeof(ContainsFilter))]
    [KnownType(typeof(CollectionFilter))]
    [KnownType(typeof(EqualFilter))]
    [KnownType(typeof(MultipleValueCollectionFilter))]
    [KnownType(typeof(NotInFilter))]
    [KnownType(typeof(GreaterThanFilter))]
    [KnownType(typeof(FilterItem))]
    [KnownType(typeof(IsEmptyFilter))]
    [KnownType(typeof(IsNotEmptyFilter))]
    [KnownType(typeof(IsNotNullFilter))]
    [KnownType(typeof(IsNullFilter))]
    [KnownType(typeof(FilterGroup))]
    [KnownType(typeof(BetweenFilter))]
    [KnownType(typeof(BetweenFilter))]
    [KnownType(typeof(ValueFilter))]
    [KnownType(typeof(ValueFilter))]
    [KnownType(typeof(FilterGroup))]
    [KnownType(typeof(CollectionFilter))]
    [KnownType(typeof(StartsWithFilter))]
    [KnownType(typeof(NotStartsWithFilter))]
    [KnownType(typeof(NotEqualFilter))]
    [KnownType(typeof(NotEndsWithFilter))]
    [KnownType(typeof(NotContainsFilter))]
    [KnownType(typeof(LessThanOrEqualFilter))]
    [KnownType(typeof(LessThanFilter))]
    [KnownType(typeof(GreaterThanOrEqualFilter))]
    public abstract class IFilter
    {
        /// <summary>
        /// Returns this node's condition as SQL text; FilterGroup embeds each child's result
        /// between separators, so each result has to stand on its own as a complete expression.
        /// </summary>
        public abstract string ToScript();
    }

    /// <summary>
    /// Base for conditions on a single field: FieldName keys the column metadata, and each concrete
    /// subclass hard-codes its operator.
    /// </summary>
    [DataContract]
    [KnownType(typeof(IsEmptyFilter))]
    [KnownType(typeof(IsNotEmptyFilter))]
    [KnownType(typeof(IsNotNullFilter))]
    [KnownType(typeof(IsNullFilter))]
    public abstract class FilterItem : IFilter
    {
        /// <summary>
        /// Every subclass returns a constant here and has an empty setter, so a value assigned by a
        /// caller or by deserialization is discarded and the class alone decides the operator.
        /// </summary>
        [DataMember]
        public abstract CompareType CompareType {get;set;}

        [DataMember]
        public string FieldName { get; set; }

        /// <summary>
        /// The fallback rendering is an empty string; each concrete subclass in this file overrides
        /// it.
        /// </summary>
        public override string ToScript()
        {
            return string.Empty;
        }

        /// <summary>
        /// Looks up FieldName in the shared FieldMetadata.FieldInfos table on every access, so
        /// FieldName has to be set, and registered there, before ToScript or GetSqlValue runs.
        /// </summary>
        protected FieldInfo FieldInfo
        {
            get
            {
                return FieldMetadata.FieldInfos[this.FieldName];
            }
        }

        /// <summary>
        /// Picks the literal form from the column's declared DataType, not from the runtime type of
        /// value, so the string "7" for an int column renders as 7 and the number 7 for a varchar
        /// column renders quoted.
        /// </summary>
        protected string GetSqlValue(object value)
        {
            string dataType = this.FieldInfo.DataType;
            switch (dataType)
            {
                // Every numeric type goes through decimal with the invariant culture, which also
                // accepts numeric strings: "12.50" becomes 12.50 and 5 becomes 5, always with a
                // dot separator. A null value converts to 0.
                case "integer":
                case "tinyint":
                case "bigint":
                case "int":
                case "money":
                case "decimal":
                    return Convert.ToDecimal(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                // True renders as 1 and false as 0.
                case "bit":
                    return (Convert.ToBoolean(value)) ? 1.ToString() : 0.ToString();
                // Dates render in single quotes as year-month-day with 24-hour time, formatted
                // with the invariant culture.
                case "datetime":
                case "smalldatetime":
                    return string.Format("'{0}'", Convert.ToDateTime(value).ToString("yyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                // Text is quoted after SqliteHelper.EscapeQuota processes value.ToString(), so a
                // null value throws a NullReferenceException here.
                case "nvarchar":
                case "varchar":
                case "char":
                case "nchar":
                    return string.Format("'{0}'", SqliteHelper.EscapeQuota(value.ToString()));
                // Any DataType not listed above is treated as text.
                default:
                    return string.Format("'{0}'", SqliteHelper.EscapeQuota(value.ToString()));
            }
        }

        /// <summary>
        /// The LIKE-based filters below insert this result between their % wildcards, and their
        /// ESCAPE '/' clause makes '/' the escape character inside that pattern.
        /// </summary>
        public string GetEscapeValue(object value)
        {
            return SqliteHelper.Escape(value.ToString());
        }
    }

    /// <summary>
    /// Base for filters whose operand is more than one value; it adds no members of its own.
    /// </summary>
    [DataContract]
    [KnownType(typeof(BetweenFilter))]
    public abstract class CollectionFilter : FilterItem
    {
    }

    /// <summary>
    /// Inclusive range test. Start and End both go through GetSqlValue, so on an int column Start 1
    /// and End 10 give "&lt;name&gt; BETWEEN 1 AND 10", where &lt;name&gt; is the Bracket output.
    /// </summary>
    [DataContract]
    public class BetweenFilter : CollectionFilter
    {
        [DataMember]
        public object Start { get; set; }
        [DataMember]
        public object End { get; set; }

        public override CompareType CompareType
        {
            get
            {
                return CompareType.Between;
            }
            set
            {
            }
        }

        public override string ToScript()
        {
            return string.Format("{0} BETWEEN {1} AND {2}", this.FieldInfo.Name.Bracket(), GetSqlValue(Start), GetSqlValue(End));
        }
    }

    /// <summary>
    /// Holds the list operand shared by IN and NOT IN.
    /// </summary>
    [DataContract]
    [KnownType(typeof(InFilter))]
    [KnownType(typeof(NotInFilter))]
    public abstract class MultipleValueCollectionFilter : CollectionFilter
    {
        [DataMember]
        public List<object> Values { get; set; }
    }

    [DataContract]
    public class NotInFilter : MultipleValueCollectionFilter
    {
        public override CompareType CompareType
        {
            get
            {
                return CompareType.NotIn;
            }
            set
            {
            }
        }

        /// <summary>
        /// Formats each value with GetSqlValue and joins them with commas, so 1 and 2 on an int
        /// column give "&lt;name&gt; Not IN (1,2)". A row whose column is NULL does not satisfy NOT
        /// IN, which is why ResolveNull may wrap this filter.
        /// </summary>
        public override string ToScript()
        {
            return string.Format("{0} Not IN ({1})",
             this.FieldInfo.Name.Bracket(),
            string.Join(",", this.Values.Select(p => GetSqlValue(p))));
        }
    }

    [DataContract]
    public class InFilter : MultipleValueCollectionFilter
    {
        public override CompareType CompareType
        {
            get
            {
                return CompareType.In;
            }
            set
            {
            }
        }

        /// <summary>
        /// Renders like NotInFilter but without the negation. An empty Values list gives empty
        /// parentheses, and a null list makes Select throw ArgumentNullException.
        /// </summary>
        public override string ToScript()
        {
            return string.Format("{0} IN ({1})",
              this.FieldInfo.Name.Bracket(),
             string.Join(",", this.Values.Select(p => GetSqlValue(p))));
        }
    }

    /// <summary>
    /// Composite node whose children can be leaves or other groups.
    /// </summary>
    [DataContract]
    [KnownType(typeof(UnionIsNotNullFilterGroup))]
    [KnownType(typeof(UnionIsNullFilterGroup))]
    public class FilterGroup : IFilter
    {
        [DataMember]
        public FilterType FilterType { get; set; }
        [DataMember]
        public List<IFilter> Filters { get; set; }

        public override string ToScript()
        {
            // The separator is the FilterType enum name upper-cased with a space on each side, so
            // FilterType.Or gives " OR ".
            string separator = string.Format(" {0} ", this.FilterType.ToString().ToUpper());
            // Children render recursively and every group is parenthesized, so precedence survives
            // nesting: an Or group holding A and an inner Or group of B and C renders as (A OR (B
            // OR C)).
            return string.Format("({0})", string.Join(separator, this.Filters.Select(p => p.ToScript())));
        }
    }

    /// <summary>
    /// Group built around one leaf filter; the subclasses below set OriginFilter to the leaf they
    /// wrap, which is also the first entry of Filters.
    /// </summary>
    [DataContract]
    [KnownType(typeof(UnionIsNotNullFilterGroup))]
    [KnownType(typeof(UnionIsNullFilterGroup))]
    public class UnionFilter : FilterGroup, IUnionFilterGroup
    {
        [DataMember]
        public FilterItem OriginFilter { get; set; }
    }

    public static class FilterFactory
    {
        /// <summary>
        /// Returns a new leaf whose FieldName and operand are still unset. CompareType.None and any
        /// value without a case throw ArgumentException.
        /// </summary>
        public static FilterItem Get(CompareType ct)
        {
            switch (ct)
            {
                case CompareType.Equal:
                    return new EqualFilter();
                case CompareType.NotEqual:
                    return new NotEqualFilter();
                case CompareType.GreaterThan:
                    return new GreaterThanFilter();
                case CompareType.GreaterThanOrEqual:
                    return new GreaterThanOrEqualFilter();
                case CompareType.LessThanOrEqual:
                    return new LessThanOrEqualFilter();
                case CompareType.LessThan:
                    return new LessThanFilter();
                case CompareType.Between:
                    return new BetweenFilter();
                case CompareType.In:
                    return new InFilter();
                case CompareType.NotIn:
                    return new NotInFilter();
                case CompareType.StartsWith:
                    return new StartsWithFilter();
                case CompareType.NotStartsWith:
                    return new NotStartsWithFilter();
                case CompareType.EndsWith:
                    return new EndsWithFilter();
                case CompareType.NotEndsWith:
                    return new NotEndsWithFilter();
                case CompareType.Contains:
                    return new ContainsFilter();
                case CompareType.NotContains:
                    return new NotContainsFilter();
                case CompareType.IsEmpty:
                    return new IsEmptyFilter();
                case CompareType.IsNotEmpty:
                    return new IsNotEmptyFilter();
                case CompareType.IsNull:
                    return new IsNullFilter();
                case CompareType.IsNotNull:
                    return new IsNotNullFilter();
                case CompareType.None:
                default:
                    throw new ArgumentException(string.Format("{0} is not supported", ct));
            }
        }
    }

    /// <summary>
    /// Matches rows that either satisfy the wrapped filter or hold NULL in the same field; it
    /// renders as (&lt;filter script&gt; OR &lt;name&gt; IS NULL).
    /// </summary>
    [DataContract]
    public sealed class UnionIsNullFilterGroup : UnionFilter
    {
        public UnionIsNullFilterGroup(FilterItem filter)
        {
            this.FilterType = FilterType.Or;

            // The added leaf copies only FieldName, so it resolves the same column metadata as the
            // wrapped filter.
            IsNullFilter isNullFilter = new IsNullFilter()
            {
                FieldName = filter.FieldName
            };

            this.Filters = new List<IFilter>();
            this.Filters.Add(filter);
            this.Filters.Add(isNullFilter);
            // OriginFilter and Filters[0] are the same instance, so a later change to that filter
            // shows up through both.
            this.OriginFilter = filter;
        }
    }

    /// <summary>
    /// Counterpart that ORs the wrapped filter with an IS NOT NULL test on the same field.
    /// </summary>
    [DataContract]
    public sealed class UnionIsNotNullFilterGroup : UnionFilter
    {
        public UnionIsNotNullFilterGroup(FilterItem filter)
        {
            this.FilterType = FilterType.Or;

            IsNotNullFilter isNotNullFilter = new IsNotNullFilter()
            {
                FieldName = filter.FieldName
            };

            this.Filters = new List<IFilter>();
            this.Filters.Add(filter);
            this.Filters.Add(isNotNullFilter);
            this.OriginFilter = filter;
        }
    }

    [DataContract]
    public class IsNotNullFilter : FilterItem
    {
        public override CompareType CompareType
        {
            get
            {
                return CompareType.IsNotNull;
            }
            set
            {
            }
        }

        /// <summary>
        /// Needs only FieldName; no operand is formatted.
        /// </summary>
        public override string ToScript()
        {
            return string.Format("{0} IS NOT NULL", this.FieldInfo.Name.Bracket());
        }
    }

    [DataContract]
    public class IsNullFilter : FilterItem
    {
        public override CompareType CompareType
        {
            get
            {
                return CompareType.IsNull;
            }
            set
            {
            }
        }

        public override string ToScript()
        {
            return string.Format("{0} IS NULL", this.FieldInfo.Name.Bracket());
        }
    }

    [DataContract]
    public class IsNotEmptyFilter : FilterItem
    {
        public override CompareType CompareType
        {
            get
            {
                return CompareType.IsNotEmpty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Compares against the empty string literal. For a NULL column != '' evaluates to unknown,
        /// so NULL rows do not match.
        /// </summary>
        public override string ToScript()
        {
            return string.Format("{0} != ''", this.FieldInfo.Name.Bracket());
        }
    }

    [DataContract]
    public class IsEmptyFilter : FilterItem
    {
        public override CompareType CompareType
        {
            get
            {
                return CompareType.IsEmpty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Matches only the empty string; NULL values do not compare equal to '' and are not
        /// matched.
        /// </summary>
        public override string ToScript()
        {
            return string.Format("{0} = ''", this.FieldInfo.Name.Bracket());
        }
    }

    [DataContract]
    public class NotContainsFilter : ValueFilter
    {
        public override CompareType CompareType
        {
            get
            {
                return CompareType.NotContains;
            }
            set
            {
            }
        }

        /// <summary>
        /// Wraps the escaped value in % on both sides. A NULL column makes NOT LIKE unknown, so
        /// that row drops out; ResolveNull compensates for this on nullable text fields.
        /// </summary>
        public override string ToScript()
        {
            return string.Format("{0} NOT LIKE '%{1}%' ESCAPE '/'", this.FieldInfo.Name.Bracket(), GetEscapeValue(Value));
        }
    }

    [DataContract]
    public class ContainsFilter : ValueFilter
    {
        public override CompareType CompareType
        {
            get
            {
                return CompareType.Contains;
            }
            set
            {
            }
        }

        /// <summary>
        /// The %value% pattern matches the value anywhere in the text. The operand bypasses
        /// GetSqlValue, so the column's DataType plays no part.
        /// </summary>
        public override string ToScript()
        {
            return string.Format("{0} LIKE '%{1}%' ESCAPE '/'", this.FieldInfo.Name.Bracket(), GetEscapeValue(Value));
        }
    }

    [DataContract]
    public class NotEndsWithFilter : ValueFilter
    {
        public override CompareType CompareType
        {
            get
            {
                return CompareType.NotEndsWith;
            }
            set
            {
            }
        }

        public override string ToScript()
        {
            // Only a leading %, so this excludes rows whose text ends with the value.
            return string.Format("{0} NOT LIKE '%{1}' ESCAPE '/'", this.FieldInfo.Name.Bracket(), GetEscapeValue(Value));

        }
    }

    [DataContract]
    public class EndsWithFilter : ValueFilter
    {
        public override CompareType CompareType
        {
            get
            {
                return CompareType.EndsWith;
            }
            set
            {
            }
        }

        public override string ToScript()
        {
            // Only a leading %, so the text must end with the value.
            return string.Format("{0} LIKE '%{1}' ESCAPE '/'", this.FieldInfo.Name.Bracket(), GetEscapeValue(Value));
        }
    }

    [DataContract]
    public class NotStartsWithFilter : ValueFilter
    {
        public override CompareType CompareType
        {
            get
            {
                return CompareType.NotStartsWith;
            }
            set
            {
            }
        }

        public override string ToScript()
        {
            // Only a trailing %, so this excludes rows whose text begins with the value.
            return string.Format("{0} NOT LIKE '{1}%' ESCAPE '/'", this.FieldInfo.Name.Bracket(), GetEscapeValue(Value));
        }
    }

    [DataContract]
    public class StartsWithFilter : ValueFilter
    {
        public override CompareType CompareType
        {
            get
            {
                return CompareType.StartsWith;
            }
            set
            {
            }
        }

        public override string ToScript()
        {
            // Only a trailing %, so the text must begin with the value.
            return string.Format("{0} LIKE '{1}%' ESCAPE '/'", this.FieldInfo.Name.Bracket(), GetEscapeValue(Value));
        }
    }

    [DataContract]
    public class LessThanFilter : ValueFilter
    {
        public override CompareType CompareType
        {
            get
            {
                return CompareType.LessThan;
            }
            set
            {
            }
        }

        public override string ToScript()
        {
            // The ordering comparisons format their operand through GetSqlValue, so quoting and
            // numeric conversion follow the column's DataType.
            return string.Format("{0} < {1}", this.FieldInfo.Name.Bracket(), GetSqlValue(Value));
        }
    }

    [DataContract]
    public class LessThanOrEqualFilter : ValueFilter
    {
        public override CompareType CompareType
        {
            get
            {
                return CompareType.LessThanOrEqual;
            }
            set
            {
            }
        }

        public override string ToScript()
        {
            return string.Format("{0} <= {1}", this.FieldInfo.Name.Bracket(), GetSqlValue(Value));
        }
    }

    [DataContract]
    public class GreaterThanOrEqualFilter : ValueFilter
    {
        public override CompareType CompareType
        {
            get
            {
                return CompareType.GreaterThanOrEqual;
            }
            set
            {
            }
        }

        public override string ToScript()
        {
            return string.Format("{0} >= {1}", this.FieldInfo.Name.Bracket(), GetSqlValue(Value));
        }
    }

    [DataContract]
    public class GreaterThanFilter : ValueFilter
    {
        public override CompareType CompareType
        {
            get
            {
                return CompareType.GreaterThan;
            }
            set
            {
            }
        }

        public override string ToScript()
        {
            return string.Format("{0} > {1}", this.FieldInfo.Name.Bracket(), GetSqlValue(Value));
        }
    }

    [DataContract]
    public class NotEqualFilter : ValueFilter
    {
        public override CompareType CompareType
        {
            get
            {
                return CompareType.NotEqual;
            }
            set
            {
            }
        }

        public override string ToScript()
        {
            // For a NULL column != evaluates to unknown, so those rows drop out unless ResolveNull
            // wraps this filter.
            return string.Format("{0} != {1}", this.FieldInfo.Name.Bracket(), GetSqlValue(Value));
        }
    }

    [DataContract]
    public class EqualFilter : ValueFilter
    {
        public override CompareType CompareType
        {
            get
            {
                return CompareType.Equal;
            }
            set
            {
            }
        }

        public override string ToScript()
        {
            // Value 5 on an int column gives "<name> = 5"; on a varchar column the same value
            // becomes a quoted string.
            return string.Format("{0} = {1}", this.FieldInfo.Name.Bracket(), GetSqlValue(Value));
        }
    }
}
