/*
 * Base control for the ad previews; it measures and cuts text by its byte length in code page 936
 * rather than by char count. GetByteCount removes the AdWildCards before counting. GetSubString
 * returns a char prefix whose byte total stays below a limit, and it widens that limit by the
 * count from GetAdWildCardsCount.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using Ralnotro.Lannemex.Punchline.Entities;
    using System;
    using System.Runtime;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;

    public class AdPreview : Control
    {
        private static System.Text.Encoding GB2312Encoding = System.Text.Encoding.GetEncoding(936);

        protected int GetByteCount(string temp)
        {
            foreach (string str in Ralnotro.Lannemex.Punchline.Entities.EntityLimitation.AdWildCards)
            {
                temp = temp.Replace(str, string.Empty);
            }
            return GB2312Encoding.GetByteCount(temp);
        }

        /// <summary>
        /// Counts '\n' bytes within the first breakNum bytes, moving the window one byte further
        /// for each newline found, so newlines do not use up the window. For "ab\ncd" with breakNum
        /// 3, the newline at index 2 pushes the stop to 4 and the result is 1.
        /// </summary>
        protected static int GetEnterKeysCount(string strText, int breakNum)
        {
            byte[] bytes = GB2312Encoding.GetBytes(strText);
            int num = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                if (i == breakNum)
                {
                    break;
                }
                if (bytes[i] == GB2312Encoding.GetBytes("\n")[0])
                {
                    breakNum++;
                    num++;
                }
            }
            return num;
        }

        protected static int GetAdWildCardsCount(string strText, int breakNum)
        {
            byte[] bytes = GB2312Encoding.GetBytes(strText);
            int num = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                if (i == breakNum)
                {
                    break;
                }
                foreach (string str in Ralnotro.Lannemex.Punchline.Entities.EntityLimitation.AdWildCards)
                {
                    if (bytes[i] == GB2312Encoding.GetBytes(str)[0])
                    {
                        breakNum++;
                        num++;
                    }
                }
            }
            return num;
        }

        protected static string GetSubString(string strSub, int start, int length)
        {
            int adWildCardsCount = GetAdWildCardsCount(strSub, length);
            return DealString(strSub, length + adWildCardsCount);
        }

        /// <summary>
        /// Keeps each char only while the running byte total is still below length. Once the total
        /// reaches length no later char is added, so the result is a prefix: "abcdef" with length 4
        /// gives "abc".
        /// </summary>
        private static string DealString(string str, int length)
        {
            StringBuilder builder = new StringBuilder();
            int num = 0;
            foreach (char ch in str)
            {
                byte[] bytes = GB2312Encoding.GetBytes(ch.ToString());
                num += bytes.Length;
                if (num < length)
                {
                    builder.Append(ch.ToString());
                }
            }
            return builder.ToString();
        }
    }
}
