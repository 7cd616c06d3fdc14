/*
 * Six one-way converters decide visibility from a URL. Each validates the text with an
 * EntityValidation method. When the success flag comes back true, it then checks the text against
 * a prefix list from EntityLimitation. The element is visible only when validation succeeded and
 * the text is not the start of any listed prefix; otherwise it collapses. The collection variants
 * unwrap a CollectionProperty<string> first and collapse when IsSame is false. The keyword
 * variants also count text equal in length to a prefix.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Handles a plain ad destination URL string, checking it against
    /// EntityLimitation.AdDescriptionUrlPrefixs.
    /// </summary>
    public class AdDestinationUrlVisibilityConverter : IValueConverter
    {

        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string url=value as string;
            ErrorCode errCode = ErrorCode.Normal;
            bool success = false;
            // The loop below runs only when the success flag is true; otherwise control falls
            // through to Collapsed at the end.
            var valid = EntityValidation.ValidateAdDestinationUrl(url,out errCode,out success);
            if(success)
            {
                bool match = false;
                string prefix = null;
                string withPrefix = null;
                foreach (var item in EntityLimitation.AdDescriptionUrlPrefixs)
                {
                    prefix = item;
                    if (prefix.Length > url.Length)
                    {
                        withPrefix = prefix.Substring(0, url==null?0:url.Length);
                        if (withPrefix == url)
                        {
                            match = true;
                            break;
                        }
                    }
                }
                // Visible means validation passed and no longer prefix begins with the whole text.
                if(!match)
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

    }

    /// <summary>
    /// Same check as the destination converter, but it uses ValidateAdDisplayUrl and the
    /// AdDisplayUrlPrefixs list.
    /// </summary>
    public class AdDisplayUrlVisibilityConverter : IValueConverter
    {

        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string url = value as string;
            ErrorCode errCode = ErrorCode.Normal;
            bool success = false;
            var valid = EntityValidation.ValidateAdDisplayUrl(url, out errCode, out success);
            if (success)
            {
                bool match = false;
                string prefix = null;
                string withPrefix = null;
                foreach (var item in EntityLimitation.AdDisplayUrlPrefixs)
                {
                    prefix = item;
                    if (prefix.Length > url.Length)
                    {
                        withPrefix = prefix.Substring(0, url == null ? 0 : url.Length);
                        if (withPrefix == url)
                        {
                            match = true;
                            break;
                        }
                    }
                }
                if (!match)
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    /// <summary>
    /// Collection form of the ad destination check, reading the text from a
    /// CollectionProperty&lt;string&gt; wrapper.
    /// </summary>
    public class AdCollectionDestinationUrlVisibilityConverter : IValueConverter
    {

        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CollectionProperty<string> url = value as CollectionProperty<string>;
            // When IsSame is false the wrapper holds no single text to check, so the element
            // collapses before validation.
            if(!url.IsSame)
            {
                return Visibility.Collapsed;
            }

            ErrorCode errCode = ErrorCode.Normal;
            bool success = false;
            var valid = EntityValidation.ValidateAdDestinationUrl(url.Value, out errCode, out success);
            if (success)
            {
                bool match = false;
                string prefix = null;
                string withPrefix = null;
                foreach (var item in EntityLimitation.AdDescriptionUrlPrefixs)
                {
                    prefix = item;
                    if (prefix.Length > url.Value.Length)
                    {
                        withPrefix = prefix.Substring(0, url.Value == null ? 0 : url.Value.Length);
                        if (withPrefix == url.Value)
                        {
                            match = true;
                            break;
                        }
                    }
                }
                if (!match)
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    /// <summary>
    /// Collection form of the ad display URL check, using ValidateAdDisplayUrl and
    /// AdDisplayUrlPrefixs.
    /// </summary>
    public class AdCollectionDisplayUrlVisibilityConverter : IValueConverter
    {

        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CollectionProperty<string> url = value as CollectionProperty<string>;
            // A wrapper with IsSame false collapses at once, as in the destination variant.
            if(!url.IsSame)
            {
                return Visibility.Collapsed;
            }
            ErrorCode errCode = ErrorCode.Normal;
            bool success = false;
            var valid = EntityValidation.ValidateAdDisplayUrl(url.Value, out errCode, out success);
            if (success)
            {
                bool match = false;
                string prefix = null;
                string withPrefix = null;
                foreach (var item in EntityLimitation.AdDisplayUrlPrefixs)
                {
                    prefix = item;
                    if (prefix.Length > url.Value.Length)
                    {
                        withPrefix = prefix.Substring(0, url == null ? 0 : url.Value.Length );
                        if (withPrefix == url.Value)
                        {
                            match = true;
                            break;
                        }
                    }
                }
                if (!match)
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    /// <summary>
    /// Keyword destination form, using ValidateKeywordDestinationUrl and
    /// KeywordDestinationUrlPrefixs.
    /// </summary>
    public class KeywordDestinationUrlVisibilityConverter: IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string url = value as string;
            ErrorCode errCode = ErrorCode.Normal;
            bool success = false;
            var valid = EntityValidation.ValidateKeywordDestinationUrl(url, out errCode, out success);
            if (success)
            {
                bool match = false;
                string prefix = null;
                string withPrefix = null;
                foreach (var item in EntityLimitation.KeywordDestinationUrlPrefixs)
                {
                    prefix = item;
                    if (prefix.Length >= url.Length)
                    {
                        withPrefix = prefix.Substring(0, url == null ? 0 :url.Length);
                        if (withPrefix == url)
                        {
                            match = true;
                            break;
                        }
                    }
                }
                if (!match)
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    /// <summary>
    /// Collection form of the keyword check, with the same &gt;= rule on prefix length.
    /// </summary>
    public class KeywordCollectionDestinationUrlVisibilityConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CollectionProperty<string> url = value as CollectionProperty<string>;
            
            // A wrapper with IsSame false collapses before any validation.
            if(!url.IsSame)
            {
                return Visibility.Collapsed;
            }

            ErrorCode errCode = ErrorCode.Normal;
            bool success = false;
            var valid = EntityValidation.ValidateKeywordDestinationUrl(url.Value, out errCode, out success);
            if (success)
            {
                bool match = false;
                string prefix = null;
                string withPrefix = null;
                foreach (var item in EntityLimitation.KeywordDestinationUrlPrefixs)
                {
                    prefix = item;
                    if (prefix.Length >= url.Value.Length)
                    {
                        withPrefix = prefix.Substring(0, url.Value == null ? 0 : url.Value.Length);
                        if (withPrefix == url.Value)
                        {
                            match = true;
                            break;
                        }
                    }
                }
                if (!match)
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
