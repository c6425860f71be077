/*
 * String extension helpers for trimming both ends and parsing separated integer lists.
 */
using System;
using System.Globalization;

namespace AlnoLor.Utils
{
    public static class StringUtils
    {
        /// <summary>
        /// 去掉首尾各count个字符, 如"[1,2]".AutoSubstring(1)为"1,2"
        /// </summary>
        public static string AutoSubstring(this string str, int count)
        {
            // Example: "ab" with count 1 has length 2, which is not more than 2, so it returns
            // empty instead of calling Substring.
            if (string.IsNullOrEmpty(str) || str.Length <= count * 2)
            {
                return string.Empty;
            }
            return str.Substring(count, str.Length - count * 2);
        }

        /// <summary>
        /// 按分隔符拆成整数数组, 空串得到空数组, 无法转换的项为0
        /// </summary>
        public static int[] SplitToInt(this string str, string separator)
        {
            if (string.IsNullOrEmpty(str))
            {
                return new int[0];
            }
            // None keeps empty entries, so "1,,3" with separator "," gives 1, 0, 3.
            string[] strs = str.Split(new string[] { separator }, StringSplitOptions.None);
            int[] vals = new int[strs.Length];
            for (int i = 0; i < strs.Length; i++)
            {
                // Invariant culture makes parsing independent of device locale; a failed parse
                // leaves the element 0.
                int.TryParse(strs[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out vals[i]);
            }
            return vals;
        }
    }
}
