/*
 * Runs entity distribute queries in the background, caches the raw result sets per query and
 * current account, and turns them into DistributeQueryResult objects raised through
 * QueryCompleted. Query first looks up the serialized cache key; on a hit it converts the cached
 * result at once. On a miss it stores the query, forces its TargetType and starts the AsyncWorker
 * with the key as user state. DoWork calls DoQuery, and the completion handler caches the result
 * before DealResult and the event run. Subclasses fix the target type and map entries to entity
 * objects, and AccountQueryManager can load every account instead.
 */
using System.Threading;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.EntityQuery.Mockup;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.Entities;


namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Cache entry holding a completed worker result with its key and counters. Weight is
    /// (QueryTimes - 1) * Duration: 3 queries with Duration 200 give 400, while a single query
    /// gives 0 whatever its duration.
    /// </summary>
    public class ResultCacheValue<T> where T : RunWorkerCompletedEventArgs
    {
        /// <summary>
        /// Set when the entry is created and moved forward only by UpdateTime.
        /// </summary>
        private DateTime _time = DateTime.Now;
        public T ResultCache { get; set; }
        public string Key { get; set; }
        public int Duration { get; set; }
        public int QueryTimes { get; set; }
        public int Weight { get {return (QueryTimes - 1)*Duration; } }
        public DateTime Time => _time;

        public void UpdateTime()
        {
            _time = DateTime.Now;
        }
    }
    public abstract class DistributeQueryManager
    {
        #region 属性

        /// <summary>
        /// Written into the query's TargetType on every uncached Query, replacing whatever value
        /// the caller built.
        /// </summary>
        public abstract EntityType TargetType { get; }

        #endregion

        #region 构造方法

        protected DistributeQueryManager()
        {
            // The handlers are hooked once per instance, and the same worker serves every run of
            // that instance.
            InitEventHandler();
        }

        private void InitEventHandler()
        {
            _asyncWorker.DoWork += _asyncWorker_DoWork;
            _asyncWorker.RunWorkerCompleted += _asyncWorker_RunWorkerCompleted;

        }

        #endregion

        #region 字段

        private EntityDistributeQuery _entityDistributeQuery;
        /// <summary>
        /// Set on the first uncached query and never cleared in this class, so each instance starts
        /// the worker at most once. After that, Query calls do nothing at all; cache hits before
        /// that point leave it false.
        /// </summary>
        private bool _isQueried;
        private readonly ProcessNotifier _processNotifier = new ProcessNotifier();

        protected EntityDistributeQuery EntityDistributeQuery
        {
            get { return _entityDistributeQuery; }
        }

        /// <summary>
        /// 数据请求进度通知者
        /// </summary>
        public ProcessNotifier ProcessNotifier
        {
            get { return _processNotifier; }
        }

        private AsyncWorker _asyncWorker = new AsyncWorker(true);

        #endregion

        #region 方法

        public void Query(EntityDistributeQuery entityDistributeQuery, bool isUseCache = true)
        {
            if (_isQueried == false)
            {
                try
                {
                    var cacheKey = new DistributeQueryResultCacheKey()
                    {
                        Query = entityDistributeQuery,
                        AccountKey = CurrentContext.CurrentAccount == null ? -1 : CurrentContext.CurrentAccount.Key
                    };
                    var key = cacheKey.GetSerializedResultCacheKey();
                    RunWorkerCompletedEventArgs cachedResult;
                    // With isUseCache false the lookup is skipped, but SaveResultCache still
                    // stores the fresh result when the worker finishes.
                    if (isUseCache && DistributeQueryCache.ResultCache.TryGetValue(key, out cachedResult))
                    {
                        try
                        {
                            // A hit is converted and raised synchronously in the caller. The
                            // finally sends the finished notification even if DealResult or a
                            // handler throws.
                            DoQueryCompleted((DistributeResultSet)cachedResult.Result);
                        }
                        finally
                        {
                            _processNotifier.RaiseQueryFinishedEvent();
                        }
                    }
                    else
                    {
                        _entityDistributeQuery = entityDistributeQuery;
                        // This changes the caller's query object after the key string was
                        // serialized at the line above, so the key carries the TargetType the
                        // caller supplied.
                        _entityDistributeQuery.TargetType = TargetType;
                        _isQueried = true;
                        _processNotifier.RaiseProQueryEvent();
                        // The cache key travels as worker user state, so SaveResultCache can store
                        // the result under that key once the run completes.
                        _asyncWorker.Run(new UserStateWithCacheKey(cacheKey));
                    }
                }
                catch (Exception)
                {
                    // A failure before the worker starts, such as in key serialization, still
                    // sends the finished notification before the exception is rethrown.
                    _processNotifier.RaiseQueryFinishedEvent();
                    throw;
                }
            }
        }

        protected virtual DistributeResultSet DoQuery(CancellationToken token)
        {
            // Called from the DoWork handler with the worker's cancellation token. The provider's
            // result must be a DistributeResultSet, or the cast throws InvalidCastException.
            IEntityQueryProvider entityQueryProvider = QueryProviderFactory.GetQueryProvider();
            IEntityResultSet result = entityQueryProvider.Query(_entityDistributeQuery,token);
            return (DistributeResultSet)result;
        }

        #endregion

        #region 事件

        private void DoQueryCompleted(DistributeResultSet distributeQueryResult)
        {
            DistributeQueryResult result = DealResult(distributeQueryResult);

            RaiseQueryCompletedEvent(result);
        }

        protected abstract DistributeQueryResult DealResult(DistributeResultSet result);

        public event EventHandler<DistributeQueryResultEventArgs> QueryCompleted;

        private void RaiseQueryCompletedEvent(DistributeQueryResult distributeQueryResult)
        {
            // Handlers run synchronously in the calling context. With no subscriber, the converted
            // result is discarded.
            if (QueryCompleted != null)
            {
                QueryCompleted(this, new DistributeQueryResultEventArgs
                {
                    Result = distributeQueryResult
                });
            }
        }

        private void _asyncWorker_RunWorkerCompleted(object sender, AsyncWorkerCompletedEventArgs e)
        {
            try
            {
                // On a worker error nothing is cached and QueryCompleted is not raised; only the
                // finished notification in the finally goes out.
                if (e.Error == null)
                {
                    // The as-cast yields null when DoQuery returned null, as AccountQueryManager
                    // does on its all-accounts path.
                    var distributeQueryResult = e.Result as DistributeResultSet;
                    // Caching happens before conversion, so the raw result stays cached even if
                    // DealResult throws.
                    SaveResultCache(e);
                    DoQueryCompleted(distributeQueryResult);
                }
            }
            finally
            {
                _processNotifier.RaiseQueryFinishedEvent();
            }
        }

        protected virtual void SaveResultCache(AsyncWorkerCompletedEventArgs e)
        {
            var asyncWorkerUserState = e.AsyncWorkerUserState as UserStateWithCacheKey;
            // The whole completion args are stored, and Query later reads their Result back and
            // casts it to DistributeResultSet.
            DistributeQueryCache.ResultCache.Set(asyncWorkerUserState, e);
        }

        private void _asyncWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Placing the result on the args is how the completion handler receives it as
            // e.Result.
            e.Result = DoQuery(_asyncWorker.CancellationTokenSource.Token);
        }

        #endregion
    }

    public class AccountConflictQueryManager : DistributeQueryManager
    {
        public override EntityType TargetType
        {
            get { return EntityType.Account; }
        }

        /// <summary>
        /// Reads each entry's entity as Account, generates an entity object, refreshes its
        /// statistics from the entry and collects it. Entries whose object comes back null are
        /// skipped. TotalCount is copied from the result set rather than counted, so it can differ
        /// from the number of objects in the list.
        /// </summary>
        protected override DistributeQueryResult DealResult(DistributeResultSet result)
        {
            DistributeQueryResult distributeQueryResult = new DistributeQueryResult();

            List<BaseEntityObject> baseEntityObjects = new List<BaseEntityObject>();

            distributeQueryResult.EntityObjects = baseEntityObjects;
            distributeQueryResult.TotalCount = result.TotalCount;

            foreach (IDistributeEntry distributeEntry in result.Entries)
            {
                Account account = distributeEntry.Entity as Account;
                BaseEntityObject entityObject = EntityObjectGenerater.Generate(account);

                if (entityObject != null)
                {
                    entityObject.RefreshEntityStatisticMetrics(distributeEntry.EntityStatisticMetrics);
                    baseEntityObjects.Add(entityObject);
                }
            }
            return distributeQueryResult;
        }
    }
    public class AdConflictQueryManager : DistributeQueryManager
    {
        public override EntityType TargetType
        {
            get { return EntityType.Ad; }
        }

        /// <summary>
        /// Same mapping as the account conflict manager, with each entry's entity read as Ad.
        /// </summary>
        protected override DistributeQueryResult DealResult(DistributeResultSet result)
        {
            DistributeQueryResult distributeQueryResult = new DistributeQueryResult();
            List<BaseEntityObject> baseEntityObjects = new List<BaseEntityObject>();

            distributeQueryResult.EntityObjects = baseEntityObjects;
            distributeQueryResult.TotalCount = result.TotalCount;

            foreach (IDistributeEntry distributeEntry in result.Entries)
            {
                Ad ad = distributeEntry.Entity as Ad;
                BaseEntityObject entityObject = EntityObjectGenerater.Generate(ad);

                if (entityObject != null)
                {
                    entityObject.RefreshEntityStatisticMetrics(distributeEntry.EntityStatisticMetrics);
                    baseEntityObjects.Add(entityObject);
                }
            }

            return distributeQueryResult;
        }
    }
    public class AdGroupConflictQueryManager : DistributeQueryManager
    {
        public override EntityType TargetType
        {
            get { return EntityType.AdGroup; }
        }

        /// <summary>
        /// Same mapping as the account conflict manager, with each entry's entity read as AdGroup.
        /// </summary>
        protected override DistributeQueryResult DealResult(DistributeResultSet result)
        {
            DistributeQueryResult distributeQueryResult = new DistributeQueryResult();
            List<BaseEntityObject> baseEntityObjects = new List<BaseEntityObject>();

            distributeQueryResult.EntityObjects = baseEntityObjects;
            distributeQueryResult.TotalCount = result.TotalCount;

            foreach (IDistributeEntry distributeEntry in result.Entries)
            {
                AdGroup adGroup = distributeEntry.Entity as AdGroup;
                BaseEntityObject entityObject = EntityObjectGenerater.Generate(adGroup);

                if (entityObject != null)
                {
                    entityObject.RefreshEntityStatisticMetrics(distributeEntry.EntityStatisticMetrics);
                    baseEntityObjects.Add(entityObject);
                }
            }
            return distributeQueryResult;
        }
    }
    public class CampaignConflictQueryManager : DistributeQueryManager
    {
        public override EntityType TargetType
        {
            get { return EntityType.Campaign; }
        }

        /// <summary>
        /// Same mapping as the account conflict manager, with each entry's entity read as Campaign.
        /// </summary>
        protected override DistributeQueryResult DealResult(DistributeResultSet result)
        {
            DistributeQueryResult distributeQueryResult = new DistributeQueryResult();

            List<BaseEntityObject> baseEntityObjects = new List<BaseEntityObject>();

            distributeQueryResult.EntityObjects = baseEntityObjects;
            distributeQueryResult.TotalCount = result.TotalCount;

            foreach (IDistributeEntry distributeEntry in result.Entries)
            {
                Campaign campaign = distributeEntry.Entity as Campaign;
                BaseEntityObject entityObject = EntityObjectGenerater.Generate(campaign);

                if (entityObject != null)
                {
                    entityObject.RefreshEntityStatisticMetrics(distributeEntry.EntityStatisticMetrics);
                    baseEntityObjects.Add(entityObject);
                }
            }
            return distributeQueryResult;
        }
    }
    public class KeywordConflictQueryManager : DistributeQueryManager
    {
        public override EntityType TargetType
        {
            get { return EntityType.Keyword; }
        }

        /// <summary>
        /// Same mapping as the account conflict manager, with each entry's entity read as Keyword.
        /// </summary>
        protected override DistributeQueryResult DealResult(DistributeResultSet result)
        {
            DistributeQueryResult distributeQueryResult = new DistributeQueryResult();

            List<BaseEntityObject> baseEntityObjects = new List<BaseEntityObject>();

            distributeQueryResult.EntityObjects = baseEntityObjects;
            distributeQueryResult.TotalCount = result.TotalCount;

            foreach (IDistributeEntry distributeEntry in result.Entries)
            {
                Keyword keyword = distributeEntry.Entity as Keyword;
                BaseEntityObject entityObject = EntityObjectGenerater.Generate(keyword);

                if (entityObject != null)
                {
                    entityObject.RefreshEntityStatisticMetrics(distributeEntry.EntityStatisticMetrics);
                    baseEntityObjects.Add(entityObject);
                }
            }
            return distributeQueryResult;
        }
    }

    /// <summary>
    /// 用于账户查询的实体DistributeQuery对象
    /// </summary>
    public class AccountQueryManager : DistributeQueryManager
    {
        public override EntityType TargetType
        {
            get { return EntityType.Account; }
        }

        /// <summary>
        /// A source type of ApplicationContext bypasses the query provider. Every account is loaded
        /// through AccontEntityGlobalProvider and null is returned, so the completion handler gets
        /// a null result and DealResult reads _accounts instead.
        /// </summary>
        protected override DistributeResultSet DoQuery(CancellationToken token)
        {
            if (EntityDistributeQuery.SourceType == EntityType.ApplicationContext)
            {
                _isAllAccountsQueried = true;
                AccontEntityGlobalProvider provider = new AccontEntityGlobalProvider();
                _accounts = provider.GetAllAccount();
                return null;
            }
            return base.DoQuery(token);
        }

        protected override void SaveResultCache(AsyncWorkerCompletedEventArgs e)
        {
            // The all-accounts path produces a null result, so it is not cached.
            if(_isAllAccountsQueried == false)
                base.SaveResultCache(e);
        }

        /// <summary>
        /// Builds the account objects either from a query result or from the full account list. It
        /// then records each account's key and AllowDomain in AccountDomainCache.
        /// </summary>
        protected override DistributeQueryResult DealResult(DistributeResultSet result)
        {
            DistributeQueryResult distributeQueryResult = new DistributeQueryResult();

            List<BaseEntityObject> baseEntityObjects = new List<BaseEntityObject>();
            distributeQueryResult.EntityObjects = baseEntityObjects;

            bool isUseCache = false;
            Account account;
            AccountObject entityObject;
            BaseEntityObject resultEntityObject;
            if (_isAllAccountsQueried== false)
            {
                //如果不是全推广账户参数化取数则逐行解析二维表
                if (result == null) return distributeQueryResult;
                // Cached account objects are reused only for an Entity-perspective query whose
                // return fields match the full property list of its target type. Any other field
                // set gets freshly generated objects.
                isUseCache = result.QueryInfo != null && result.QueryInfo.PerspectiveType == PerspectiveType.Entity && result.QueryInfo.ReturnFieldNames != null && result.QueryInfo.ReturnFieldNames.DetailsEqual(QueryInfoProvider.GetEntityQueryProperties(result.QueryInfo.TargetType));

                distributeQueryResult.TotalCount = result.TotalCount;

                foreach (var distributeEntry in result.Entries)
                {
                    account = distributeEntry.Entity as Account;
                    if (isUseCache)
                    {
                        //如果之前参数化取过账户就优先取缓存
                        entityObject = EntityObjectCache.ConvertFrom(account);

                        if (entityObject != null)
                        {
                            entityObject.RefreshEntityStatisticMetrics(distributeEntry.EntityStatisticMetrics);
                            baseEntityObjects.Add(entityObject);
                            // Cached objects are also attached to the current root object's
                            // Accounts; the freshly generated ones in the other branch are not.
                            CurrentContext.CurrentRootObject.Accounts.Attach(entityObject);
                        }
                    }
                    else
                    {
                        resultEntityObject = EntityObjectGenerater.Generate(account);

                        if (resultEntityObject != null)
                        {
                            baseEntityObjects.Add(resultEntityObject);
                            resultEntityObject.RefreshEntityStatisticMetrics(distributeEntry.EntityStatisticMetrics);
                        }
                    }
                }
            }
            else
            {
                if (_accounts == null) return distributeQueryResult;
                // TotalCount is the full list size even though accounts for which ConvertFrom
                // returns null are left out. No statistics are refreshed on this path.
                distributeQueryResult.TotalCount = _accounts.Count;
                foreach (Account accountEntity in _accounts)
                {
                    account = accountEntity;
                    entityObject = EntityObjectCache.ConvertFrom(account);

                    if (entityObject != null)
                    {
                        baseEntityObjects.Add(entityObject);
                        CurrentContext.CurrentRootObject.Accounts.Attach(entityObject);
                    }
                }
            }

            //在获取账户数据后会存储账户的域名信息快照
            foreach (BaseEntityObject ad in baseEntityObjects)
            {
                entityObject = ad as AccountObject;
                // Snapshots each account's key with its allowed domain, on both paths, so
                // AccountDomainCache holds the domain after every account query.
                CommonValidationOption commonValidationOption = new CommonValidationOption
                {
                    AccountKey = entityObject.Key,
                    AccountDomain = entityObject.AccountEntity.AllowDomain
                };
                AccountDomainCache.Instance.Cache(commonValidationOption);
            }
            return distributeQueryResult;
        }

        /// <summary>
        /// Set in DoQuery and never cleared, so it also picks the caching and DealResult path for
        /// this instance's completion.
        /// </summary>
        private bool _isAllAccountsQueried = false;
        /// <summary>
        /// Starts empty and is replaced by GetAllAccount; if that call leaves it null, DealResult
        /// returns an empty result.
        /// </summary>
        private List<Account> _accounts = new List<Account>();
    }
}
