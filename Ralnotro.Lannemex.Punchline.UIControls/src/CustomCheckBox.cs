/*
 * A check box whose template offers two clickable halves: pressing the checked part sets IsChecked
 * to true and pressing the unchecked part sets it to false, instead of toggling. An overall
 * CornerRadius is split so the checked part takes the left corners and the unchecked part the
 * right ones, for the template to apply to each half. The remaining brushes and texts are plain
 * dependency properties that this class stores but never reads, so their effect comes from the
 * template.
 */
namespace Ralnotro.Lannemex.Punchline.UIControls
{
    using System.Windows;
    using System.Windows.Controls;

    using System.Windows.Input;
    using System.Windows.Media;

    public class CustomCheckBox : CheckBox
    {
        /// <summary>
        /// Points the default style key at this type, so the theme style for CustomCheckBox, and
        /// not the CheckBox one, supplies the template with the two click parts.
        /// </summary>
        static CustomCheckBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(CustomCheckBox), new FrameworkPropertyMetadata(typeof(CustomCheckBox)));
        }

        public static readonly DependencyProperty CheckedPartBackgroundProperty =
            DependencyProperty.Register(
                "CheckedPartBackground",
                typeof(Brush),
                typeof(CustomCheckBox),
                new PropertyMetadata(null));

        /// <summary>
        /// Changing this recomputes both part radii through OnCornerRadiusChanged. The default zero
        /// radius raises no callback, so the part radii keep their own zero defaults until
        /// CornerRadius is first set to something else.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(
                "CornerRadius",
                typeof(CornerRadius),
                typeof(CustomCheckBox),
                new PropertyMetadata(new CornerRadius(),OnCornerRadiusChanged));

        public Brush CheckedPartBackground
        {
            get { return (Brush)GetValue(CheckedPartBackgroundProperty); }
            set { SetValue(CheckedPartBackgroundProperty, value); }
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Derived from CornerRadius on each change; a value set directly lasts only until
        /// CornerRadius changes again.
        /// </summary>
        public static readonly DependencyProperty CheckedPartBackgroundCornerRadiusProperty =
            DependencyProperty.Register(
                "CheckedPartBackgroundCornerRadius",
                typeof(CornerRadius),
                typeof(CustomCheckBox),
                new PropertyMetadata(new CornerRadius()));

        public CornerRadius CheckedPartBackgroundCornerRadius
        {
            get { return (CornerRadius)GetValue(CheckedPartBackgroundCornerRadiusProperty); }
            set { SetValue(CheckedPartBackgroundCornerRadiusProperty, value); }
        }

        public static readonly DependencyProperty UnCheckedPartBackgroundProperty =
            DependencyProperty.Register(
                "UnCheckedPartBackground",
                typeof(Brush),
                typeof(CustomCheckBox),
                new PropertyMetadata(null));

        public Brush UnCheckedPartBackground
        {
            get { return (Brush)GetValue(UnCheckedPartBackgroundProperty); }
            set { SetValue(UnCheckedPartBackgroundProperty, value); }
        }

        public static readonly DependencyProperty UnCheckedPartBackgroundCornerRadiusProperty =
            DependencyProperty.Register(
                "UnCheckedPartBackgroundCornerRadius",
                typeof(CornerRadius),
                typeof(CustomCheckBox),
                new PropertyMetadata(new CornerRadius()));

        public CornerRadius UnCheckedPartBackgroundCornerRadius
        {
            get { return (CornerRadius)GetValue(UnCheckedPartBackgroundCornerRadiusProperty); }
            set { SetValue(UnCheckedPartBackgroundCornerRadiusProperty, value); }
        }

        /// <summary>
        /// Stored only for the template, like the other text and brush properties below.
        /// </summary>
        public static readonly DependencyProperty CheckedTextProperty =
            DependencyProperty.Register(
                "CheckedText",
                typeof(string),
                typeof(CustomCheckBox),
                new PropertyMetadata(null));

        public string CheckedText
        {
            get { return (string)GetValue(CheckedTextProperty); }
            set { SetValue(CheckedTextProperty, value); }
        }

        public static readonly DependencyProperty UnCheckedTextProperty =
            DependencyProperty.Register(
                "UnCheckedText",
                typeof(string),
                typeof(CustomCheckBox),
                new PropertyMetadata(null));

        public string UnCheckedText
        {
            get { return (string)GetValue(UnCheckedTextProperty); }
            set { SetValue(UnCheckedTextProperty, value); }
        }

        public static readonly DependencyProperty UnSelectedBackgroundProperty =
            DependencyProperty.Register(
                "UnSelectedBackground",
                typeof(Brush),
                typeof(CustomCheckBox),
                new PropertyMetadata(null));

        public Brush UnSelectedBackground
        {
            get { return (Brush)GetValue(UnSelectedBackgroundProperty); }
            set { SetValue(UnSelectedBackgroundProperty, value); }
        }

        public static readonly DependencyProperty UnSelectedForegroundProperty =
            DependencyProperty.Register(
                "UnSelectedForeground",
                typeof(Brush),
                typeof(CustomCheckBox),
                new PropertyMetadata(null));

        public Brush UnSelectedForeground
        {
            get { return (Brush)GetValue(UnSelectedForegroundProperty); }
            set { SetValue(UnSelectedForegroundProperty, value); }
        }

        /// <summary>
        /// Keeps only the outer corners of each half. Example: CornerRadius(4, 6, 8, 10), given as
        /// top-left, top-right, bottom-right, bottom-left, gives a checked part of (4, 0, 0, 10)
        /// and an unchecked part of (0, 6, 8, 0).
        /// </summary>
        private static void OnCornerRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustomCheckBox customCheckBox = d as CustomCheckBox;
            if (customCheckBox != null)
            {
                customCheckBox.CheckedPartBackgroundCornerRadius = new CornerRadius(
                    customCheckBox.CornerRadius.TopLeft,0,0,customCheckBox.CornerRadius.BottomLeft);
                customCheckBox.UnCheckedPartBackgroundCornerRadius = new CornerRadius(
                    0, customCheckBox.CornerRadius.TopRight, customCheckBox.CornerRadius.BottomRight, 0);
            }
        }

        /// <summary>
        /// The template must provide both parts as Border elements, since their events are hooked
        /// without a null check.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var checkedClickPart = this.GetTemplateChild("CheckedClickPart") as Border;
            var unCheckedClickPart = this.GetTemplateChild("UnCheckedClickPart") as Border;
            checkedClickPart.MouseLeftButtonDown += CheckedClickPart_MouseLeftButtonDown;
            unCheckedClickPart.MouseLeftButtonDown += UnCheckedClickPart_MouseLeftButtonDown;
        }

        /// <summary>
        /// Sets rather than toggles, so pressing the unchecked half while unchecked leaves the
        /// state as it is. Marking the event handled keeps the press from reaching the CheckBox's
        /// own click handling, which could otherwise toggle the state as well.
        /// </summary>
        private void UnCheckedClickPart_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.IsChecked = false;
            e.Handled = true;
        }

        /// <summary>
        /// Mirror of the unchecked handler: it always sets true, so a second press on this half
        /// keeps the box checked.
        /// </summary>
        private void CheckedClickPart_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.IsChecked = true;
            e.Handled = true;
        }
    }
}
