/*
 * Lets a binding target that works with object values see a wrapped KeywordMatchType. IsSame is
 * carried across in both directions. Value is boxed going out and unboxed coming back only when
 * IsSame is set.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class MatchTypeAndObjectCollectionConverter:IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CollectionProperty<KeywordMatchType> collection = value as CollectionProperty<KeywordMatchType>;
            if(collection==null)
            {
                return null;
            }
            // Value is boxed and copied regardless of IsSame.
            return new CollectionProperty<object>() {IsSame=collection.IsSame,Value=collection.Value };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CollectionProperty<object> collection = value as CollectionProperty<object>;
            if (collection == null)
            {
                return null;
            }
            else if(collection.IsSame)
            {
                // The object must unbox to KeywordMatchType, or this cast throws.
                return new CollectionProperty<KeywordMatchType>()
                {
                    IsSame=collection.IsSame,
                    Value=(KeywordMatchType)collection.Value
                };
            }
            else
            {
                // The value is not carried back when IsSame is false.
                return new CollectionProperty<KeywordMatchType>()
                {
                    IsSame=false
                };
            }
        }
        #endregion
    }
}
