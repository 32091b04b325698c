namespace Fenrizo.Base.Update
{
    using Fenrizo.Base.FileOperation.Util;
    using System;
    using System.Collections;
    using System.Windows.Forms;

    public class WebDataInfo
    {
        /// <summary>
        /// Starts as an empty table, so a new instance has a usable Items even before parsing.
        /// </summary>
        private Hashtable m_Items = new Hashtable();
        private string m_DataType;
        private string m_OperType;

        public static WebDataInfo AnalyticUrl(WebBrowserNavigatingEventArgs e)
        {
            try
            {
                if (((e.Url != null) && (e.Url.ToString() != "")) && (e.Url.ToString().IndexOf("?OBDAREX://") > -1))
                {
                    WebDataInfo info = new WebDataInfo();
                    string str2 = e.Url.ToString();
                    // Only the first occurrence of the marker counts; any later marker stays
                    // inside the parsed text.
                    int index = str2.IndexOf("?OBDAREX://");
                    FileLog.WriteLog("AnalyticUrl", str2);
                    string str3 = "";
                    string str4 = "";
                    string str5 = "";
                    string[] separator = new string[] { "@@" };
                    str2 = str2.Substring(index + 11, str2.Length - (index + 11));
                    // StringSplitOptions.None keeps empty segments. The tail above gives
                    // ["oper=Get", "type=A", "k=v"], which yields OperType "get", DataType "a" and
                    // Items {"k": "v"}.
                    string[] strArray2 = str2.Split(separator, StringSplitOptions.None);
                    // Missing segments stay empty, and any segments after the third are ignored.
                    if (strArray2.Length >= 1)
                    {
                        str3 = strArray2[0];
                    }
                    if (strArray2.Length >= 2)
                    {
                        str4 = strArray2[1];
                    }
                    if (strArray2.Length >= 3)
                    {
                        str5 = strArray2[2];
                    }
                    // Only the part after '=' is kept and lowercased, so the name before it is
                    // never checked.
                    info.OperType = getArrayValue(str3.Split(new char[] { '=' })).ToLower();
                    info.DataType = getArrayValue(str4.Split(new char[] { '=' })).ToLower();
                    // With no third segment this still adds one entry with an empty key and an
                    // empty value.
                    foreach (string str6 in str5.Split(new char[] { '@' }))
                    {
                        string[] strArray4 = str6.Split(new char[] { '=' });
                        if (strArray4.Length > 0)
                        {
                            // Keys are lowercased and values keep their case. For "k=a=b" the
                            // value is "a", and the text after the second '=' is dropped.
                            string str7 = strArray4[0].ToLower();
                            // A segment such as "flag" with no '=' splits into one element, so it
                            // is stored with an empty value.
                            string str8 = "";
                            if (strArray4.Length > 1)
                            {
                                str8 = strArray4[1];
                            }
                            // Hashtable.Add throws on a repeated key, so a parameter that appears
                            // twice makes the whole call return null.
                            info.Items.Add(str7, str8);
                        }
                    }
                    return info;
                }
                // Null here and null from the catch look the same to a caller, so it cannot tell a
                // missing marker from a failed parse.
                return null;
            }
            catch (Exception exception)
            {
                FileLog.SaveLog(exception);
                return null;
            }
        }

        /// <summary>
        /// Same parsing as the event overload, for a URL already held as a string.
        /// </summary>
        public static WebDataInfo AnalyticUrl(string url)
        {
            try
            {
                if (((url != null) && (url != "")) && (url.IndexOf("?OBDAREX://") > -1))
                {
                    WebDataInfo info = new WebDataInfo();
                    FileLog.WriteLog("AnalyticUrl", url);
                    int index = url.IndexOf("?OBDAREX://");
                    string str2 = "";
                    string str3 = "";
                    string str4 = "";
                    string[] separator = new string[] { "@@" };
                    // The parameter is overwritten with the tail; the full URL was already logged
                    // above.
                    url = url.Substring(index + 11, url.Length - (index + 11));
                    string[] strArray2 = url.Split(separator, StringSplitOptions.None);
                    if (strArray2.Length >= 1)
                    {
                        str2 = strArray2[0];
                    }
                    if (strArray2.Length >= 2)
                    {
                        str3 = strArray2[1];
                    }
                    if (strArray2.Length >= 3)
                    {
                        str4 = strArray2[2];
                    }
                    info.OperType = getArrayValue(str2.Split(new char[] { '=' })).ToLower();
                    info.DataType = getArrayValue(str3.Split(new char[] { '=' })).ToLower();
                    foreach (string str5 in str4.Split(new char[] { '@' }))
                    {
                        string[] strArray4 = str5.Split(new char[] { '=' });
                        if (strArray4.Length > 0)
                        {
                            string str6 = strArray4[0].ToLower();
                            string str7 = "";
                            if (strArray4.Length > 1)
                            {
                                str7 = strArray4[1];
                            }
                            info.Items.Add(str6, str7);
                        }
                    }
                    return info;
                }
                return null;
            }
            catch (Exception exception)
            {
                FileLog.SaveLog(exception);
                return null;
            }
        }

        /// <summary>
        /// Returns the trimmed value only when the segment has exactly one '='. Both "oper" and
        /// "oper=a=b" give an empty string.
        /// </summary>
        private static string getArrayValue(string[] str)
        {
            if ((str != null) && (str.Length == 2))
            {
                string str2 = (str[1] == null) ? "" : str[1];
                // Surrounding whitespace is cut, so "oper= Get " gives "Get" before the caller
                // lowercases it.
                return str2.Trim();
            }
            return "";
        }

        /// <summary>
        /// Lowercased value of the second segment; null on an instance that no parse has filled.
        /// </summary>
        public string DataType
        {
            get
            {
                return this.m_DataType;
            }
            set
            {
                this.m_DataType = value;
            }
        }

        /// <summary>
        /// Returns the live table, so changes made through it change this instance.
        /// </summary>
        public Hashtable Items
        {
            get
            {
                return this.m_Items;
            }
            set
            {
                this.m_Items = value;
            }
        }

        /// <summary>
        /// Lowercased value of the first segment; it is empty when that segment lacks exactly one
        /// '='.
        /// </summary>
        public string OperType
        {
            get
            {
                return this.m_OperType;
            }
            set
            {
                this.m_OperType = value;
            }
        }
    }
}
