/*
 * Exercises the project's JSON types. It covers parsing nested objects and arrays, typed reads
 * that fall back to empty for missing keys or JSON nulls, building request bodies written as
 * compact JSON, and a round trip through ToString and Parse.
 */
using System;
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Json;
using Xunit;

namespace Ralnotro.Punchline.Tests.Json
{
    public class JsonTests
    {
        /// <summary>
        /// 3000000000 exceeds Int32.MaxValue (2147483647), the names hold escaped quotes and
        /// non-ASCII text, tags nests an array inside an array, and count is a number sent as text.
        /// </summary>
        private const string Response =
            "{\"res\":{\"ids\":[1,3000000000],\"items\":[{\"name\":\"计划\\\"A\\\"\",\"tags\":[\"a\",[\"b\",2]]}]},"
            + "\"count\":\"12\"}";

        [Fact]
        public void ParseReadsNestedObjectsArraysAndValues()
        {
            var jo = JsonObject.Parse(Response);

            var res = jo.GetObject("res");
            var ids = res.GetArray("ids");
            Assert.Equal(2, ids.Length);
            Assert.True(ids.IsInt(1));
            // GetInt returns the full value, not one cut to 32 bits.
            Assert.Equal(3000000000L, ids.GetInt(1));
            // Enumeration gives the raw values, as the services read id lists.
            var raw = new List<long>();
            foreach (object id in ids)
            {
                // Convert.ToInt64 accepts whichever numeric type each raw value is held as.
                raw.Add(Convert.ToInt64(id));
            }
            Assert.Equal(new[] { 1L, 3000000000L }, raw);

            var item = res.GetArray("items").GetObject(0);
            // The escaped \" in the text decode to plain quotes; the Chinese characters pass
            // through unchanged.
            Assert.Equal("计划\"A\"", item.GetString("name"));
            Assert.True(item.GetArray("tags").IsArray(1));
            Assert.Equal(2, item.GetArray("tags").GetArray(1).GetInt(1));

            // A number sent as text still reads as a number.
            Assert.True(jo.IsString("count"));
            Assert.Equal(12, jo.GetInt("count"));

            // Missing keys and JSON nulls read as empty.
            var withNull = JsonObject.Parse("{\"none\":null}");
            Assert.Null(withNull["none"]);
            Assert.Null(withNull.GetString("none"));
            Assert.Equal(0, withNull.GetInt("none"));
            Assert.Equal(0, jo.GetInt("missing"));
            Assert.Null(jo.GetArray("missing"));
            // An index past the array's two entries gives null instead of throwing.
            Assert.Null(ids[5]);
        }

        [Fact]
        public void BuiltRequestIsWrittenAsCompactJson()
        {
            // Built the way the services build request bodies.
            var ids = new JsonArray();
            // Int and long values are written alike: "[5,3000000000]".
            ids.Add(new JsonValue(5));
            ids.Add(new JsonValue(3000000000L));
            var inner = new JsonObject();
            inner["price"] = new JsonValue(2.5);
            var jo = new JsonObject();
            jo["ids"] = ids;
            jo["status"] = new JsonValue("pause");
            // Covers a non-ASCII character, a quote, a backslash, CR, LF and a tab.
            jo["text"] = new JsonValue("中\"\\\r\n\t");
            jo["inner"] = inner;

            Assert.Equal("[5,3000000000]", ids.ToString());
            Assert.Equal(
                "{\"ids\":[5,3000000000],\"status\":\"pause\",\"text\":\"\\u4E2D\\\"\\\\\\r\\n\\t\",\"inner\":{\"price\":2.5}}",
                jo.ToString());
            // An object is stored by reference: a later change shows in the parent's text.
            inner["bid"] = new JsonValue(1);
            // The bid key added later follows price, so insertion order holds for nested objects
            // too.
            Assert.Contains("{\"price\":2.5,\"bid\":1}", jo.ToString());
        }

        [Fact]
        public void WrittenParsedObjectReadsBackTheSameValues()
        {
            var again = JsonObject.Parse(JsonObject.Parse(Response).ToString());

            // Keys come back in the order they had in the original text.
            Assert.Equal(new[] { "res", "count" }, again.Keys);
            var res = again.GetObject("res");
            Assert.Equal(3000000000L, res.GetArray("ids").GetInt(1));
            var item = res.GetArray("items").GetObject(0);
            Assert.Equal("计划\"A\"", item.GetString("name"));
            Assert.Equal("a", item.GetArray("tags").GetString(0));
            Assert.Equal("b", item.GetArray("tags").GetArray(1).GetString(0));
            // Written back quoted, count still reads as the text "12".
            Assert.Equal("12", again.GetString("count"));

            // Booleans, nulls and fractions are written back as JSON literals.
            const string literals = "{\"on\":true,\"none\":null,\"price\":1.5}";
            Assert.Equal(literals, JsonObject.Parse(literals).ToString());
        }
    }
}
