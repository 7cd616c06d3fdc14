/*
 * Exposes a schedule collection through the Schedules dependency property and enables confirmation
 * whenever the control is editable, with no validation or conversion step.
 */
using System.Collections.Generic;
using System.Windows;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public class ScheduleEditor : BaseComplexPropertyEditor
    {
        /// <summary>
        /// Registered without a change callback, so assigning a new collection does not refresh the
        /// confirm command.
        /// </summary>
        public static readonly DependencyProperty SchedulesProperty = DependencyProperty.Register(
            "Schedules",
            typeof(IEnumerable<Schedule>),
            typeof(ScheduleEditor),
            new PropertyMetadata(null));

        /// <summary>
        /// 投放时段
        /// </summary>
        public IEnumerable<Schedule> Schedules
        {
            get
            {
                return (IEnumerable<Schedule>)this.GetValue(SchedulesProperty);
            }
            set
            {
                this.SetValue(SchedulesProperty, value);
            }
        }

        static ScheduleEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScheduleEditor), new FrameworkPropertyMetadata(typeof(ScheduleEditor)));
        }

        protected override void RefreshConfirmCommandStatus()
        {
            // The confirm command depends only on IsReadonly, since Validate always returns true
            // and BeforeConfirm writes nothing back to Schedules.
            this.ConfirmCommand.RaiseCanExecute(!this.IsReadonly);
        }

        protected override bool Validate()
        {
            return true;
        }

        protected override void BeforeConfirm()
        {
        }
    }
}
