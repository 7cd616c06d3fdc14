/*
 * Wraps a list of raw parsed items as a JSON array and turns each item into a JsonObject,
 * JsonArray or JsonValue view only when it is read. Those views hold the same dictionaries and
 * lists as this array, so writes through a returned child change this array's data. Add works the
 * other way: it unwraps an element to its raw container or value before storing it. The typed Is
 * and Get methods go through the indexer, and ToString passes the list to JsonWriter for compact
 * output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ralnotro.Lannemex.Punchline.Json
{
    public class JsonArray : JsonElement, IEnumerable
    {
        #region Consts

        #endregion

        #region Vars

        /// <summary>
        /// Raw storage holds dictionaries for objects, lists or object arrays for nested arrays,
        /// and scalar values, and it is shared with every wrapper built over it.
        /// </summary>
        internal List<Object> _items = null;
        #endregion

        #region Constructor

        /// <summary>
        /// Keeps the given list itself, not a copy, so this array and the caller see the same
        /// items.
        /// </summary>
        internal JsonArray(List<Object> items)
        {
            _items = items;
        }

        /// <summary>
        /// Copies the items into a new list, so later additions never reach the source array.
        /// </summary>
        internal JsonArray(object[] items)
        {
            _items = new List<object>(items);
        }

        public JsonArray()
        {
            _items = new List<object>();
        }

        #endregion

        #region [] operator

        /// <summary>
        /// 返回数组中的节点数
        /// </summary>
        public int Length
        {
            get
            {
                return _items.Count;
            }
        }

        /// <summary>
        /// 根据下标取数组中的节点
        /// </summary>
        /// <param name="index">节点索引</param>
        /// <returns></returns>
        public JsonElement this[int index]
        {
            // Returns null for an index outside 0..Length-1, but a stored null comes back as a
            // JsonValue holding null. Matching is by exact runtime type, so a subclass of
            // Dictionary or List falls through to a JsonValue.
            get
            {
                if (index < 0 || index >= _items.Count)
                    return null;

                object o = _items[index];
                if (o == null)
                    return new JsonValue(o);
                if (o.GetType() == typeof(Dictionary<string, object>))
                {
                    return new JsonObject(o as Dictionary<string, object>);
                }
                else if (o.GetType() == typeof(object[]))
                {
                    // Swaps the parsed object[] for a list held by this array, so additions
                    // made through the returned wrapper land here.
                    List<object> list = new List<object>(o as object[]);
                    _items[index] = list;
                    return new JsonArray(list);
                }
                else if (o.GetType() == typeof(List<object>))
                {
                    return new JsonArray(o as List<object>);
                }
                else
                {
                    // Anything else becomes a JsonValue; a null item is returned as a JsonValue
                    // above before reaching here.
                    return new JsonValue(o);
                }
            }
        }
        #endregion

        #region Add data

        /// <summary>
        /// 追加一个节点到数组中
        /// </summary>
        /// <param name="value"></param>
        public void Add(JsonElement value)
        {
            // Stores the wrapper's raw container, not a copy. After adding a JsonObject, changes
            // made through either wrapper appear in both. A null argument, or an element of any
            // other subclass, throws ArgumentException.
            if (value is JsonValue)
                _items.Add((value as JsonValue)._o);
            else if (value is JsonObject)
                _items.Add((value as JsonObject)._properties);
            else if (value is JsonArray)
                _items.Add((value as JsonArray)._items);
            else
                throw new ArgumentException();
        }

        #endregion

        #region Is Methods
        /// <summary>
        /// 判断数组中的下标, 是否对应数字
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool IsInt(int index)
        {
            // Each Is method builds a wrapper through the indexer, so an out-of-range index yields
            // null and then false.
            JsonElement value = this[index];
            if (value == null || !(value is JsonValue))
                return false;

            return (value as JsonValue).IsInt;
        }

        /// <summary>
        /// 判断数组中的下标, 是否对应浮点
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool IsDouble(int index)
        {
            JsonElement value = this[index];
            if (value == null || !(value is JsonValue))
                return false;

            return (value as JsonValue).IsDouble;
        }

        /// <summary>
        /// 判断数组中的下标, 是否对应字符串
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool IsString(int index)
        {
            JsonElement value = this[index];
            if (value == null || !(value is JsonValue))
                return false;

            return (value as JsonValue).IsString;
        }

        /// <summary>
        /// 判断数组中的下标, 是否对应数组
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool IsArray(int index)
        {
            JsonElement value = this[index];
            return value != null && (value is JsonArray);
        }

        /// <summary>
        /// 判断数组中的下标, 是否对应对象
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool IsObject(int index)
        {
            JsonElement value = this[index];
            return value != null && (value is JsonObject);
        }
        #endregion

        #region Get methods
        /// <summary>
        /// 取数组中下标为index的节点, 为数字
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public long GetInt(int index)
        {
            // An out-of-range index returns 0 rather than throwing; for a list of three items,
            // GetInt(3) returns 0. An in-range item is expected to be a scalar JsonValue, whose
            // text is parsed as in JsonValue.GetInt.
            if (index < 0 || index >= _items.Count)
                return 0;

            return (this[index] as JsonValue).GetInt();
        }

        /// <summary>
        /// 取数组中下标为index的节点, 转为浮点
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public double GetDouble(int index)
        {
            if (index < 0 || index >= _items.Count)
                return 0;

            return (this[index] as JsonValue).GetDouble();
        }

        /// <summary>
        /// 取数组中下标为index的节点, 为字符串
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string GetString(int index)
        {
            // Returns null for an out-of-range index and also for an in-range scalar that is not a
            // string, because JsonValue.GetString casts with as.
            if (index < 0 || index >= _items.Count)
                return null;

            return (this[index] as JsonValue).GetString();
        }

        /// <summary>
        /// 取数组中下标为index的节点, 为JsonObject对象
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public JsonObject GetObject(int index)
        {
            // Returns null both for an out-of-range index and for an item that is not a
            // dictionary.
            if (index < 0 || index >= _items.Count)
                return null;

            return this[index] as JsonObject;
        }

        /// <summary>
        /// 取数组中下标为index的节点, 为JsonArray对象
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public JsonArray GetArray(int index)
        {
            // Like the indexer, reading an object[] item here replaces it with a list inside this
            // array.
            if (index < 0 || index >= _items.Count)
                return null;

            return this[index] as JsonArray;
        }

        #endregion

        #region IEnumerable By List

        /// <summary>
        /// 可按照List的方式遍历
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            // Yields the raw stored items, not JsonElement wrappers, so nested objects come out as
            // dictionaries and nested arrays as lists or object arrays.
            return _items.GetEnumerator();
        }
        #endregion

        #region ToString
        public override string ToString()
        {
            // The writer is called with no indent, so no line breaks or spaces are added.
            StringBuilder sb = new StringBuilder();

            JsonWriter.ToString(this, sb);
            return sb.ToString();
        }
        #endregion
    }
}
