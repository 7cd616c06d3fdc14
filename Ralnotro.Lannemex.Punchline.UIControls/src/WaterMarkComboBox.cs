/*
 * Combo boxes that expose watermark settings to their templates. WaterMarkComboBox keeps
 * IsSelectedItemNull in step with SelectedItem, refreshing it when the template is applied and
 * after each selection change, so a style can trigger on it. CollectionPropertyComboBox derives
 * the WaterMark text from the three-state IsSame property and recomputes it when IsSame changes
 * and when its template is applied.
 */
using Ralnotro.Lannemex.Punchline.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public class WaterMarkComboBox : ReSelectableComboBox
    {
        /// <summary>
        /// Defaults to false, so it reads false until OnApplyTemplate runs, even when nothing is
        /// selected.
        /// </summary>
        public static readonly DependencyProperty IsSelectedItemNullProperty = DependencyProperty.Register("IsSelectedItemNull", typeof(bool), typeof(WaterMarkComboBox), new PropertyMetadata(false));

        public static readonly DependencyProperty WaterMarkProperty =
    DependencyProperty.Register(
      "WaterMark",
      typeof(String),
      typeof(WaterMarkComboBox),
      new PropertyMetadata(null));

        public static readonly DependencyProperty WaterMarkForegroundProperty =
    DependencyProperty.Register(
      "WaterMarkForeground",
      typeof(Brush),
      typeof(WaterMarkComboBox),
      new PropertyMetadata(null));

        public static readonly DependencyProperty WaterMarkFontStyleProperty =
DependencyProperty.Register(
"WaterMarkFontStyle",
typeof(FontStyle),
typeof(WaterMarkComboBox),
new PropertyMetadata(default(FontStyle)));

        static WaterMarkComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WaterMarkComboBox), new FrameworkPropertyMetadata(typeof(WaterMarkComboBox)));
        }

        public bool IsSelectedItemNull
        {
            get { return (bool)GetValue(IsSelectedItemNullProperty); }
            set { SetValue(IsSelectedItemNullProperty, value); }
        }

        public String WaterMark
        {
            get { return (String)GetValue(WaterMarkProperty); }
            set { SetValue(WaterMarkProperty, value); }
        }

        public Brush WaterMarkForeground
        {
            get { return (Brush)GetValue(WaterMarkForegroundProperty); }
            set { SetValue(WaterMarkForegroundProperty, value); }
        }

        public FontStyle WaterMarkFontStyle
        {
            get { return (FontStyle)GetValue(WaterMarkFontStyleProperty); }
            set { SetValue(WaterMarkFontStyleProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Initialises the flag from the selection already in place when the template is
            // applied; otherwise the default of false would stay until the first selection change.
            IsSelectedItemNull = SelectedItem == null;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            // Base handling runs first, so SelectedItem already reflects the new selection when
            // the flag is updated.
            IsSelectedItemNull = SelectedItem == null;
        }
    }


    public class CollectionPropertyComboBox : WaterMarkComboBox
    {
        /// <summary>
        /// Default text used as the watermark when IsSame is false.
        /// </summary>
        public static readonly DependencyProperty DifferentWaterMarkProperty =
               DependencyProperty.Register("DifferentWaterMark", typeof(string), typeof(CollectionPropertyComboBox), new PropertyMetadata("<不同>"));

        public string DifferentWaterMark
        {
            get
            {
                return (string)GetValue(DifferentWaterMarkProperty);
            }
            set
            {
                SetValue(DifferentWaterMarkProperty, value);
            }
        }

        /// <summary>
        /// Default text used as the watermark when IsSame is true.
        /// </summary>
        public static readonly DependencyProperty EmptyInputWaterMarkProperty =
      DependencyProperty.Register("EmptyInputWaterMark", typeof(string), typeof(CollectionPropertyComboBox), new PropertyMetadata("请选择..."));

        public string EmptyInputWaterMark
        {
            get
            {
                return (string)GetValue(EmptyInputWaterMarkProperty);
            }
            set
            {
                SetValue(EmptyInputWaterMarkProperty, value);
            }
        }

        /// <summary>
        /// Null leaves WaterMark as it is; OnIsSameChanged recomputes WaterMark on each change of
        /// value.
        /// </summary>
        public static readonly DependencyProperty IsSameProperty =
          DependencyProperty.Register("IsSame", typeof(bool?), typeof(CollectionPropertyComboBox), new PropertyMetadata(null, OnIsSameChanged));

        public bool? IsSame
        {
            get
            {
                return (bool?)GetValue(IsSameProperty);
            }
            set
            {
                SetValue(IsSameProperty, value);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Recomputes the watermark here as well, so a DifferentWaterMark or
            // EmptyInputWaterMark value changed after IsSame was set is picked up when the
            // template is applied.
            SetWaterMarkByIsSame();
        }

        private static void OnIsSameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as CollectionPropertyComboBox;
            if (control != null)
                control.SetWaterMarkByIsSame();
        }

        private void SetWaterMarkByIsSame()
        {
            // A null IsSame leaves WaterMark untouched, so switching from true to null keeps the
            // empty-input text. The two texts are read at call time, so editing them later does
            // not update WaterMark until IsSame changes or the template is applied again.
            // Assigning WaterMark here replaces any local value set in markup.
            if (IsSame.HasValue)
            {
                if (IsSame.Value)
                {
                    WaterMark = EmptyInputWaterMark;
                }
                else
                {
                    WaterMark = DifferentWaterMark;
                }
            }
        }
    }
}
