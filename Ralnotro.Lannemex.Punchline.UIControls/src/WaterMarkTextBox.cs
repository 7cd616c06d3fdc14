/*
 * Extends TextBox with three watermark settings: text, foreground brush and font style. Each is
 * stored as a dependency property for styles to read. The class draws nothing itself and points
 * its default style key at its own type, so a theme style keyed by WaterMarkTextBox supplies its
 * look.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    /// <summary>
    /// 带水印的TextBox
    /// </summary>
    public class WaterMarkTextBox : TextBox
    {

        static WaterMarkTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WaterMarkTextBox),
               new FrameworkPropertyMetadata(typeof(WaterMarkTextBox)));
        }

        /// <summary>
        /// 水印文字
        /// </summary>
        public static readonly DependencyProperty WaterMarkProperty =
           DependencyProperty.Register("WaterMark",
           typeof(string),
           typeof(WaterMarkTextBox),
           new PropertyMetadata(null));

        /// <summary>
        /// Null by default. CollectionPropertyTextBox assigns it from its IsSame logic.
        /// </summary>
        public string WaterMark
        {
            get { return (string)GetValue(WaterMarkProperty); }
            set { SetValue(WaterMarkProperty, value); }
        }

        /// <summary>
        /// 水印前景色
        /// </summary>
        public static readonly DependencyProperty WaterMarkForegroundProperty =
           DependencyProperty.Register("WaterMarkForeground",
           typeof(Brush),
           typeof(WaterMarkTextBox),
           new PropertyMetadata(null));

        /// <summary>
        /// Null by default, so no brush is set unless a style or caller provides one.
        /// </summary>
        public Brush WaterMarkForeground
        {
            get { return (Brush)GetValue(WaterMarkForegroundProperty); }
            set { SetValue(WaterMarkForegroundProperty, value); }
        }

        /// <summary>
        /// 水印字体风格
        /// </summary>
        public static readonly DependencyProperty WaterMarkFontStyleProperty =
           DependencyProperty.Register("WaterMarkFontStyle",
           typeof(FontStyle),
           typeof(WaterMarkTextBox),
           new PropertyMetadata(new FontStyle()));

        /// <summary>
        /// Defaults to the default-constructed FontStyle value, not to a named style chosen here.
        /// </summary>
        public FontStyle WaterMarkFontStyle
        {
            get { return (FontStyle)GetValue(WaterMarkFontStyleProperty); }
            set { SetValue(WaterMarkFontStyleProperty, value); }
        }
    }

}
