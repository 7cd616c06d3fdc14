/*
 * Holds one process-wide cache of completed query results, keyed by a serialized query key. A size
 * cap drops the lowest-ranked entries. A single lock serializes all access to the dictionary, and
 * each hit increments the entry's query count and refreshes its time. UserStateWithCacheKey
 * carries the key string and measures the elapsed time since it was created, which Set stores as
 * the entry's Duration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ralnotro.Lannemex.Punchline.EntityQuery;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public static class DistributeQueryCache
    {
        private static readonly ResultCaches<RunWorkerCompletedEventArgs> _resultCache = new ResultCaches<RunWorkerCompletedEventArgs>(); 

        /// <summary>
        /// 结果缓存，键为查询条件转换的字符串值
        /// </summary>
        public static ResultCaches<RunWorkerCompletedEventArgs> ResultCache
        {
            get { return _resultCache; }
        }

        public static void Clear()
        {
            _resultCache.Clear();
        }
    }

    public class ResultCaches<T> where T : RunWorkerCompletedEventArgs
    {
        private readonly Dictionary<string, ResultCacheValue<T>> _caches = new Dictionary<string, ResultCacheValue<T>>();

        private readonly object _forLock = new object();

        private readonly int _maxCacheCount = 20;

        /// <summary>
        /// A miss leaves resultCache null and returns false. A hit returns the stored args and
        /// updates QueryTimes and the entry's time under the same lock as the read.
        /// </summary>
        public bool TryGetValue(string key, out T resultCache)
        {
            resultCache = null;

            lock (_forLock)
            {
                ResultCacheValue<T> value;
                bool result = _caches.TryGetValue(key, out value);
                if (result)
                {
                    resultCache = value.ResultCache;
                    value.QueryTimes += 1;
                    value.UpdateTime();
                }
                return result;
            }
        }

        /// <summary>
        /// A null key stores nothing. Storing under an existing key replaces the old entry with a
        /// new one whose QueryTimes restarts at 1.
        /// </summary>
        public void Set(UserStateWithCacheKey cacheKey, T resultCache)
        {
            if (cacheKey == null)
            {
                return;
            }

            var key = cacheKey.CacheKeyString;
            ResultCacheValue<T> cacheValue = new ResultCacheValue<T>
                {
                    Key = key,
                    QueryTimes = 1,
                    Duration = cacheKey.Duration,
                    ResultCache = resultCache
                };

            lock (_forLock)
            {
                _caches[key] = cacheValue;
                // When the 21st entry arrives, the values are sorted ascending by the weight
                // difference times 600, plus the Time difference in whole seconds divided by ten.
                // The first five are dropped, leaving 16. With equal weights, an entry whose Time
                // is 100 seconds earlier compares 10 lower and is dropped first.
                if (_caches.Count > _maxCacheCount)
                {
                    var cs = _caches.Values.ToList();
                    cs.Sort((x, y) => (x.Weight - y.Weight) * 600 + (int) (x.Time - y.Time).TotalSeconds/10);
                    _caches.Clear();
                    for (int i = 5; i < cs.Count; i++)
                    {
                        var item = cs[i];
                        _caches[item.Key] = item;
                    }
                }
            }
        }

        public void Clear()
        {
            lock (_forLock)
            {
                _caches.Clear();
            }
        }
    }

    public class UserStateWithCacheKey
    {
        public object ActualUserStates { get; set; }
        private readonly DateTime _begin = DateTime.Now;

        public UserStateWithCacheKey(IQueryResultCacheKeyGenerator resultCacheKey)
        {
            CacheKeyString = resultCacheKey.GetSerializedResultCacheKey();
        }

        public int Duration
        {
            get
            {
                // Seconds since this key was created, rounded up, so 2.1 seconds gives 3. Set
                // reads this value when it builds the entry.
                return (int)Math.Ceiling((DateTime.Now - _begin).TotalSeconds);
            }
        }

        public string CacheKeyString { get; private set; }
    }
}
