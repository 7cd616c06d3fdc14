/*
 * Serializes the element tree to JSON text by recursing over the raw containers. Each dictionary,
 * list, object array or scalar is wrapped in a temporary element and sent to the matching
 * overload. An indent string is passed down the recursion: null means compact output, and any
 * string means one line per member with two more spaces per level. Scalars are written as
 * literals, and strings pass through Escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

namespace Ralnotro.Lannemex.Punchline.Json
{
    class JsonWriter
    {
        public const string IDENT = "  ";

        public static string ToString(JsonObject jo, bool useFriendlyFormat = false)
        {
            StringBuilder sb = new StringBuilder();
            // An empty string rather than null turns on line breaks and indentation, and the
            // top-level brace gets no leading spaces.
            ToString(jo, sb, useFriendlyFormat ? "" : null);

            return sb.ToString();
        }

        private static void ToString(JsonObject jo, StringBuilder sb, string ident = null)
        {
            // oldIdent is the child indent, two spaces deeper. When ident is null, both it and the
            // line break stay null and append nothing. When ident is "", members start with two
            // spaces and each line ends with CR LF.
            string oldIdent = ident == null ? null : ident + IDENT;
            string xrlf = ident == null ? null : "\r\n";
            sb.Append(ident + "{" + xrlf);

            int i = 0;
            foreach (KeyValuePair<string, object> kv in jo._properties)
            {
                i++;
                // Keys are written between quotes as stored, followed by a colon with no space.
                sb.Append(oldIdent + "\"" + kv.Key + "\":");
                if (kv.Value is Dictionary<string, object>)
                    ToString(new JsonObject(kv.Value as Dictionary<string, object>), sb, oldIdent);
                else if (kv.Value is Object[])
                    ToString(new JsonArray(kv.Value as Object[]), sb, oldIdent);
                else if (kv.Value is List<object>)
                    ToString(new JsonArray(kv.Value as List<object>), sb, oldIdent);
                else
                    ToString(new JsonValue(kv.Value), sb);
                // Counting members puts a comma after every member except the last; in compact
                // mode an empty dictionary writes just {}.
                if (i < jo._properties.Count)
                    sb.Append("," + xrlf);
            }

            sb.Append(xrlf + ident + "}");
        }

        internal static void ToString(JsonArray ja, StringBuilder sb, string ident = null)
        {
            string oldIdent = ident == null ? null : ident + IDENT;
            string xrlf = ident == null ? null : "\r\n";
            sb.Append(ident + "[" + xrlf);

            int i = 0;
            foreach (Object o in ja._items)
            {
                i++;

                // Nested objects and arrays get the deeper indent, while scalars are written
                // inline with no indent.
                if (o is Dictionary<string, object>)
                    ToString(new JsonObject(o as Dictionary<string, object>), sb, oldIdent);
                else if (o is Object[])
                    ToString(new JsonArray(o as Object[]), sb, oldIdent);
                else if (o is List<object>)
                    ToString(new JsonArray(o as List<object>), sb, oldIdent);
                else
                    ToString(new JsonValue(o), sb);
                if (i < ja._items.Count)
                    sb.Append("," + xrlf);
            }

            sb.Append(xrlf + ident + "]");
        }

        internal static void ToString(JsonValue jv, StringBuilder sb)
        {
            // Parsed values may also be null, bool or decimal; each is written as its JSON literal.
            if (jv._o == null)
                sb.Append("null");
            else if (jv._o is bool)
                sb.Append((bool)jv._o ? "true" : "false");
            else if (jv.IsInt)
                sb.Append(jv.GetInt().ToString());
            else if (jv.IsDouble)
                sb.Append(jv.GetDouble().ToString(CultureInfo.InvariantCulture));
            else if (jv._o is decimal)
                sb.Append(((decimal)jv._o).ToString(CultureInfo.InvariantCulture));
            else
            {
                sb.Append("\"");
                sb.Append(Escape(jv.GetString() as string));
                sb.Append("\"");
            }
        }

        internal static string Escape(string s)
        {
            StringBuilder sb = new StringBuilder();
            int start = -1;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c >= 32 && c < 128 && c != '"' && c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (start != -1)
                {
                    sb.Append(s, start, i - start);
                    start = -1;
                }
                switch (c)
                {
                    case '\t':
                        sb.Append("\\t");
                        break;
                    case '\r':
                        sb.Append("\\r");
                        break;
                    case '\n':
                        sb.Append("\\n");
                        break;
                    case '"':
                    case '\\':
                        sb.Append('\\');
                        sb.Append(c);
                        break;
                    default:
                        sb.Append("\\u");
                        sb.Append(((int)c).ToString("X4", NumberFormatInfo.InvariantInfo));
                        break;
                }
            }
            if (start != -1)
                sb.Append(s, start, s.Length - start);
            return sb.ToString();
        }
    }
}
