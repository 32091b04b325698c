/*
 * Provides static helpers for MD5 hashing, UTF-8 Base64 conversion and a pair of
 * byte-to-decimal-digit string transforms. The string MD5 overload encodes its input as UTF-8,
 * hashes it through the byte overload and renders the digest as lowercase hex. The other methods
 * work independently and keep no state.
 */
namespace Fenrizo.Base.FileOperation
{
    #region Using Directives
    using System;
    using System.Linq;
    using System.Text;
    using System.Security.Cryptography;
    #endregion

    /// <summary>
    /// 加密组件,主要包含md5和base64编码
    /// </summary>
    public class EncrptyUtil
    {
        #region
        /// <summary>
        /// md5编码
        /// </summary>
        /// <param name="source">source</param>
        /// <returns>md5</returns>
        public static byte[] MD5(byte[] source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // A new hash object is created on each call, and the digest is always 16 bytes.
            return MD5CryptoServiceProvider.Create().ComputeHash(source);
        }

        /// <summary>
        /// md5加密,返回十六进制字符串
        /// </summary>
        /// <param name="source">string</param>
        /// <returns>md5</returns>
        public static string MD5(string source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            StringBuilder sb = new StringBuilder();
            foreach (Byte s in MD5(Encoding.UTF8.GetBytes(source)))
            {
                // Each byte becomes two lowercase hex digits, so the result has 32 characters; a
                // byte of 10 becomes "0a".
                sb.Append(s.ToString("x2"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// convert string to base64 string
        /// </summary>
        /// <param name="source">origin string</param>
        /// <returns>base64 string</returns>
        public static string Base64Encode(string source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            byte[] barray = Encoding.UTF8.GetBytes(source);
            try
            {
                return Convert.ToBase64String(barray);
            }
            catch
            {
                return source;
            }
        }

        /// <summary>
        /// convert base64 string to string
        /// </summary>
        /// <param name="source">base64 string</param>
        /// <returns>origin string</returns>
        public static string Base64Decode(string source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Restores stripped padding: a 6-character input has mod4 = 2 and gets "==", giving 8
            // characters. FromBase64String sits outside the try, so malformed input throws
            // FormatException to the caller.
            int mod4 = source.Length % 4;
            if (mod4 != 0)
            {
                //在base64字符串后面添加 "="；
                source = source + new string('=', 4 - mod4);
            }

            byte[] barray = Convert.FromBase64String(source);
            try
            {
                return Encoding.UTF8.GetString(barray);
            }
            catch
            {
                return source;
            }
        }
        public static string EncryptVer(byte[] bSMe)
        {
            string Krdo = "";
            string Bm = System.Text.Encoding.Default.GetString(bSMe);
            string bHip = Bm;

            byte[] npf = new byte[5]
            {
                0,
                0,
                0,
                0,
                0,
            };

            if (bHip.Length > 0)
            {
                for (int LB = 0; LB < bHip.Length; LB++)
                {
                    byte[] bOF = System.Text.Encoding.Default.GetBytes(bHip.Substring(LB, 1));
                    // Only the first byte of each character is kept. It is XORed with the
                    // character's index plus the npf entry at index mod 5, then appended as a
                    // decimal number with no separator or fixed width.
                    bOF[0] = (byte)(bOF[0] ^ (byte)(byte.Parse(LB.ToString()) + npf[LB % 5]));
                    Krdo += bOF[0].ToString();
                }
            }

            return Krdo;
        }

        public static string DecodeEncrptyStr(string StrSMe)
        {
            int aSMe = StrSMe.Length / 2;
            byte[] tDo = new byte[aSMe];
            for (int LB = 0; LB < aSMe; LB++)
            {
                // Reads the input as two-digit decimal pairs: "6566" gives bytes 65 and 66, which
                // decode to "AB". An odd trailing character is ignored, and a pair above 255 makes
                // Convert.ToByte throw.
                tDo[LB] = System.Convert.ToByte(StrSMe.Substring(LB * 2, 2), 10);
            }
            return System.Text.Encoding.ASCII.GetString(tDo);
        }
        #endregion
    }
}
