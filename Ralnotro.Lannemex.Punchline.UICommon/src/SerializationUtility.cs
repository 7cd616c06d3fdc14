/*
 * Serializes objects to JSON with DataContractJsonSerializer and shrinks the text, and reverses
 * that before deserializing. CompressSerializeString strips type hints, null members and leftover
 * commas. If some bracketed or quoted values repeat often enough, it escapes three characters and
 * replaces those values with short base-62 ids listed in a key table after a versioned marker.
 * UncompressSerialize detects that marker, expands the ids and undoes the escapes. Text without a
 * marker passes through unchanged, so plain JSON can also be deserialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 序列化的帮助类，用于封装常用的序列化的功能。
    /// </summary>
    public static class SerializationUtility
    {
        #region Private Data Member

        /// <summary>
        /// Removes "__type" hints together with the comma after them; a hint that is the last
        /// member has no comma and is kept.
        /// </summary>
        private static readonly Regex _typeRegex = new Regex("\"__type\":\"[^\"]*\",");
        /// <summary>
        /// Removes a member whose value is null and leaves its comma for _commaRegex; names
        /// containing a comma or quote are not matched.
        /// </summary>
        private static readonly Regex _nullRegex = new Regex(@"(""[^,""]*"":null)");
        /// <summary>
        /// Collapses comma runs left by the removals. Example: {"a":null,"b":1} becomes {,"b":1}
        /// after _nullRegex and {"b":1} here; ",,}" becomes "}".
        /// </summary>
        private static readonly Regex _commaRegex = new Regex(@",+(?<k>[,\]}])|(?<k>\{),+");

        private static readonly string _compressVersion = "01";
        /// <summary>
        /// Marks a compressed payload: two quote characters, a two-digit version, then a colon.
        /// Plain text that already contains this marker is only escaped and marked, with an empty
        /// key table.
        /// </summary>
        private static readonly Regex _compressedRegex = new Regex(@"''(?<v>\d{2}):");
        /// <summary>
        /// Matches innermost bracket content, with no nested brackets, as a candidate for
        /// replacement.
        /// </summary>
        private static readonly Regex _bracketRgex = new Regex(@"\[(?<v>[^\[\]]*)\]");
        /// <summary>
        /// Matches quoted text with no brackets or quotes inside that is followed by a brace,
        /// comma, colon or bracket, so member names and string values both count as candidates.
        /// </summary>
        private static readonly Regex _quoteRgex = new Regex("\"(?<v>[^\\[\\]\"]*)\"[},:\\]]");

        /// <summary>
        /// 0,1,2 预留的存储压缩Key的特殊编码位置
        /// </summary>
        private static readonly int _left = 2;

        #endregion

        #region Internal Methods

        /// <summary>
        /// Json序列化指定的对象为Json字符串。
        /// </summary>
        /// <param name="obj">被序列化的对象。</param>
        /// <param name="type">被序列化对象的类型。</param>
        /// <returns>被序列化之后的字符串。</returns>
        internal static string SerializeObject(object obj, Type type)
        {
            if (obj == null)
            {
                throw new ArgumentException("被序列化的对象不能为空.");
            }

            using (MemoryStream memoryStream = new MemoryStream())
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(type);
                serializer.WriteObject(memoryStream, obj);
                // Rewinds the stream so the reader starts at the written JSON.
                memoryStream.Position = 0;
                using (var sr = new StreamReader(memoryStream))
                {
                    return CompressSerializeString(sr.ReadToEnd());
                }
            }
        }

        /// <summary>
        /// 用于将Json字符串反序列化为对象。
        /// </summary>
        /// <param name="serializeString">被反序列化的字符串。</param>
        /// <param name="type">目标对象的类型。</param>
        /// <returns>反序列化出来的对象，可以被转化为目标类型。</returns>
        internal static object DeserializeObject(string serializeString, Type type)
        {
            if (string.IsNullOrEmpty(serializeString))
            {
                throw new ArgumentException("Json string should not be null.");
            }

            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Plain JSON has no marker and passes through unchanged, so both forms are
                // accepted here.
                var unzipString = UncompressSerialize(serializeString);
                var serializedBytes = Encoding.UTF8.GetBytes(unzipString);
                memoryStream.Write(serializedBytes, 0, serializedBytes.Length);
                memoryStream.Position = 0;
                object serializerObject = DeserializeObject(memoryStream, type);
                return serializerObject;
            }
        }

        /// <summary>
        /// 用于将Json字符串反序列化为对象。
        /// </summary>
        /// <param name="jsonStream">被反序列化的字符串的流。</param>
        /// <param name="type">目标对象的类型。</param>
        /// <returns>反序列化出来的对象，可以被转化为目标类型。</returns>
        internal static object DeserializeObject(Stream jsonStream, Type type)
        {

            DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(type);

            object serializerObject = jsonSerializer.ReadObject(jsonStream);

            return serializerObject;


        }


        #endregion

        #region Private Methods

        private static string UncompressSerialize(string serializeString)
        {            
            // The first marker found is the one CompressSerializeString appended, because every
            // quote in the encoded body is escaped as '0 or starts an id.
            Match match = _compressedRegex.Match(serializeString);
            if (match.Success)
            {
                string ver = match.Groups["v"].Value;

                // Turning the marker into a bare pair of quotes lets one Split separate the body
                // (parts[0]) from the key table (parts[1]); the escaped body and table hold no two
                // adjacent quotes.
                serializeString = _compressedRegex.Replace(serializeString, "''");
                string[] parts = serializeString.Split(new string[] { "''" }, StringSplitOptions.None);
                serializeString = parts[0];

                if (parts.Length > 1)
                {
                    // Only version 01 has a decoding; for any other two digits the body is
                    // returned with its ids and escapes still in place.
                    switch (ver)
                    {
                        case "01":

                            // An empty table from the marker-only path yields one empty entry,
                            // whose ids 4 and 5 cannot occur because every quote in that body is
                            // followed by 0, 1 or 2.
                            string[] key2valueSet = parts[1].Split(';');
                            List<KeyValuePair<int, string>> orders = new List<KeyValuePair<int, string>>();
                            for (int i = 0; i < key2valueSet.Length; i++)
                            {
                                string key2value = key2valueSet[i];
                                
                                // Position i maps to key i + 2, matching the index the encoder
                                // gave its i-th accepted value: key k stands for id(2k) in bracket
                                // form and id(2k+1) in quoted form.
                                orders.Add(new KeyValuePair<int, string>(i + _left, key2value));
                            }

                            // Higher keys go first, so a multi-character id is expanded before any
                            // shorter id that is its prefix.
                            orders.Sort((x, y) => y.Key - x.Key);

                            foreach (var kv in orders)
                            {
                                serializeString = serializeString.Replace("'" + GetCompressId(kv.Key * 2 + 1), "\"" + kv.Value + "\"");
                                serializeString = serializeString.Replace("'" + GetCompressId(kv.Key * 2), "[" + kv.Value + "]");
                            }

                            // Escapes are undone after the ids, whose values are still escaped. '0
                            // goes last, so the text '1, stored as '01, is not turned into a
                            // semicolon.
                            serializeString = serializeString.Replace("'2", "&");
                            serializeString = serializeString.Replace("'1", ";");
                            serializeString = serializeString.Replace("'0", "'");
                            break;
                    }
                }
            }

            return serializeString;
        }

        private static string CompressSerializeString(string serializeString)
        {
            // Cleanup runs before the marker check and in this order, since _commaRegex removes
            // the commas left by the two removals.
            serializeString = _typeRegex.Replace(serializeString, string.Empty);
            serializeString = _nullRegex.Replace(serializeString, String.Empty);
            serializeString = _commaRegex.Replace(serializeString, "${k}");

            if (!_compressedRegex.IsMatch(serializeString))
            {
                // The quote is escaped first so the later escapes are not escaped again;
                // afterwards every quote starts an escape or an id.
                string preCheckString = serializeString.Replace("'", "'0");
                preCheckString = preCheckString.Replace(";", "'1");
                preCheckString = preCheckString.Replace("&", "'2");
                Dictionary<string, int> repeatPattern = new Dictionary<string, int>();

                // Bracket contents and quoted strings share one dictionary, so the same text seen
                // as [x] and "x" is counted under one key.
                MatchCollection mc = _bracketRgex.Matches(preCheckString);
                if (mc.Count > 0)
                {
                    foreach (Match pattern in mc)
                    {
                        string value = pattern.Groups["v"].Value;
                        if (!string.IsNullOrEmpty(value))
                        {
                            if (!repeatPattern.ContainsKey(value))
                            {
                                repeatPattern[value] = 1;
                            }
                            else
                            {
                                repeatPattern[value]++;
                            }
                        }
                    }
                }

                mc = _quoteRgex.Matches(preCheckString);
                if (mc.Count > 0)
                {
                    foreach (Match pattern in mc)
                    {
                        string value = pattern.Groups["v"].Value;
                        if (!string.IsNullOrEmpty(value))
                        {
                            if (!repeatPattern.ContainsKey(value))
                            {
                                repeatPattern[value] = 1;
                            }
                            else
                            {
                                repeatPattern[value]++;
                            }
                        }
                    }
                }

                // Only values seen more than once can save characters.
                var needPatterns = new List<KeyValuePair<string, int>>();

                foreach (var repeatInfo in repeatPattern)
                {
                    if (repeatInfo.Value > 1)
                    {
                        needPatterns.Add(repeatInfo);
                    }
                }

                // Most frequent first, so the lowest ids go to the values with the most
                // occurrences.
                needPatterns.Sort((x, y) =>
                {
                    return y.Value - x.Value;
                });

                if (needPatterns.Count > 0)
                {
                    int invalidRange = 0;
                    string key2Value = string.Empty;
                    for (int i = 0; i < needPatterns.Count; i++)
                    {
                        string patternString = needPatterns[i].Key;
                        int number = needPatterns[i].Value;
                        // index advances only for accepted values. Index 2 gives ids 4 and 5, and
                        // index 30 gives y and z. Index 31 gives 10 and 11, whose leading 1 fails
                        // the check; a rejected value keeps the index, so every later value is
                        // rejected too.
                        int index = i - invalidRange + _left;

                        // A value is only replaced if that saves characters. Example: a
                        // 10-character value seen 3 times saves 11 times 2, which is 22
                        // characters, against 1 times 3 plus 1, which is 4.
                        // Ids starting with 0, 1 or 2 would read as escapes, so such keys are not used.
                        if ((patternString.Length + 1) * (number - 1)
                            > (GetCompressId(index * 2).Length * number) + 1
                            && GetCompressId(index * 2)[0] > '2')
                        {
                            // Both forms of a value share one key index but use different ids,
                            // even for the bracketed form and odd for the quoted one; the key
                            // table records the escaped value once.
                            preCheckString = preCheckString.Replace("[" + patternString + "]", "'" + GetCompressId(index * 2));
                            preCheckString = preCheckString.Replace("\"" + patternString + "\"", "'" + GetCompressId(index * 2 + 1));
                            key2Value += String.Format("{0};", patternString);
                        }
                        else
                        {
                            invalidRange++;
                        }
                    }

                    // When no value qualified, the cleaned but unescaped text is returned without
                    // a marker, and the decoder passes it through as is.
                    if (!string.IsNullOrEmpty(key2Value))
                    {
                        serializeString = preCheckString + "''" + _compressVersion + ":" + key2Value.TrimEnd(';');
                    }
                }
            }
            else
            {
                // Escaping turns the text's own marker into "'0'0", so the decoder finds only this
                // one.
                serializeString = serializeString.Replace("'", "'0").Replace(";", "'1").Replace("&", "'2") + "''" + _compressVersion + ":";
            }
            return serializeString;
        }

        /// <summary>
        /// Writes key in base 62, most significant digit first: 0-9, then A-Z for 10-35, then a-z
        /// for 36-61. Example: 61 gives z, 62 gives 10, and 125 gives 21 (2 times 62 plus 1).
        /// </summary>
        private static string GetCompressId(int key)
        {
            string sequenceString = string.Empty;
            if (key == 0)
            {
                return "0";
            }

            while (key >= 1)
            {
                int cursor = key % 62;
                string key2Char;
                if (cursor < 10)
                {
                    key2Char = cursor.ToString();
                }
                else if (cursor < 36)
                {
                    // cursor + 55 maps 10 to 'A'; below, cursor + 61 maps 36 to 'a'.
                    key2Char = ((char)(cursor + 55)).ToString();
                }
                else
                {
                    key2Char = ((char)(cursor + 61)).ToString();
                }

                sequenceString = key2Char + sequenceString;

                key = key / 62;
            }

            return sequenceString;
        }
        #endregion
    }
}
