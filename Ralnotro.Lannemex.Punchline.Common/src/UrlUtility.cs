using System;

namespace Ralnotro.Lannemex.Punchline.Common
{
    public static class UrlUtility
    {
		private static string[] _spliter = new string[] { "." };

		/// <summary>
		/// 检验参数url与accountHost是否同源域
		/// </summary>
		/// <param name="accountHost"></param>
		/// <param name="targetUrl"></param>
		/// <returns></returns>
		public static bool IsHostSame(string accountHost, string targetUrl)
		{
			// A null or empty side is treated as a match, not a mismatch.
			if (string.IsNullOrEmpty(accountHost) || string.IsNullOrEmpty(targetUrl))
			{
				return true;
			}

			var accountHostWithSchema = accountHost;
			// Without a scheme, Uri would not read the text as a host.
			if (!accountHostWithSchema.Contains(Uri.SchemeDelimiter))
			{
				accountHostWithSchema = Uri.UriSchemeHttp + Uri.SchemeDelimiter + accountHostWithSchema;
			}

			var targetHostWithSchema = targetUrl;
			if (!targetHostWithSchema.Contains(Uri.SchemeDelimiter))
			{
				targetHostWithSchema = Uri.UriSchemeHttp + Uri.SchemeDelimiter + targetHostWithSchema;
			}

			Uri accountUri = null;
			if (!Uri.TryCreate(accountHostWithSchema, UriKind.RelativeOrAbsolute, out accountUri))
			{
				return false;
			}

			Uri nstUri = null;
			if (!Uri.TryCreate(targetHostWithSchema, UriKind.RelativeOrAbsolute, out nstUri))
			{
				return false;
			}

			var accountDomain = accountUri.GetDomainFromUrl();
			var nstDomain = nstUri.GetDomainFromUrl();

			// Registered domains must match first, so a.x.com against a.y.com fails here.
			if (!accountDomain.Equals(nstDomain))
			{
				return false;
			}

			var accountFullHost = accountUri.Host;
			var nstFullHost = nstUri.Host;

			var nstItems = nstFullHost.Split(_spliter, StringSplitOptions.None);
			var accountItems = accountFullHost.Split(_spliter, StringSplitOptions.None);

			// A target with fewer labels cannot end with the account host: x.com never matches the
			// account shop.x.com.
			if (nstItems.Length < accountItems.Length)
			{
				return false;
			}

			bool matched = true;
			int maxItemLength = accountItems.Length;

			if (nstItems.Length == accountItems.Length && accountFullHost == string.Format("www.{0}", accountDomain))
			{
				maxItemLength = accountItems.Length - 1;
			}

			// Labels are compared from the right, so account shop.x.com against a.x.com fails on a
			// versus shop.
			for (int i = 1; i <= maxItemLength; i++)
			{
				if (nstItems[nstItems.Length - i] != accountItems[accountItems.Length - i])
				{
					matched = false;
					break;
				}
			}

			return matched;
		}

        /// <summary>
        /// The registered domain of the url's host: the last two labels (x.com for a.b.x.com), or the
        /// last three under a country's com/net/org/gov/edu (x.com.cn); an IP address is returned whole.
        /// </summary>
        public static string GetDomainFromUrl(this Uri uri)
        {
            var host = uri.Host;
            if (uri.HostNameType != UriHostNameType.Dns)
            {
                return host;
            }
            // RemoveEmptyEntries drops the empty label that a trailing dot would add.
            var items = host.Split(_spliter, StringSplitOptions.RemoveEmptyEntries);
            int count = 2;
            if (items.Length > 2 && items[items.Length - 1].Length == 2
                && Array.IndexOf(new[] { "com", "net", "org", "gov", "edu" }, items[items.Length - 2]) >= 0)
            {
                count = 3;
            }
            // A host with no more labels than count, such as x.com, is already its own domain.
            if (items.Length <= count)
            {
                return host;
            }
            return string.Join(".", items, items.Length - count, count);
        }

        public static bool IsValidUrlString(string url)
        {
            var urlWithSheme = url;
            if (!url.Contains(Uri.SchemeDelimiter))
            {
                urlWithSheme = Uri.UriSchemeHttp + Uri.SchemeDelimiter + url;
            }
            Uri uri = null;
            return Uri.TryCreate(urlWithSheme, UriKind.RelativeOrAbsolute, out uri);
        }
    }
}
