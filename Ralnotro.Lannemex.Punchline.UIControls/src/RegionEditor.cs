/*
 * Holds a collection of regions in the Regions dependency property for a templated property
 * editor, with no validation or confirm-time processing of its own.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;
using System.Windows;
using Ralnotro.Lannemex.Punchline.UICommon.Model;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public class RegionEditor : BaseComplexPropertyEditor
    {
        /// <summary>
        /// No change callback is registered, so replacing Regions neither revalidates nor refreshes
        /// the confirm command from this class.
        /// </summary>
        public static readonly DependencyProperty RegionsProperty = DependencyProperty.Register(
            "Regions",
            typeof(IEnumerable<RegionObject>),
            typeof(RegionEditor),
            new PropertyMetadata(null));

        /// <summary>
        /// 省市区
        /// </summary>
        public IEnumerable<RegionObject> Regions
        {
            get
            {
                return (IEnumerable<RegionObject>)this.GetValue(RegionsProperty);
            }
            set
            {
                this.SetValue(RegionsProperty, value);
            }
        }

        static RegionEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RegionEditor), new FrameworkPropertyMetadata(typeof(RegionEditor)));
        }

        /// <summary>
        /// Leaves the confirm command's state as the base editor sets it; because Validate always
        /// accepts and BeforeConfirm copies nothing, confirmation adds no checks or conversion
        /// here.
        /// </summary>
        protected override void RefreshConfirmCommandStatus()
        {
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
