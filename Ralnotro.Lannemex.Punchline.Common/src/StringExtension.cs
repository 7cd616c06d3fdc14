/*
 * String helpers that wrap text in brackets, quotes, braces or parentheses, repeat text, and join
 * bracketed items. They also convert between a list of lines and one newline-separated string.
 * Each wrapper returns null or empty input unchanged instead of producing an empty pair of
 * delimiters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ralnotro.Lannemex.Punchline.Common
{
    public static class StringExtension
    {
        public static string Repeat(this string str, int n)
        {
            if(string.IsNullOrEmpty(str))
            {
                return str;
            }
            var chars = str.ToCharArray();
            // n copies need chars.Length * n chars, so n = 0 yields an empty string.
            var resultStr = new char[chars.Length * n];
            for (int i = 0; i < n; i++)
            {
                // Buffer.BlockCopy counts bytes, and a char is two bytes, hence the factors of 2:
                // for "ab" with n = 3, copy i writes 4 bytes at byte offset 4 * i.
                Buffer.BlockCopy(chars, 0, resultStr, i * chars.Length * 2, chars.Length * 2);
            }
            return new string(resultStr);
        }

        public static string Repeat(this string str, string delimiter, int n)
        {
            // Puts the delimiter only between copies: ("a", ",", 3) gives "a,a," + "a" = "a,a,a".
            return (str + delimiter).Repeat(n - 1) + str;
        }

        public static string Bracket(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            return string.Format("[{0}]", str);
        }

        public static string Quota(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            // Doubles each embedded single quote, so it's becomes 'it''s'.
            return string.Format("'{0}'", str.Replace("'", "''"));
        }

        public static string Closure(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            // Doubled braces are format escapes, so the result is the text inside one pair of
            // braces.
            return string.Format("{{{0}}}", str);
        }

        public static string Parentheses(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            return string.Format("({0})", str);
        }

        public static string BracketJoin(this IEnumerable<string> items, string delimiter)
        {
            var bracketedItems = items.Select(p => p.Bracket()).ToList();
            return string.Join(delimiter, bracketedItems);
        }

        public static string CommaBracketJoin(this IEnumerable<string> items)
        {
            return items.BracketJoin(",");
        }

		public static string ToLines(this List<string> items)
		{
			if (items == null)
			{
				return null;
			}
			var stringBuilder = new StringBuilder();
			foreach (var str in items)
			{
				// AppendLine ends every item with Environment.NewLine, including the last, so
				// splitting the result with ToListByLine gives one extra empty item at the end.
				stringBuilder.AppendLine(str);
			}

			return stringBuilder.ToString();
		}

		static string[] Seperators = new[] { Environment.NewLine };

		public static List<string> ToListByLine(this string item)
		{
			if (item == null)
			{
				return null;
			}
			// Checked separately because Split on an empty string would give one empty item rather
			// than none.
			if (item == string.Empty)
			{
				return new List<string>();
			}
			List<string> result = new List<string>();
			// StringSplitOptions.None keeps empty lines, so blank lines still count as items.
			var lines = item.Split(Seperators, StringSplitOptions.None);
			foreach (var line in lines)
			{
				result.Add(line);
			}

			return result;
		}
	}
}
