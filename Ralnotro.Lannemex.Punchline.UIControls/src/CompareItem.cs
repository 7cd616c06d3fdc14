/*
 * Chooses the input editor of one condition. Each time CompareType or ValueType changes and
 * neither is None, it asks CompareInputItemFactory for a CompareInputItem for that pair, copies
 * ValueType onto it and publishes it in the read-only CurrentCompareInputItem. CompareValue just
 * reads and writes that item's Value. CompareTypes is only held as the list to choose from and
 * plays no part in the lookup.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.UICommon;
using ValueType = Ralnotro.Lannemex.Punchline.UICommon.ValueType;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    /// <summary>
    /// 一个比较条件：比较方式（CompareType）和按比较方式与值类型由 CompareInputItemFactory 给出的输入项；
    /// CompareValue 为输入项中的值。
    /// </summary>
    public class CompareItem : Control
    {
        public static readonly DependencyProperty CompareTypeProperty =
            DependencyProperty.Register("CompareType", typeof(CompareType), typeof(CompareItem), new PropertyMetadata(CompareType.None, OnCompareChanged));

        public static readonly DependencyProperty ValueTypeProperty =
            DependencyProperty.Register("ValueType", typeof(ValueType), typeof(CompareItem), new PropertyMetadata(ValueType.None, OnCompareChanged));

        public static readonly DependencyProperty CompareTypesProperty =
            DependencyProperty.Register("CompareTypes", typeof(IEnumerable<DisplayCompareType>), typeof(CompareItem), new PropertyMetadata(null));

        /// <summary>
        /// Registered through a key, so only this class can set CurrentCompareInputItem, while
        /// others can still read it and bind to it.
        /// </summary>
        private static readonly DependencyPropertyKey CurrentCompareInputItemPropertyKey =
            DependencyProperty.RegisterReadOnly("CurrentCompareInputItem", typeof(CompareInputItem), typeof(CompareItem), new PropertyMetadata(null));

        public static readonly DependencyProperty CurrentCompareInputItemProperty = CurrentCompareInputItemPropertyKey.DependencyProperty;

        static CompareItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CompareItem), new FrameworkPropertyMetadata(typeof(CompareItem)));
        }

        public CompareType CompareType
        {
            get { return (CompareType)GetValue(CompareTypeProperty); }
            set { SetValue(CompareTypeProperty, value); }
        }

        public ValueType ValueType
        {
            get { return (ValueType)GetValue(ValueTypeProperty); }
            set { SetValue(ValueTypeProperty, value); }
        }

        /// <summary>
        /// 可选的比较方式
        /// </summary>
        public IEnumerable<DisplayCompareType> CompareTypes
        {
            get { return (IEnumerable<DisplayCompareType>)GetValue(CompareTypesProperty); }
            set { SetValue(CompareTypesProperty, value); }
        }

        public CompareInputItem CurrentCompareInputItem
        {
            get { return (CompareInputItem)GetValue(CurrentCompareInputItemProperty); }
        }

        public object CompareValue
        {
            get { return CurrentCompareInputItem == null ? null : CurrentCompareInputItem.Value; }
            set
            {
                // Without an input item a write is dropped and reads give null. After a type
                // change the value comes from whichever item is current, not from the one written
                // to before.
                if (CurrentCompareInputItem != null)
                {
                    CurrentCompareInputItem.Value = value;
                }
            }
        }

        private static void OnCompareChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = d as CompareItem;
            // Setting ValueType and then CompareType creates nothing on the first change, since
            // CompareType is still None, and creates the item on the second. Setting either back
            // to None leaves the last item in place.
            if (item != null && item.CompareType != CompareType.None && item.ValueType != ValueType.None)
            {
                var inputItem = CompareInputItemFactory.GetCompareInputItem(item.CompareType, item.ValueType);
                if (inputItem != null)
                {
                    inputItem.ValueType = item.ValueType;
                }
                // A null result from the factory is stored too, which clears any previous input
                // item.
                item.SetValue(CurrentCompareInputItemPropertyKey, inputItem);
            }
        }
    }
}
