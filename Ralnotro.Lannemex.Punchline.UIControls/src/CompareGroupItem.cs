/*
 * Shows its own ObservableCollection of CompareItem controls, bound as ItemsSource in the
 * constructor. AddComparisonCondition builds each condition from the group's current ValueType and
 * CompareTypes, so later changes to those two properties reach only conditions added afterwards.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    /// <summary>
    /// 一组比较条件（组内为或），逐行显示各条件。
    /// </summary>
    public class CompareGroupItem : ItemsControl
    {
        private readonly ObservableCollection<CompareItem> _compareItems = new ObservableCollection<CompareItem>();

        public CompareGroupItem()
        {
            this.ItemsSource = _compareItems;
        }

        public ObservableCollection<CompareItem> CompareItems
        {
            get { return _compareItems; }
        }

        /// <summary>
        /// 新条件的值类型和可选的比较方式
        /// </summary>
        public ValueType ValueType { get; set; }

        public IEnumerable<DisplayCompareType> CompareTypes { get; set; }

        public void Clear()
        {
            _compareItems.Clear();
        }

        /// <summary>
        /// 增加一个条件，比较方式默认为可选的第一种
        /// </summary>
        public CompareItem AddComparisonCondition()
        {
            var compareItem = new CompareItem { CompareTypes = this.CompareTypes, ValueType = this.ValueType };
            // With CompareTypes null or empty, the new item keeps CompareType None and CompareItem
            // creates no input item until a type is set. Otherwise the ValueType set above plus
            // this CompareType give it one.
            DisplayCompareType first = this.CompareTypes == null ? null : this.CompareTypes.FirstOrDefault();
            if (first != null)
            {
                compareItem.CompareType = first.Value;
            }
            _compareItems.Add(compareItem);
            return compareItem;
        }
    }
}
