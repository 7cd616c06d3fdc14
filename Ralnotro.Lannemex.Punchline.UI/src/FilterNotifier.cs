/*
 * Provides an attached property that links a SimpleFilter in a column header to its ColumnInfo and
 * relays filter changes both ways. When Target is assigned, the change callback subscribes to the
 * filter's Filtered event so that a rebuilt filter group is pushed to the ColumnInfo. It also
 * subscribes to the ColumnInfo's FilterCleared and FilterSet events to clear or refill the
 * control.
 */
using System.Diagnostics;
using System.Windows;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public static class FilterNotifier
    {
        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.RegisterAttached("Target", typeof (ColumnInfo),
                                                typeof (FilterNotifier), new PropertyMetadata(null, OnTargetChanged));

        /// <summary>
        /// Runs on every Target change and adds the handlers each time; none are removed here. d
        /// must be a SimpleFilter, because the direct cast throws for any other type.
        /// </summary>
        private static void OnTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var filter = (SimpleFilter) d;
            Debug.Assert(filter != null, "被附加的对象必须是IFilter");

            ColumnInfo target = GetTarget(filter);
            filter.Filtered += (o, args) =>
                                   {
                                       CustomFilterGroup customFilterGroup = PropertyFilterBuilder.Build(filter, target.PropertyInfo.PropertyName);
                                       // Filtering from the control reports with true, while the
                                       // FilterSet replay below reports with false.
                                       target.OnFiltered(customFilterGroup, true);
                                   };

            if (target != null)
            {
                // triggerEvent false keeps the clear from raising Filtered and reporting back to
                // the column.
                target.FilterCleared += (_, __) => { filter.Clear(triggerEvent:false); };
                target.FilterSet +=
                    (sender, args) =>
                        {
                            // The incoming group is loaded into the control first, so the group
                            // rebuilt from the control matches what it now shows.
                            SimpleFilterBuilder.SetFilters(filter, args.FilterGroup);
                            CustomFilterGroup customFilterGroup = PropertyFilterBuilder.Build(filter, target.PropertyInfo.PropertyName);
                            target.OnFiltered(customFilterGroup, false);
                        };
            }
        }

        /// <summary>
        /// A null object reads as null, and SetTarget ignores a null object.
        /// </summary>
        public static ColumnInfo GetTarget(DependencyObject obj)
        {
            return obj == null ? null : (ColumnInfo) obj.GetValue(TargetProperty);
        }

        public static void SetTarget(DependencyObject obj, ColumnInfo value)
        {
            if (obj != null)
            {
                obj.SetValue(TargetProperty, value);
            }
        }
    }
}
