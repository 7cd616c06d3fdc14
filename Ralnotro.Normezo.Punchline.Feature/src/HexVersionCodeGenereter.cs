/*
 * Packs a four-part dotted version into one long by giving each part its own decimal digit range,
 * so versions compare as plain numbers, and unpacks such a code back into dotted text. The static
 * constructor sets the weights that both directions share.
 */
namespace Ralnotro.Normezo.Punchline.Feature
{
    using System;
    using System.Globalization;

    public static class HexVersionCodeGenereter
    {
        static readonly int B_DIGTAL_COUNT;
        static readonly int C_DIGTAL_COUNT;
        static readonly int D_DIGTAL_COUNT;

        static readonly long A_WEIGHT;
        static readonly long B_WEIGHT;
        static readonly long C_WEIGHT;
        static readonly long D_WEIGHT;

        static HexVersionCodeGenereter()
        {
            B_DIGTAL_COUNT = 2;
            C_DIGTAL_COUNT = 2;
            D_DIGTAL_COUNT = 5;

            A_WEIGHT = 1;
            B_WEIGHT = 1;
            C_WEIGHT = 1;
            D_WEIGHT = 1;

            // With two, two and five digits, A is 10^9, B is 10^7, C is 10^5 and D is 1, so b and
            // c each fit 0 to 99 and d fits 0 to 99999.
            A_WEIGHT = (long)Math.Pow(10, B_DIGTAL_COUNT + C_DIGTAL_COUNT + D_DIGTAL_COUNT);
            B_WEIGHT = (long)Math.Pow(10, C_DIGTAL_COUNT + D_DIGTAL_COUNT);
            C_WEIGHT = (long)Math.Pow(10, D_DIGTAL_COUNT);
            D_WEIGHT = 1;
        }

        public static long Generate(int a, int b, int c, int d)
        {
            // For 1, 2, 3 and 4 this gives 1020300004.
            var result = a * A_WEIGHT + b * B_WEIGHT + c * C_WEIGHT + d * D_WEIGHT;
            return result;
        }

        public static long Generate(string versionCode)
        {
            if (string.IsNullOrEmpty(versionCode))
            {
                return 0;
            }

            var arr = versionCode.Split(new[] { "." }, StringSplitOptions.None);

            // Parts after the fourth are ignored, and fewer than four throws.
            if (arr.Length < 4)
            {
                throw new InvalidCastException("输入版本号格式不正确!");
            }

            int a;
            int b;
            int c;
            int d;

            if (int.TryParse(arr[0], out a) && int.TryParse(arr[1], out b) && int.TryParse(arr[2], out c)
                && int.TryParse(arr[3], out d))
            {
                return Generate(a, b, c, d);
            }
            else
            {
                throw new InvalidCastException("输入格式不正确!");
            }
        }

        public static string ConvertBack(string hexVersionCode)
        {
            long result;

            // The text is read as hexadecimal and then split with the same decimal weights; a
            // parsed value of 1020300004 gives 1.2.3.0004, with d padded to four digits.
            if (!long.TryParse(hexVersionCode, NumberStyles.AllowHexSpecifier, null, out result))
            {
                throw new InvalidCastException("输入格式不正确!");
            }

            var d = result % C_WEIGHT;
            var c = (result % B_WEIGHT) / C_WEIGHT;
            var b = (result % A_WEIGHT) / B_WEIGHT;
            var a = result / A_WEIGHT;
            return string.Format("{0}.{1}.{2}.{3:D4}", a, b, c, d);
        }
    }
}
