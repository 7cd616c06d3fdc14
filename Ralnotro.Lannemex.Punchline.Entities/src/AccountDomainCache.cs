/*
 * Keeps a process-wide map from integer account keys to comma-separated domain strings, reached
 * through the single Instance object. Validation options fill it via Cache or SetAccountDomain,
 * and readers get either the raw string from GetAccountDomain or its split form from
 * GetAccountDomains.
 */
using System;
using System.Collections.Generic;

namespace Ralnotro.Lannemex.Punchline.Entities
{
    public class AccountDomainCache
    {
        private static AccountDomainCache _instance = new AccountDomainCache();
        private AccountDomainCache()
        {
        }
        public static AccountDomainCache Instance
        {
            get
            {
                return _instance;
            }
        }

        private static string[] DomainSpliter = new string[] { "," };

        public readonly Dictionary<int, string> _cache = new Dictionary<int, string>();

        public string GetAccountDomain(int accountKey)
        {
            string value = null;
            // A missing key yields an empty string, but a key that was stored with a null domain
            // still returns null.
            if (!_cache.TryGetValue(accountKey, out value))
            {
                value = string.Empty;
            }

            return value;
        }

        public List<string> GetAccountDomains(int accountKey)
        {
            var result = new List<string>();
            var domain = GetAccountDomain(accountKey);
            if (!string.IsNullOrEmpty(domain))
            {
                // Splits on commas and drops empty pieces without trimming, so "a.com,,b.com"
                // gives two entries while "a.com, b.com" keeps the leading space on the second.
                var domains = domain.Split(DomainSpliter, StringSplitOptions.RemoveEmptyEntries);
                result.AddRange(domains);
            }

            return result;
        }

        public void SetAccountDomain(int accountKey, string domain)
        {
            // Overwrites any earlier domain stored for the same key.
            _cache[accountKey] = domain;
        }

        public void Cache(ValidationOption option)
        {
            // Null, and any type matching none of the three tests, leaves the cache unchanged; the
            // first test that matches decides which branch runs.
            if (option == null)
            {
            }
            else if (option is CommonValidationOption)
            {
                CommonValidationOption commonOp = (option as CommonValidationOption);
                SetAccountDomain(commonOp.AccountKey, commonOp.AccountDomain);
            }
            else if (option is KeywordValidationOption)
            {
                KeywordValidationOption keywordOp = (option as KeywordValidationOption);
                SetAccountDomain(keywordOp.AccountKey, keywordOp.AccountDomain);
            }
            else if (option is AdValidationOption)
            {
                AdValidationOption adOp = (option as AdValidationOption);
                SetAccountDomain(adOp.AccountKey, adOp.AccountDomain);
            }
        }
    }
}
