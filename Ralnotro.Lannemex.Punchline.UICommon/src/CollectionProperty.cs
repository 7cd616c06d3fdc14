/*
 * Pairs a value with an IsSame flag. Clone copies both, and equality holds only when both
 * instances are flagged IsSame and their values match by Value's Equals.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class CollectionProperty<T> : ICloneable
    {
        #region 属性

        public bool IsSame { get; set; }

        public T Value { get; set; }

        #endregion

        #region 方法

        /// <summary>
        /// Value is assigned as is, so a reference-type value is shared by the original and the
        /// clone.
        /// </summary>
        public object Clone()
        {
            return new CollectionProperty<T>()
            { IsSame = this.IsSame, Value = this.Value };
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj == null)
            {
                return false;
            }

            var property = obj as CollectionProperty<T>;
            if (property == null)
            {
                return false;
            }

            // Example: two instances holding 5 compare unequal if either has IsSame false, and
            // compare equal when both have it true.
            if (this.IsSame && property.IsSame && this.Value.Equals(property.Value))
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
