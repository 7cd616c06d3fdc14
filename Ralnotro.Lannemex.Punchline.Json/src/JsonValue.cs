/*
 * Holds a single JSON scalar as a boxed object, set from a long, a double or a non-null string, or
 * internally from any parsed value including null. The Is properties test the exact boxed type,
 * while the Get methods convert through the value's text.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.Json
{
    public class JsonValue: JsonElement
    {
        #region Vars
        internal object _o = null;
        #endregion

        #region Constructor

        public JsonValue(long value)
        {
            _o = value;
        }

        public JsonValue(double value)
        {
            _o = value;
        }

        public JsonValue(string value)
        {
            if (value == null)
                throw new ArgumentNullException("we don't support null string");
            _o = value;
        }

        internal JsonValue(object o)
        {
            _o = o;
        }

        #endregion

        #region Check Type
        public bool IsInt
        {
            get
            {
                // Both int and long count as integers; these checks expect a non-null stored
                // value.
                return _o.GetType() == typeof(int) || _o.GetType() == typeof(long);
            }
        }

        public bool IsDouble
        {
            get
            {
                return _o.GetType() == typeof(double);
            }
        }

        public bool IsString
        {
            get
            {
                return _o.GetType() == typeof(string);
            }
        }
        #endregion

        #region Value operation

        public long GetInt()
        {
            // Parses the value's text, so a string "42" gives 42, while a double 3.5 gives text
            // that long.Parse rejects with FormatException.
            return long.Parse(_o.ToString());
        }

        public double GetDouble()
        {
            return double.Parse(_o.ToString());
        }

        public string GetString()
        {
            return _o as string;
        }
        #endregion
    }
}
