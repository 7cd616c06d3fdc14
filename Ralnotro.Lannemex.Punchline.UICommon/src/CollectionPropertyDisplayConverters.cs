/*
 * Keeps one instance of each collection-property display converter in a static read-only field and
 * hands it out through a matching static property, so every caller gets the same object. The
 * fields are initialized together when the class is first used, and nothing replaces them
 * afterwards. Because each instance is shared by all bindings that use it, these converters must
 * keep no per-binding state. The schedule-list and nullable-date converters shown in this document
 * keep none.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public static class CollectionPropertyDisplayConverters
    {
        /// <summary>
        /// Created once with the class; the getter below returns this same instance on every call.
        /// </summary>
        private static readonly CollectionStringPropertyDisplayConverter _stringCollectionPropertyDisplayConverter = new CollectionStringPropertyDisplayConverter();
        public static CollectionStringPropertyDisplayConverter StringCollectionPropertyDisplayConverter
        {
            get { return CollectionPropertyDisplayConverters._stringCollectionPropertyDisplayConverter; }
        }

        /// <summary>
        /// The type is spelled CollectionNullableDemicalPropertyDisplayConverter while the property
        /// is named with Decimal. References must match each spelling exactly.
        /// </summary>
        private static readonly CollectionNullableDemicalPropertyDisplayConverter _nullableDecimalCollectionPropertyDisplayConverter = new CollectionNullableDemicalPropertyDisplayConverter();
        public static CollectionNullableDemicalPropertyDisplayConverter NullableDecimalCollectionPropertyDisplayConverter
        {
            get { return CollectionPropertyDisplayConverters._nullableDecimalCollectionPropertyDisplayConverter; }
        }

        private static readonly CollectionIntPropertyDisplayConverter _intCollectionPropertyDisplayConverter = new CollectionIntPropertyDisplayConverter();
        public static CollectionIntPropertyDisplayConverter IntCollectionPropertyDisplayConverter
        {
            get { return CollectionPropertyDisplayConverters._intCollectionPropertyDisplayConverter; }
        }

        private static readonly CollectionBoolPropertyDisplayConverter _boolCollectionPropertyDisplayConverter = new CollectionBoolPropertyDisplayConverter();
        public static CollectionBoolPropertyDisplayConverter BoolCollectionPropertyDisplayConverter
        {
            get { return CollectionPropertyDisplayConverters._boolCollectionPropertyDisplayConverter; }
        }

        /// <summary>
        /// Unlike the nullable entry above, this property name keeps the Demical spelling of its
        /// type.
        /// </summary>
        private static readonly CollectionDemicalPropertyDisplayConverter _demicalCollectionPropertyDisplayConverter = new CollectionDemicalPropertyDisplayConverter();
        public static CollectionDemicalPropertyDisplayConverter DemicalCollectionPropertyDisplayConverter
        {
            get { return CollectionPropertyDisplayConverters._demicalCollectionPropertyDisplayConverter; }
        }

        private static readonly CollectionKeywordMatchTypePropertyDisplayConverter _keywordMatchTypeCollectionPropertyDisplayConverter = new CollectionKeywordMatchTypePropertyDisplayConverter();
        public static CollectionKeywordMatchTypePropertyDisplayConverter KeywordMatchTypeCollectionPropertyDisplayConverter
        {
            get { return CollectionPropertyDisplayConverters._keywordMatchTypeCollectionPropertyDisplayConverter; }
        }

        /// <summary>
        /// From this entry on, each property has the same name as its type.
        /// </summary>
        private static readonly CollectionListStringPropertyDisplayConverter _collectionListStringPropertyDisplayConverter = new CollectionListStringPropertyDisplayConverter();
        public static CollectionListStringPropertyDisplayConverter CollectionListStringPropertyDisplayConverter
        {
            get { return CollectionPropertyDisplayConverters._collectionListStringPropertyDisplayConverter; }
        }


        private static readonly CollectionListIntPropertyDisplayConverter _collectionListIntPropertyDisplayConverter = new CollectionListIntPropertyDisplayConverter();
        public static CollectionListIntPropertyDisplayConverter CollectionListIntPropertyDisplayConverter
        {
            get { return CollectionPropertyDisplayConverters._collectionListIntPropertyDisplayConverter; }
        }


        /// <summary>
        /// Hands out the converter that shows the wrapped schedule list when IsSame is set and an
        /// empty list otherwise.
        /// </summary>
        private static readonly CollectionListSchedulePropertyDisplayConverter _collectionListSchedulePropertyDisplayConverter = new CollectionListSchedulePropertyDisplayConverter();
        public static CollectionListSchedulePropertyDisplayConverter CollectionListSchedulePropertyDisplayConverter
        {
            get { return CollectionPropertyDisplayConverters._collectionListSchedulePropertyDisplayConverter; }
        }


        /// <summary>
        /// This getter reads the field without the class-name prefix that the others use; it
        /// returns the same static instance either way.
        /// </summary>
        private static readonly CollectionNullableDateTimePropertyDisplayConverter _collectionNullableDateTimePropertyDisplayConverter = new CollectionNullableDateTimePropertyDisplayConverter();
        public static CollectionNullableDateTimePropertyDisplayConverter CollectionNullableDateTimePropertyDisplayConverter
        {
            get { return _collectionNullableDateTimePropertyDisplayConverter; }
        }
    }
}
