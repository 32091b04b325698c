/*
 * Static helpers that turn strings into double, int or enum values, returning a caller-given
 * default instead of throwing. They also compare strings without regard to case and render a byte
 * count as short text with a G, M or K suffix.
 */
using System;
using System.Globalization;

namespace Fenrizo.Base.FileOperation.Util
{
    public class DataConvetUtil
    {
        #region --判断字符串相等否--
        /// <summary>
        /// 判断字符串相等否
        /// </summary>
        /// <param name="tagText">断言值</param>
        /// <param name="tagType">比较值</param>
        /// <returns>相等True不相等False</returns>
        public static bool IsStringEqual(string tagText, string tagType)
        {
            // string.Compare with ignoreCase true returns 0 on a match, so "ABC" and "abc" give
            // true. Two nulls also compare equal, but null against any string does not.
            return !(string.Compare(tagText, tagType, true) != 0);

        }
        #endregion

        #region --字符串格式化--

        /// <summary>
        ///  字符串转化为Double类型
        /// </summary>
        /// <param name="stringValue">字符串</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public static double TryParseDoble(string stringValue, double defaultValue)
        {
            double tempValue;
            // Invariant culture makes "." the decimal point whatever the machine locale, so
            // "1,234.5" gives 1234.5. Null or unparseable text yields defaultValue.
            if (!double.TryParse(stringValue, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out tempValue))
            {
                tempValue = defaultValue;
            }
            return tempValue;
        }

        /// <summary>
        ///  字符串转化为Int类型
        /// </summary>
        /// <param name="stringValue">字符串</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public static int TryParseInt(string stringValue, int defaultValue)
        {
            int tempValue;
            if (!int.TryParse(stringValue, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out tempValue))
            {
                tempValue = defaultValue;
            }
            return tempValue;
        }

        /// <summary>
        ///  字符串转化为枚举
        /// </summary>
        /// <param name="stringValue">字符串</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public static object TryParseEnum(Type enumType, string stringValue, object defaultValue)
        {
            object result = defaultValue;
            try
            {
                // Matching ignores case. Null, empty or unknown names throw and fall back to
                // defaultValue, and the result is boxed, so callers must cast it.
                result = Enum.Parse(enumType, stringValue, true);
            }
            catch (Exception) { result = defaultValue; }

            return result;
        }

        /// <summary>
        /// 格式化文件大小。
        /// </summary>
        /// <param name="byfileSize">文件大小</param>
        /// <returns></returns>
        public static string FormatFileSize(double byfileSize)
        {
            string size = "";
            double tempsize = 0;

            // The thresholds are strictly greater-than, so exactly 1073741824 bytes shows as
            // "1024.00M". Likewise 1572864 gives "1.50M", and 500 gives "0.49K".
            if (byfileSize > 1073741824)
            {
                tempsize = (double)byfileSize / 1073741824;
                size = tempsize.ToString("f2") + "G";
                return size;
            }

            if (byfileSize > 1048576)
            {
                tempsize = (double)byfileSize / 1048576;
                size = tempsize.ToString("f2") + "M";
                return size;
            }

            size = ((double)byfileSize / 1024).ToString("f2") + "K";

            return size;

        }
        #endregion


    }
}
