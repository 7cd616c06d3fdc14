/*
 * Keeps a one-to-one map that can be searched in both directions, using a forward dictionary and a
 * reverse dictionary that Add and Remove update together. Lookups return the type's default when
 * nothing matches, so a stored default cannot be told apart from a miss without ContainsKey or
 * ContainsValue.
 */
using System.Collections;
using System.Collections.Generic;

namespace Ralnotro.Lannemex.Punchline.Common
{
	public class DuplexingContainer<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
	{
		/// <summary>
		/// 向Container中添加key-value
		/// </summary>
		/// <param name="key">标记</param>
		/// <param name="value">值</param>
		/// <returns>如果标记已存在，返回false，否则返回true</returns>
		public bool Add(TKey key, TValue value)
		{
			bool isExists = _dic.ContainsKey(key);
			if (!isExists)
			{
				_dic.Add(key, value);
				_dic_revert.Add(value, key);
			}
			return !isExists;
		}
		/// <summary>
		/// 在Contianer中删除指定key-value
		/// </summary>
		/// <param name="key">标记</param>
		/// <returns>如果标记存在，并且容器中有包含指定key-value返回true，否组返回false</returns>
		public bool Remove(TKey key)
		{
			bool exists = _dic.ContainsKey(key);
			if (exists)
			{
				// The value is read before removal so that its reverse entry can be found and
				// removed too.
				TValue value = _dic[key];
				_dic_revert.Remove(value);
				_dic.Remove(key);
			}
			return exists;
		}

        public TValue GetValue(TKey key)
        {
            if (_dic.ContainsKey(key))
                return _dic[key];
            else
                return default(TValue);
        }

        public TKey GetKey(TValue value)
        {
            if (_dic_revert.ContainsKey(value))
                return _dic_revert[value];
            else
                return default(TKey);
        }

		public bool ContainsKey(TKey key)
		{
			return _dic.ContainsKey(key);
		}
		public bool ContainsValue(TValue value)
		{
			// Searches the forward dictionary's values, which scans every entry, rather than
			// looking in the reverse dictionary.
			return _dic.ContainsValue(value);
		}

		/// <summary>
		/// 一共存储的key-value对数量
		/// </summary>
		public int Count { get { return _dic.Count; } }
        
        /// <summary>
        /// Forward map from key to value; it is the source of Count and of the enumeration order.
        /// </summary>
        Dictionary<TKey, TValue> _dic = new Dictionary<TKey, TValue>();
		/// <summary>
		/// Reverse map from value to key, kept in step with _dic by Add and Remove.
		/// </summary>
		Dictionary<TValue, TKey> _dic_revert = new Dictionary<TValue, TKey>();

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return (IEnumerator<KeyValuePair<TKey, TValue>>)_dic.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return (IEnumerator)_dic.GetEnumerator();
		}
	}
}
