/*
 * Converts the comparisons entered in a filter control into query filter trees for one property.
 * Build makes an AND of one OR group per compare group item, in two variants. In one,
 * predicate-typed items go through the control's value converter; in the other, every item is
 * built directly. GetFilter turns a single comparison into a filter from UIFilterFactory and
 * splits the two interval kinds it handles into an AND of two bounds. The SetCompareValue
 * extension copies the entered value into the filter item according to its compare type.
 */
using System;
using System.Windows.Data;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;
using Ralnotro.Lannemex.Punchline.Common;

using ValueType = Ralnotro.Lannemex.Punchline.UICommon.ValueType;
using IFilter = Ralnotro.Lannemex.Punchline.EntityQuery.IFilter;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public static class PropertyFilterBuilder
    {
        public static CustomFilterGroup Build(UIControls.IFilter filter, string propertyName)
        {
            var filterGroup = new CustomFilterGroup();
            // Both variants start as empty AND groups, and with null CompareGroupItems they are
            // returned empty.
            filterGroup.ConvertedFilterGroup.FilterType = FilterType.And;
            filterGroup.ConvertedFilterGroup.Filters = new System.Collections.Generic.List<EntityQuery.IFilter>();
            filterGroup.NotConvertedFilterGroup.FilterType = FilterType.And;
            filterGroup.NotConvertedFilterGroup.Filters = new System.Collections.Generic.List<EntityQuery.IFilter>();

            if (filter.CompareGroupItems != null)
            {
                foreach (CompareGroupItem groupItem in filter.CompareGroupItems)
                {
                    var convertedFilter = new Ralnotro.Lannemex.Punchline.EntityQuery.FilterGroup()
                    {
                        FilterType =FilterType.Or,
                        Filters = new System.Collections.Generic.List<EntityQuery.IFilter>()
                    };

                    var notConvertedFilter = new Ralnotro.Lannemex.Punchline.EntityQuery.FilterGroup()
                    {
                        FilterType = FilterType.Or,
                        Filters = new System.Collections.Generic.List<EntityQuery.IFilter>()
                    };

                    // Example: group items (Equal "a", Equal "b") and (GreaterThan 5) give (x = a
                    // OR x = b) AND (x > 5) in each variant. The variants differ only where an
                    // item is a predicate.
                    foreach (CompareItem compareItem in groupItem.CompareItems)
                    {
                        if (compareItem.ValueType == ValueType.Predicate)
                        {
                            convertedFilter.Filters.Add(GetFilterWithConvert(compareItem,  propertyName,filter.ValueConverter));
                        }
                        else
                        {
                            convertedFilter.Filters.Add(GetFilter(compareItem, propertyName));
                        }                        
                        
                        // Each compare item adds one filter to both OR groups, so the two always
                        // have equal counts and are added to the result together or not at all.
                        notConvertedFilter.Filters.Add(GetFilter(compareItem, propertyName));
                    }

                    // A group item with no compare items would otherwise add an empty OR group.
                    if (convertedFilter.Filters.Count > 0)
                    {
                        filterGroup.ConvertedFilterGroup.Filters.Add(convertedFilter);   
                    }

                    if (notConvertedFilter.Filters.Count > 0)
                    {
                        filterGroup.NotConvertedFilterGroup.Filters.Add(notConvertedFilter);    
                    }

                }
            }

            return filterGroup;
        }

        /// <summary>
        /// Passes the CompareItem as value and the property name as parameter. The result is null
        /// when the converter returns something other than an EntityQuery IFilter, and a null
        /// converter throws.
        /// </summary>
        public static IFilter GetFilterWithConvert(CompareItem compareItem, string propertyName, IValueConverter converter)
        {
            var newFilter = converter.Convert(compareItem, null, propertyName, null) as IFilter;
            return newFilter;
        }

        public static IFilter GetFilter(CompareItem compareItem, string propertyName)
        {
            switch (compareItem.CompareType)
            {
                // Both bounds are strict: with start 10 and end 20, the value 15 passes while 10
                // and 20 do not.
                case CompareType.IntervalNotContain:
                {
                    var filterGroup = new FilterGroup() {  FilterType = FilterType.And, Filters = new System.Collections.Generic.List<EntityQuery.IFilter>()};
                    IFilter filter1 = null; //start gt
                    var startFilterItem = UIFilterFactory.Get(CompareType.GreaterThan, propertyName, out filter1);

                    IFilter filter2 = null; //end lt
                    var endFilterItem = UIFilterFactory.Get(CompareType.LessThan, propertyName, out filter2);
                    // The bounds are read from the two-value input as Between reads them.
                    var bounds = new BetweenFilter();
                    // Start and End get values only through the Between branch of SetCompareValue,
                    // which accepts text or date pairs and throws for any other input.
                    bounds.SetCompareValue(compareItem.CurrentCompareInputItem);
                    ((ValueFilter)startFilterItem).Value = bounds.Start;
                    ((ValueFilter)endFilterItem).Value = bounds.End;
                    // The group holds the out filters, not the items whose Value was set.
                    filterGroup.Filters.Add(filter1);
                    filterGroup.Filters.Add(filter2);
                    
                    return filterGroup;
                }
                // With start 10 and end 20, the value 20 passes and 10 does not.
                case CompareType.IntervalRightClosed:
                {
                    // Open at the start and closed at the end; both bounds must hold, as above.
                    var filterGroup = new FilterGroup() {  FilterType = FilterType.And, Filters = new System.Collections.Generic.List<EntityQuery.IFilter>()};
                    IFilter filter1 = null; //start gt
                    var startFilterItem = UIFilterFactory.Get(CompareType.GreaterThan, propertyName, out filter1);

                    IFilter filter2 = null;//end le
                    var endFilterItem = UIFilterFactory.Get(CompareType.LessThanOrEqual, propertyName, out filter2);
                    var bounds = new BetweenFilter();
                    bounds.SetCompareValue(compareItem.CurrentCompareInputItem);
                    ((ValueFilter)startFilterItem).Value = bounds.Start;
                    ((ValueFilter)endFilterItem).Value = bounds.End;
                    filterGroup.Filters.Add(filter1);
                    filterGroup.Filters.Add(filter2);
                    return filterGroup;
                }
                    
                // Other compare types get a single filter whose value SetCompareValue fills.
                // Interval kinds that reach this branch get no value there.
                default:
                    IFilter baseFilter = null;
                    var filterItem = UIFilterFactory.Get(compareItem.CompareType, propertyName, out baseFilter);
                    filterItem.SetCompareValue(compareItem.CurrentCompareInputItem);
                    return baseFilter;
            }            
        }

        /// <summary>
        /// Dispatches on the filter item's own CompareType, not on the input type. Because of the
        /// as casts, an item whose class doesn't match its case is left unchanged.
        /// </summary>
        public static void SetCompareValue(this FilterItem filterItem, CompareInputItem compareInputItem)
        {
            switch (filterItem.CompareType)
            {
                    
                case CompareType.Between:
                {
                    var filter = filterItem as BetweenFilter;

                    if (compareInputItem is TextCompareDoubleInputItem)
                    {
                        var item = compareInputItem as TextCompareDoubleInputItem;
                        if (filter != null && item != null)
                        {
                            filter.Start = item.InputValue1;
                            filter.End = item.InputValue2;
                        }
                    }
                    else if (compareInputItem is DateTimeCompareDoubleInputItem)
                    {
                        var item = compareInputItem as DateTimeCompareDoubleInputItem;
                        if (filter != null && item != null)
                        {
                            filter.Start = item.SelectedDate1;
                            filter.End = item.SelectedDate2;
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException("不支持的类型!");
                    }
                    break;
                }

                case CompareType.NotIn:
                {
                    var filter = filterItem as NotInFilter;
                    if (filter != null)
                    {
                         filter.Values = new System.Collections.Generic.List<object>();
                         // Replaces any earlier values with a fresh list that ToListByLine builds
                         // from the value's text. A null Value throws here.
                         System.Collections.Generic.List<string> inputNames = compareInputItem.Value.ToString().ToListByLine();
                         ((System.Collections.Generic.List<object>) filter.Values).AddRange(inputNames);
                    }
                }
                    break;
                case CompareType.In:
                {
                    var filter = filterItem as InFilter;
                    if (filter != null)
                    {
                         filter.Values = new System.Collections.Generic.List<object>();
                         // Same as NotIn, filling an InFilter instead.
                         System.Collections.Generic.List<string> inputNames = compareInputItem.Value.ToString().ToListByLine();
                         ((System.Collections.Generic.List<object>) filter.Values).AddRange(inputNames);
                    }
                }
                    break;
                case CompareType.Equal:
                case CompareType.NotEqual:
                case CompareType.GreaterThanOrEqual:
                case CompareType.GreaterThan:
                case CompareType.Contains:
                case CompareType.NotContains:
                case CompareType.LessThanOrEqual:

                case CompareType.LessThan:
                case CompareType.StartsWith:
                case CompareType.EndsWith:
                case CompareType.NotStartsWith:
                case CompareType.NotEndsWith:
                {
                    var valueFilter = filterItem as ValueFilter;
                    if (valueFilter != null)
                    {
                        // Number and predicate inputs are converted to decimal, so fractions are
                        // kept.
                        if (compareInputItem.ValueType == ValueType.Float ||compareInputItem.ValueType == ValueType.Predicate)
                        {
                            // Convert.ToDecimal parses string input with the current culture, so
                            // "2.5" gives 2.5m where the decimal separator is a dot. Non-numeric
                            // text throws FormatException.
                            valueFilter.Value = Convert.ToDecimal(compareInputItem.Value);
                        }
                        else
                        {
                            valueFilter.Value = compareInputItem.Value;
                        }
                    }
                 }
                    break;


                case CompareType.IntervalNotContain:
                case CompareType.IntervalRightClosed:
                case CompareType.IntervalLeftClosed:
                case CompareType.IntervalLeftOpen:
                case CompareType.IntervalRightOpen:
                    // Interval kinds take no value here; GetFilter sets the bounds for the two
                    // kinds it splits.
                    break;

                default:
                    // Compare types not listed above throw.
                    throw new InvalidOperationException("不支持的类型!");
            }
        }

    }






}
