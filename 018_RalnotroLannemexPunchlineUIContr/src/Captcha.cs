using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ralnotro.Lannemex.Punchline.SearchEngine;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    /// <summary>
    /// 验证码：显示 Security.GetCaptchaUrl() 给出的验证码图片和一个输入框；
    /// Validate 在输入不为空时把输入交给 Security.Captcha，ChangeCaptcha 换一张图片并清空输入。
    /// </summary>
    public class Captcha : Control
    {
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
            ErrorMessage = string.Empty;
            Security.Captcha = InputText.Trim();
            return true;
        }

        public void ChangeCaptcha()
        {
            InputText = string.Empty;
            CaptchaSource = new BitmapImage(new Uri(Security.GetCaptchaUrl(), UriKind.RelativeOrAbsolute));
        }
    }
}
