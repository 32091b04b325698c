/*
 * Turns bytes into a string of decimal numbers, and turns a string of two-digit decimal numbers
 * back into ASCII text. EncryptVer masks the first encoded byte of each character with its index
 * plus a value from a five-entry pattern. DecodeEncrptyStr only splits the input into fixed
 * two-digit groups, so the two methods are not written as each other's inverse.
 */
using System;
using System.Text;

namespace GarsaVex.NaviOneDetector
{
    public class AppVerEncrypt
    {
        public static string EncryptVer(byte[] bSMe)
        {
            //原始字符串
            string ResultBase = System.Text.Encoding.Default.GetString(bSMe);

            //源字符
            string strOld = ResultBase;

            //模式字符
            byte[] strFormat = { 0x00, 0x00, 0x00, 0x00, 0x00 };


            //最终处理后的字符串
            string Result = "";
            //按照位数模式 最大循环5位 这个根据返回的不同有可能有变化 如果单纯的5位这种最佳，如果不是1次跳过2次 算法将不周严 原则是用跳位数固定 每位都参与计算
            //特别注意FormatStr的值必须小于255 一个字节范围
            if (strOld.Length > 0)
            {
                // The index is turned into a byte with byte.Parse(i.ToString()). Once i reaches
                // 256 that throws OverflowException, which is not caught, so input longer than 256
                // characters fails. Each result is appended in decimal with no separator or
                // padding: bytes 65 and 7 give "657", so the width of each byte's output varies.
                for (int i = 0; i < strOld.Length; i++)
                {
                    // Only the first byte of the character's encoding under the default code page
                    // is kept, so multi-byte characters lose their trailing bytes.
                    byte[] arraySMe = Encoding.Default.GetBytes(strOld.Substring(i, 1));

                    //公式为字符值异或当前角标与5取余数值加该角标格式字符值
                    //具体算法 i%5 按照 strFormat的值进行变动 strFormat是跳位数组 i%5 的计算结果 根据strFormat[x]对应的值进行改变
                    arraySMe[0] = (byte)(arraySMe[0] ^ (byte.Parse(i.ToString()) + strFormat[i % 5]));


                    //赋给最终字符串 
                    Result = Result + arraySMe[0].ToString();
                }
            }
            //返回最终处理好的字符
            return Result;

        }

        /// <summary>
        /// byte转换string
        /// </summary>
        /// <param name="StrSMe"></param>
        /// <returns></returns>
        public static string DecodeEncrptyStr(string StrSMe)
        {
            //先要解码出string值
            byte[] bArray = new byte[StrSMe.Length / 2];
            for (int i = 0; i < bArray.Length; i++)
            {
                // Each pair of characters is parsed in base 10, so "6572" gives bytes 65 and 72,
                // which decode to "AH". An odd trailing character is ignored because the length is
                // halved with integer division. A pair that is not a number throws.
                bArray[i] = Convert.ToByte(StrSMe.Substring(i * 2, 2), 10);
            }
            //将处理后的值转换为字符串
            return System.Text.Encoding.ASCII.GetString(bArray);
        }


    }
}
