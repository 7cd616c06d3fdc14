/*
 * Wraps a string-keyed dictionary as a JSON object, built either empty or from text parsed by
 * JavaScriptSerializer. Reads go through the string indexer, which turns each stored value into a
 * JsonObject, JsonArray or JsonValue view over the same data, and the setter unwraps an element
 * back to its raw form. The typed Is and Get methods build on the indexer and return false, 0 or
 * null for absent keys. ToString and ToBytes serialize through JsonWriter in compact form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;

namespace Ralnotro.Lannemex.Punchline.Json
{
    public class JsonObject : JsonElement
    {
        #region Consts

        #endregion

        #region Properties

        /// <summary>
        /// 返回当前对象有哪些属性
        /// </summary>
        public string[] Keys
        {
            get
            {
                // Returns a new array on each call, so it can be iterated while properties are
                // added or replaced.
                return _properties.Keys.ToArray();
            }
        }

        #endregion

        #region Static Methods

        public static JsonObject Parse(string json)
        {
            // The serializer yields a dictionary only when the text's top level is an object. For
            // an array or a scalar the as cast gives null, and the Get methods, which check for a
            // null dictionary, then return their defaults. Malformed text makes the serializer
            // throw.
            JavaScriptSerializer js = new JavaScriptSerializer();
            return new JsonObject(js.DeserializeObject(json) as Dictionary<string, object>);
        }

        #endregion

        #region Vars

        /// <summary>
        /// Shared with every wrapper built over it and with any array or object this one was added
        /// to, so a change shows through all of them.
        /// </summary>
        internal Dictionary<string, object> _properties = null;

        #endregion

        #region Constructor
        /// <summary>
        /// Keeps the given dictionary itself; it is null when Parse received text that is not an
        /// object.
        /// </summary>
        internal JsonObject(Dictionary<string, object> properties)
        {
            _properties = properties;
        }

        public JsonObject()
        {
            _properties = new Dictionary<string, object>();
        }

        #endregion

        #region [] operator

        /// <summary>
        /// 返回属性节点。如果传入的属性不存在， 返回null
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public JsonElement this[string name]
        {
            get
            {
                // A missing key and a key stored with null both yield null, so the Is methods
                // report false and the Get methods return 0 or null in either case. The array
                // indexer differs: it wraps a stored null in a JsonValue.
                if (!_properties.ContainsKey(name))
                    return null;

                object o = _properties[name];
                if (o == null)
                    return null;
                else if (o.GetType() == typeof(Dictionary<string, object>))
                {
                    return new JsonObject(o as Dictionary<string, object>);
                }
                else if (o.GetType() == typeof(object[]))
                {
                    // Swaps the parsed object[] for a list held by this object, so additions
                    // made through the returned wrapper land here.
                    List<object> list = new List<object>(o as object[]);
                    _properties[name] = list;
                    return new JsonArray(list);
                }
                else if (o.GetType() == typeof(List<object>))
                {
                    return new JsonArray(o as List<object>);
                }
                else
                {
                    return new JsonValue(o);
                }
            }

            // Replaces any value already stored under the key; a null value throws
            // ArgumentException.
            set
            {
                if (value is JsonObject)
                {
                    // Each branch stores the wrapper's own container or value, so it is shared
                    // rather than copied, and later changes through the assigned JsonObject or
                    // JsonArray show up under this key.
                    _properties[name] = (value as JsonObject)._properties;
                }
                else if (value is JsonArray)
                {
                    _properties[name] = (value as JsonArray)._items;
                }
                else if (value is JsonValue)
                {
                    _properties[name] = (value as JsonValue)._o;
                }
                else
                {
                    throw new ArgumentException();
                }
            }
        }
        #endregion

        #region IsDouble、IsInt、IsString、IsObject、IsArray
        /// <summary>
        /// 判断属性节点是否对应整数数值
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsInt(string name)
        {
            JsonElement value = this[name];
            // The checks run in order, so a missing key or a non-scalar value stops before IsInt
            // reads the stored value.
            return value != null && value is JsonValue && (value as JsonValue).IsInt;
        }

        /// <summary>
        /// 判断属性节点是否对应浮点数值
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsDouble(string name)
        {
            JsonElement value = this[name];
            // IsDouble is true only for a stored double, so a number the serializer boxed as
            // decimal reports false here even though GetDouble can still parse it.
            return value != null && value is JsonValue && (value as JsonValue).IsDouble;
        }

        /// <summary>
        /// 判断属性节点是否对应字符串数值
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsString(string name)
        {
            JsonElement value = this[name];
            return value != null && value is JsonValue && (value as JsonValue).IsString;
        }

        /// <summary>
        /// 判断属性节点是否对应数组值
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsArray(string name)
        {
            JsonElement value = this[name];
            return value != null && (value is JsonArray);
        }

        /// <summary>
        /// 判断属性节点是否对应对象值
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsObject(string name)
        {
            JsonElement value = this[name];
            return value != null && (value is JsonObject);
        }
        #endregion

        #region Get methods

        /// <summary>
        /// 取属性节点的整数数值
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public long GetInt(string name)
        {
            // The containment and null checks return 0 for absent keys and null values. A property
            // stored as the string "42" passes both checks, and GetInt returns 42 because
            // JsonValue parses its text.
            if (_properties == null || !_properties.ContainsKey(name))
                return 0;

            if (this[name] == null)
                return 0;

            return (this[name] as JsonValue).GetInt();
        }

        /// <summary>
        /// 取属性节点的浮点数值
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public double GetDouble(string name)
        {
            if (_properties == null || !_properties.ContainsKey(name))
                return 0;

            if (this[name] == null)
                return 0;

            return (this[name] as JsonValue).GetDouble();
        }

        /// <summary>
        /// 取属性节点的字符串
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetString(string name)
        {
            // Returns null for a missing key, a null value or a scalar that is not a string, since
            // JsonValue.GetString casts with as.
            if (_properties == null || !_properties.ContainsKey(name))
                return null;

            if (this[name] == null)
                return null;

            return (this[name] as JsonValue).GetString();
        }

        /// <summary>
        /// 取数组类型的属性节点
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public JsonArray GetArray(string name)
        {
            // Reading an object[] value through this method replaces it with a list under the same
            // key, as the indexer does.
            if (_properties == null || !_properties.ContainsKey(name))
                return null; ;

            return this[name] as JsonArray;
        }

        /// <summary>
        /// 获取对象类型的属性节点
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public JsonObject GetObject(string name)
        {
            if (_properties == null || !_properties.ContainsKey(name))
                return null; ;

            return this[name] as JsonObject;
        }
        #endregion

        #region ToString
        [DebuggerStepThrough]
        public override string ToString()
        {
            // Passes false for the friendly format, so the text has no indentation or line breaks.
            return JsonWriter.ToString(this, false);
        }

        #endregion

        #region ToBytes
        public byte[] ToBytes()
        {
            string value = ToString();
            // Encodes the compact text as UTF-8; GetBytes adds no byte-order mark.
            return Encoding.UTF8.GetBytes(value == null ? string.Empty : value);
        }
        #endregion
    }
}
