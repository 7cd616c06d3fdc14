/*
 * A WPF control that turns Title and Description into display copies. When either changes, its
 * callback treats null as empty, cuts the text to a byte limit with the helpers inherited from
 * AdPreview, and removes every '^'. The results go to ConvertedTitle and ConvertedDescription,
 * which nothing else here writes; DisplayUrl is passed through unchanged.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using Ralnotro.Lannemex.Punchline.Entities;
    using System;
    using System.Runtime;
    using System.Windows;
    using System.Windows.Controls;

    public class AdLeftPreview : AdPreview
    {
        /// <summary>
        /// ConvertedDescription and ConvertedTitle have no callbacks and change only when
        /// Description or Title changes. WPF does not call a change callback for a default value,
        /// so they stay null until Title or Description is first set.
        /// </summary>
        public static readonly DependencyProperty ConvertedDescriptionProperty = DependencyProperty.Register("ConvertedDescription", typeof(string), typeof(AdLeftPreview), new PropertyMetadata(null));
        public static readonly DependencyProperty ConvertedTitleProperty = DependencyProperty.Register("ConvertedTitle", typeof(string), typeof(AdLeftPreview), new PropertyMetadata(null));
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(AdLeftPreview), new PropertyMetadata(null, new PropertyChangedCallback(AdLeftPreview.OnDescriptionChanged)));
        public static readonly DependencyProperty DisplayUrlProperty = DependencyProperty.Register("DisplayUrl", typeof(string), typeof(AdLeftPreview), new PropertyMetadata(null));
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(AdLeftPreview), new PropertyMetadata(null, new PropertyChangedCallback(AdLeftPreview.OnTitleChanged)));

        static AdLeftPreview()
        {
            // Makes WPF look up the theme style keyed by AdLeftPreview rather than the one for its
            // base type, so this control gets its own template.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AdLeftPreview), new FrameworkPropertyMetadata(typeof(AdLeftPreview)));
        }

        public AdLeftPreview()
        {
        }

        public string ConvertedDescription
        {
            get
            {
                return (string) base.GetValue(ConvertedDescriptionProperty);
            }
            set
            {
                base.SetValue(ConvertedDescriptionProperty, value);
            }
        }

        public string ConvertedTitle
        {
            get
            {
                return (string) base.GetValue(ConvertedTitleProperty);
            }
            set
            {
                base.SetValue(ConvertedTitleProperty, value);
            }
        }

        public string Description
        {
            get
            {
                return (string) base.GetValue(DescriptionProperty);
            }
            set
            {
                base.SetValue(DescriptionProperty, value);
            }
        }

        public string DisplayUrl
        {
            get
            {
                return (string) base.GetValue(DisplayUrlProperty);
            }
            set
            {
                base.SetValue(DisplayUrlProperty, value);
            }
        }

        public string Title
        {
            get
            {
                return (string) base.GetValue(TitleProperty);
            }
            set
            {
                base.SetValue(TitleProperty, value);
            }
        }

        private static void OnDescriptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AdLeftPreview preview = d as AdLeftPreview;
            if (preview != null)
            {
                // A null Description is treated as empty, because GetByteCount calls String.Replace
                // on its argument.
                preview.ConvertedDescription = preview.Description ?? string.Empty;
                int byteCount = preview.GetByteCount(preview.ConvertedDescription);
                // The byte count leaves out AdWildCards, so wildcard text does not count toward
                // AdDescriptionOneMaxLength.
                if (byteCount > Ralnotro.Lannemex.Punchline.Entities.EntityLimitation.AdDescriptionOneMaxLength)
                {
                    // GetSubString builds a prefix of the text char by char, so its Length is the
                    // char count at which to cut. For example, with a limit of 4 and "abcdef"
                    // containing no byte that matches a wildcard's first byte, the prefix is
                    // "abc", because a char is kept only while the running byte total stays below
                    // the limit.
                    string subString = AdPreview.GetSubString(preview.ConvertedDescription, 0, Ralnotro.Lannemex.Punchline.Entities.EntityLimitation.AdDescriptionOneMaxLength);
                    preview.ConvertedDescription = preview.ConvertedDescription.Substring(0, subString.Length);
                }
                // '^' is removed only after the cut, so the length check and the cut point are
                // worked out on text that still contains it.
                preview.ConvertedDescription = preview.ConvertedDescription.Replace("^", string.Empty);
            }
        }

        private static void OnTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AdLeftPreview preview = d as AdLeftPreview;
            if (preview != null)
            {
                preview.ConvertedTitle = preview.Title ?? string.Empty;
                int byteCount = preview.GetByteCount(preview.ConvertedTitle);
                // Title follows the same steps against AdTitleMaxLength: null becomes empty, the
                // text is cut by byte count, then '^' is removed.
                if (byteCount > Ralnotro.Lannemex.Punchline.Entities.EntityLimitation.AdTitleMaxLength)
                {
                    string subString = AdPreview.GetSubString(preview.ConvertedTitle, 0, Ralnotro.Lannemex.Punchline.Entities.EntityLimitation.AdTitleMaxLength);
                    preview.ConvertedTitle = preview.ConvertedTitle.Substring(0, subString.Length);
                }
                preview.ConvertedTitle = preview.ConvertedTitle.Replace("^", string.Empty);
            }
        }
    }
}
