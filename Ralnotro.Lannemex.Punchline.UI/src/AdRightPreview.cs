/*
 * A WPF control that lays Title and Description out as short lines for display. Each change
 * callback splits the text on '^' into at most two parts and breaks any part whose byte count
 * exceeds AdOnRightMaxLength into two lines with the AdPreview helpers. It then joins the lines
 * with '\n' and caps the whole text at AdDescriptionOneMaxLength bytes, not counting the newlines
 * inside the measured window. Results go to ConvertedTitle and ConvertedDescription; DisplayUrl is
 * passed through unchanged.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using Ralnotro.Lannemex.Punchline.Entities;
    using System;
    using System.Runtime;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;

    public class AdRightPreview : AdPreview
    {
        /// <summary>
        /// The Converted properties have no callbacks and are written only by the callbacks below.
        /// They stay null until Title or Description is first set to a value other than the
        /// default.
        /// </summary>
        public static readonly DependencyProperty ConvertedDescriptionProperty = DependencyProperty.Register("ConvertedDescription", typeof(string), typeof(AdRightPreview), new PropertyMetadata(null));
        public static readonly DependencyProperty ConvertedTitleProperty = DependencyProperty.Register("ConvertedTitle", typeof(string), typeof(AdRightPreview), new PropertyMetadata(null));
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(AdRightPreview), new PropertyMetadata(null, new PropertyChangedCallback(AdRightPreview.OnDescriptionChanged)));
        public static readonly DependencyProperty DisplayUrlProperty = DependencyProperty.Register("DisplayUrl", typeof(string), typeof(AdRightPreview), new PropertyMetadata(null));
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(AdRightPreview), new PropertyMetadata(null, new PropertyChangedCallback(AdRightPreview.OnTitleChanged)));

        static AdRightPreview()
        {
            // Gives this control its own theme style lookup, keyed by AdRightPreview instead of
            // its base type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AdRightPreview), new FrameworkPropertyMetadata(typeof(AdRightPreview)));
        }

        public AdRightPreview()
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

        /// <summary>
        /// Builds ConvertedDescription as newline-separated lines; a null Description is treated
        /// as empty.
        /// </summary>
        private static void OnDescriptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AdRightPreview preview = d as AdRightPreview;
            if (preview != null)
            {
                StringBuilder builder = new StringBuilder();
                // Splitting an empty string yields one empty part, which later becomes "\n" and is
                // trimmed to "" at the end.
                string[] strArray = (preview.Description ?? string.Empty).Split(new char[] { '^' });
                // With three or more parts, everything after the first '^' is joined into a second
                // part and the later '^' are dropped, so "A^B^C" becomes "A" and "BC". strArray[1]
                // starts null, and adding a string to null yields that string.
                if (strArray.Length > 2)
                {
                    string[] strArray2 = (string[]) strArray.Clone();
                    strArray = new string[2];
                    strArray[0] = strArray2[0];
                    for (int k = 1; k < strArray2.Length; k++)
                    {
                        strArray[1] = strArray[1] + strArray2[k];
                    }
                }
                foreach (string str in strArray)
                {
                    // A part over AdOnRightMaxLength bytes is split once: the GetSubString prefix,
                    // a newline, then the whole remainder however long it is. Each part therefore
                    // gives one or two lines, and the text at most four; shorter parts are kept
                    // whole.
                    int byteCount = preview.GetByteCount(str);
                    if (byteCount > Ralnotro.Lannemex.Punchline.Entities.EntityLimitation.AdOnRightMaxLength)
                    {
                        string append = AdPreview.GetSubString(str, 0, Ralnotro.Lannemex.Punchline.Entities.EntityLimitation.AdOnRightMaxLength);
                        builder.Append(append);
                        builder.Append("\n");
                        builder.Append(str.Substring(append.Length));
                        builder.Append("\n");
                    }
                    else
                    {
                        builder.Append(str);
                        builder.Append("\n");
                    }
                }
                preview.ConvertedDescription = builder.ToString();
                // The byte count includes the '\n' characters, so the newlines found within the
                // first AdDescriptionOneMaxLength bytes are subtracted and line breaks do not use
                // up the limit. The cut below widens its window by the same count.
                if ((preview.GetByteCount(preview.ConvertedDescription) - AdPreview.GetEnterKeysCount(preview.ConvertedDescription, Ralnotro.Lannemex.Punchline.Entities.EntityLimitation.AdDescriptionOneMaxLength)) > Ralnotro.Lannemex.Punchline.Entities.EntityLimitation.AdDescriptionOneMaxLength)
                {
                    // Only the char count of the GetSubString prefix is used, cutting the built
                    // text at that same point.
                    string str4 = AdPreview.GetSubString(preview.ConvertedDescription, 0, Ralnotro.Lannemex.Punchline.Entities.EntityLimitation.AdDescriptionOneMaxLength + AdPreview.GetEnterKeysCount(preview.ConvertedDescription, Ralnotro.Lannemex.Punchline.Entities.EntityLimitation.AdDescriptionOneMaxLength));
                    preview.ConvertedDescription = preview.ConvertedDescription.Substring(0, str4.Length);
                }
                // Removes the newline appended after the last line and any trailing empty lines;
                // for example, "AB^" builds "AB\n\n", which becomes "AB".
                preview.ConvertedDescription = preview.ConvertedDescription.TrimEnd(new char[] { '\n' });
            }
        }

        private static void OnTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AdRightPreview preview = d as AdRightPreview;
            if (preview != null)
            {
                StringBuilder builder = new StringBuilder();
                // Title goes through the same steps as Description: a '^' split into at most two
                // parts, each part broken at AdOnRightMaxLength, the parts joined with newlines,
                // an overall cap, then trailing newlines trimmed.
                string[] strArray = (preview.Title ?? string.Empty).Split(new char[] { '^' });
                if (strArray.Length > 2)
                {
                    string[] strArray2 = (string[]) strArray.Clone();
                    strArray = new string[2];
                    strArray[0] = strArray2[0];
                    for (int k = 1; k < strArray2.Length; k++)
                    {
                        strArray[1] = strArray[1] + strArray2[k];
                    }
                }
                foreach (string str in strArray)
                {
                    int byteCount = preview.GetByteCount(str);
                    if (byteCount > Ralnotro.Lannemex.Punchline.Entities.EntityLimitation.AdOnRightMaxLength)
                    {
                        string append = AdPreview.GetSubString(str, 0, Ralnotro.Lannemex.Punchline.Entities.EntityLimitation.AdOnRightMaxLength);
                        builder.Append(append);
                        builder.Append("\n");
                        builder.Append(str.Substring(append.Length));
                        builder.Append("\n");
                    }
                    else
                    {
                        builder.Append(str);
                        builder.Append("\n");
                    }
                }
                preview.ConvertedTitle = builder.ToString();
                if ((preview.GetByteCount(preview.ConvertedTitle) - AdPreview.GetEnterKeysCount(preview.ConvertedTitle, Ralnotro.Lannemex.Punchline.Entities.EntityLimitation.AdDescriptionOneMaxLength)) > Ralnotro.Lannemex.Punchline.Entities.EntityLimitation.AdDescriptionOneMaxLength)
                {
                    string str4 = AdPreview.GetSubString(preview.ConvertedTitle, 0, Ralnotro.Lannemex.Punchline.Entities.EntityLimitation.AdDescriptionOneMaxLength + AdPreview.GetEnterKeysCount(preview.ConvertedTitle, Ralnotro.Lannemex.Punchline.Entities.EntityLimitation.AdDescriptionOneMaxLength));
                    preview.ConvertedTitle = preview.ConvertedTitle.Substring(0, str4.Length);
                }
                preview.ConvertedTitle = preview.ConvertedTitle.TrimEnd(new char[] { '\n' });
            }
        }
    }
}
