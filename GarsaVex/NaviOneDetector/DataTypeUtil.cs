/*
 * Converts strings and packed-digit integers to int and DateTime, logging any parse failure and
 * returning a fixed default instead of throwing.
 */
using System;
using Fenrizo.Base.FileOperation.Util;

namespace GarsaVex.NaviOneDetector
{
    public class DataTypeUtil
    {
        /// <summary>
        /// 将int转换为DateTime格式
        /// </summary>
        public static DateTime IntToDateTime(int value)
        {
            try
            {
                //如果大于8，保证可以转换为日期
                if (value.ToString().Length > 8)
                {
                    // The year comes from the first four digits, and month and day from the
                    // two-digit groups at offsets 5 and 7. For example, 202311225 gives
                    // 2023-12-25. Values of eight digits or fewer skip this and get 2000-01-01.
                    int year = int.Parse(value.ToString().Substring(0, 4));
                    int month = int.Parse(value.ToString().Substring(5, 2));
                    int day = int.Parse(value.ToString().Substring(7, 2));
                    return new DateTime(year, month, day, 0, 0, 0);
                }
                return new DateTime(2000, 01, 01, 0, 0, 0);
            }
            catch (Exception ex)
            {
                // An impossible month or day makes the DateTime constructor throw. The error is
                // logged and the same 2000-01-01 default is returned.
                FileLog.SaveLog(ex);
                return new DateTime(2000, 01, 01, 0, 0, 0);
            }
        }

        /// <summary>
        /// 将string转成Int32类型
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int ToInt(string value)
        {
            try
            {
                if (string.IsNullOrEmpty(value))
                    return 0;
                // Non-numeric or out-of-range text throws here, and the catch turns it into a
                // logged 0, so callers cannot tell that 0 apart from an input of "0".
                return int.Parse(value);                
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return 0;
            }
        }
    }
}
