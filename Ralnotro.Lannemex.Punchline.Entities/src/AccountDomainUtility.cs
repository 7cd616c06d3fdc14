using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.Common.Utility
{
    /// <summary>
    /// Domain check of the URL validators: matches a URL against the domains AccountDomainCache
    /// holds for an account.
    /// </summary>
    public static class AccountDomainUtility
    {
        /// <summary>
        /// True when the account has no domains cached, or the host of url matches one of them.
        /// </summary>
        public static bool IsHostInAccountDomain(int accountKey, string url)
        {
            List<string> domains = AccountDomainCache.Instance.GetAccountDomains(accountKey);
            return domains.Count == 0 || domains.Any(domain => UrlUtility.IsHostSame(domain, url));
        }
    }
}
