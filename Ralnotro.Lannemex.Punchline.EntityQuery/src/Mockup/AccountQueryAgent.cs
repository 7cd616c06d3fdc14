/*
 * Answers an entity query with accounts from the in-memory list: all of them for a Root source, or
 * only those whose key is among the query's entity keys for an Account source. It then cuts one
 * page and wraps each account in an entry with empty metric dictionaries. TotalCount always
 * reflects the matching set before paging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntityQuery.Mockup
{
    public class AccountQueryAgent : BaseQueryAgent
    {
        public override IEntityResultSet Query(EntityQuery query)
        {
            var result = new DistributeResultSet();
            result.QueryInfo = query;
            result.Entries = new List<IDistributeEntry>();

            var accounts = EntityListProvider.GetAccounts();
            // With no PageInfo the whole set is returned; LINQ treats a negative start as zero and
            // a non-positive count as an empty page.
            var start = query.PageInfo == null ? 0 : query.PageInfo.Start;
            var count = query.PageInfo == null ? int.MaxValue : query.PageInfo.Count;

            IList<Account> accountsToQuery = null;
            switch (query.SourceType)
            {
                case EntityType.Root:
                    accountsToQuery = accounts;
                    // For 3 accounts and a page with Start 1 and Count 1, this keeps Account 2,
                    // while TotalCount below reads 3 from the unpaged list.
                    accounts = accountsToQuery.Skip(start).Take(count).ToList();
                    result.TotalCount = accountsToQuery.Count();
                    break;
                case EntityType.Account:
                    accountsToQuery = accounts.Where(p => query.EntityKeys.Contains(p.Key)).ToList();
                    result.TotalCount = accountsToQuery.Count();
                    accounts = accountsToQuery.Skip(start).Take(count).ToList();
                    break;
                default:
                    throw new InvalidOperationException("不支持的类型!");
            }

            foreach (var account in accounts)
            {
                var entry = new DistributeEntry();
                entry.Entity = account;
                entry.EntityStatisticMetrics = new Dictionary<string, double>();
                entry.EntityCostStatisticMetrics = new Dictionary<int, double>();
                entry.EntityConvertionStatisticMetrics = new Dictionary<int, double>();
                entry.EntityKPIStatisticMetrics = new Dictionary<int, double>();
                result.Entries.Add(entry);
            }
            return result;
        }
    }
}
