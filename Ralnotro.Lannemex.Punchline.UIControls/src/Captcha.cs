/*
 * ChangeCaptcha draws a four-digit code from one Random shared by all instances, keeps it in _code
 * and renders it as black vector glyphs in CaptchaSource. Validate compares the trimmed input with
 * _code and writes the outcome to ErrorMessage. The first code is drawn on Loaded only if no image
 * was set before. When one was, _code stays null until ChangeCaptcha is called, and every
 * non-blank input then fails.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    /// <summary>
    /// 验证码：控件自己出题（几位随机数字），把题目画成图片，旁边一个输入框；
    /// Validate 在输入与题目相同时才通过，ChangeCaptcha 换一道题并清空输入。
    /// </summary>
    public class Captcha : Control
    {
        private static readonly Random _random = new Random();

        private string _code;

        public static readonly DependencyProperty CaptchaSourceProperty =
            DependencyProperty.Register("CaptchaSource", typeof(ImageSource), typeof(Captcha), new PropertyMetadata(null));

        public static readonly DependencyProperty InputTextProperty =
            DependencyProperty.Register("InputText", typeof(string), typeof(Captcha), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ErrorMessageProperty =
            DependencyProperty.Register("ErrorMessage", typeof(string), typeof(Captcha), new PropertyMetadata(string.Empty));

        static Captcha()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Captcha), new FrameworkPropertyMetadata(typeof(Captcha)));
        }

        public Captcha()
        {
            Loaded += (sender, e) =>
            {
                if (CaptchaSource == null)
                {
                    ChangeCaptcha();
                }
            };
        }

        public ImageSource CaptchaSource
        {
            get { return (ImageSource)GetValue(CaptchaSourceProperty); }
            set { SetValue(CaptchaSourceProperty, value); }
        }

        public string InputText
        {
            get { return (string)GetValue(InputTextProperty); }
            set { SetValue(InputTextProperty, value); }
        }

        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }

        public bool Validate()
        {
            if (string.IsNullOrWhiteSpace(InputText))
            {
                ErrorMessage = "请输入验证码!";
                return false;
            }
            // Ordinal, case-sensitive match after trimming only the input, e.g. " 0427 " passes
            // against the code 0427.
            if (InputText.Trim() != _code)
            {
                ErrorMessage = "验证码错误!";
                return false;
            }
            ErrorMessage = string.Empty;
            return true;
        }

        public void ChangeCaptcha()
        {
            // Cleared first so an answer typed for the previous image is not checked against the
            // new code.
            InputText = string.Empty;
            // Next(10000) yields 0 to 9999 and D4 pads with zeros, so 42 becomes 0042 and the code
            // is always four digits.
            _code = _random.Next(10000).ToString("D4");
            var text = new FormattedText(_code, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 20, Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            CaptchaSource = new DrawingImage(new GeometryDrawing(Brushes.Black, null, text.BuildGeometry(new Point())));
        }
    }
}
