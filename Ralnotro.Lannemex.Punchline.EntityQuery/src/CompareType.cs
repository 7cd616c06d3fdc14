namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Members marked EnumMember travel by name in DataContract serialization, but any stored
    /// integer depends on these values. Between is 7 and In is 9, so 8 is never used. StartsWith
    /// through NotContains are numbered implicitly as 11 to 16, and 17 and 18 are skipped. IsEmpty
    /// is fixed at 19, and the members after it run from 20 to 29. Inserting a member before an
    /// implicit one shifts every later value.
    /// </summary>
    [DataContract]
    public enum CompareType
    {
        /// <summary>
        /// Zero is the default of an unset field, so an uninitialised comparison reads as None.
        /// </summary>
        [EnumMember]
        None = 0,
        /// <summary>
        /// =
        /// </summary>
        [EnumMember]
        Equal = 1,
        /// <summary>
        ///  &lt;&gt;
        /// </summary>
        [EnumMember]
        NotEqual = 2,
        /// <summary>
        ///  &gt;
        /// </summary>
        [EnumMember]
        GreaterThan = 3,
        /// <summary>
        /// &gt;=
        /// </summary>
        [EnumMember]
        GreaterThanOrEqual = 4,
        /// <summary>
        /// &lt;=
        /// </summary>
        [EnumMember]
        LessThanOrEqual = 5,
        /// <summary>
        /// &lt;
        /// </summary>
        [EnumMember]
        LessThan = 6,
        /// <summary>
        /// 区间
        /// </summary>
        [EnumMember]
        Between = 7,

        /// <summary>
        /// 包含
        /// </summary>
        [EnumMember]
        In = 9,

        /// <summary>
        /// 不包含
        /// </summary>
        [EnumMember]
        NotIn = 10,

        /// <summary>
        /// 以什么开始
        /// </summary>
        [EnumMember]
        StartsWith,

        /// <summary>
        /// 不以什么开始
        /// </summary>
        [EnumMember]
        NotStartsWith,

        /// <summary>
        /// 以什么结尾
        /// </summary>
        [EnumMember]
        EndsWith,

        /// <summary>
        /// 不以什么结尾
        /// </summary>
        [EnumMember]
        NotEndsWith,

        /// <summary>
        /// 包含
        /// </summary>
        [EnumMember]
        Contains,

        /// <summary>
        /// 不包含
        /// </summary>
        [EnumMember]
        NotContains,
        /// <summary>
        /// 为空
        /// </summary>
        [EnumMember]
        IsEmpty = 19,

        /// <summary>
        /// 不为空
        /// </summary>
        [EnumMember]
        IsNotEmpty,

        /// <summary>
        /// 为Null
        /// </summary>
        [EnumMember]
        IsNull,

        /// <summary>
        /// 不为Null
        /// </summary>
        [EnumMember]
        IsNotNull,
        
        /// <summary>
        /// 为Null
        /// </summary>
        [EnumMember]
        IsNullString,

        /// <summary>
        /// 不为Null
        /// </summary>
        [EnumMember]
        IsNotNullString,

        /// <summary>
        /// 区间（不含两端、左闭、右闭、左开、右开）；含两端的区间即 Between
        /// </summary>
        [EnumMember]
        IntervalNotContain,
        [EnumMember]
        IntervalLeftClosed,
        [EnumMember]
        IntervalRightClosed,
        [EnumMember]
        IntervalLeftOpen,
        [EnumMember]
        IntervalRightOpen,
    }
}
