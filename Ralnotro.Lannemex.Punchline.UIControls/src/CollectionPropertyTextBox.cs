/*
 * Picks the watermark of a WaterMarkTextBox from the three-state IsSame flag: true shows
 * EmptyInputWaterMark, false shows DifferentWaterMark, and null leaves WaterMark unchanged. The
 * choice is made when the template is applied and each time IsSame changes. Later edits to either
 * text property therefore show only after one of those two events.
 */
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    /// <summary>
    /// 集合属性TextBox
    /// </summary>
    public class CollectionPropertyTextBox : WaterMarkTextBox
    {
        /// <summary>
        /// 不同属性值水印
        /// </summary>
        public static readonly DependencyProperty DifferentWaterMarkProperty =
          DependencyProperty.Register("DifferentWaterMark",
          typeof(string),
          typeof(CollectionPropertyTextBox),
          new PropertyMetadata("&lt;不同&gt;"));

        public string DifferentWaterMark
        {
            get { return (string)GetValue(DifferentWaterMarkProperty); }
            set { SetValue(DifferentWaterMarkProperty, value); }
        }

        /// <summary>
        /// 当属性值为空或者null时候的空输入水印
        /// </summary>
        public static readonly DependencyProperty EmptyInputWaterMarkProperty =
           DependencyProperty.Register("EmptyInputWaterMark",
           typeof(string),
           typeof(CollectionPropertyTextBox),
           new PropertyMetadata("&lt;请输入&gt;"));

        public string EmptyInputWaterMark
        {
            get { return (string)GetValue(EmptyInputWaterMarkProperty); }
            set { SetValue(EmptyInputWaterMarkProperty, value); }
        }

        /// <summary>
        /// 是否相同的属性值，为null则表示空集合
        /// </summary>
        public static readonly DependencyProperty IsSameProperty =
           DependencyProperty.Register("IsSame",
           typeof(bool?),
           typeof(CollectionPropertyTextBox),
           new PropertyMetadata(null, OnIsSameChanged));

        public bool? IsSame
        {
            get { return (bool?)GetValue(IsSameProperty); }
            set { SetValue(IsSameProperty, value); }
        }

        /// <summary>
        /// Picks the watermark again here because XAML may set IsSame before DifferentWaterMark or
        /// EmptyInputWaterMark. In that case the change callback would have read the default texts.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            SetWaterMarkByIsSame();
        }

        /// <summary>
        /// WPF fires this only when the value really changes. The type check skips any
        /// DependencyObject that is not a CollectionPropertyTextBox.
        /// </summary>
        private static void OnIsSameChanged(
        DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var p = d as CollectionPropertyTextBox;
            if (p != null)
            {
                p.SetWaterMarkByIsSame();
            }
        }


        /// <summary>
        /// 根据IsSame设置WaterMark
        /// </summary>
        private void SetWaterMarkByIsSame()
        {
            // When IsSame is null nothing is assigned, so WaterMark keeps its previous text. That
            // text may be the one chosen for an earlier true or false value.
            if (IsSame.HasValue)
            {
                if (IsSame.Value == true)
                {
                    this.WaterMark = EmptyInputWaterMark;
                }
                else
                {
                    this.WaterMark = DifferentWaterMark;
                }
            }
        }
    }
}
