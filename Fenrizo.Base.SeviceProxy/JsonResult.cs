/*
 * Holds a service reply as a status code, a status message and a list of key/value pairs, each
 * exposed as a read/write property.
 */
using System.Collections.Generic;

namespace Fenrizo.Base.SeviceProxy
{
   public class JsonResult
    {
        /// <summary>
        /// The status code is kept as text, so callers compare strings, not numbers.
        /// </summary>
        private string _Result;
        /// <summary>
        /// 返回状态码
        /// </summary>
        public string Result
        {
            set
            {
                _Result = value;
            }
            get
            {
                return _Result;
            }
        }

        private string _Msg;
        /// <summary>
        /// 返回状态描述
        /// </summary>
        public string Msg
        {
            set
            {
                _Msg = value;
            }
            get
            {
                return _Msg;
            }
        }
       
        /// <summary>
        /// Starts as an empty list, so Data can be enumerated without a null check unless a caller
        /// assigns null.
        /// </summary>
        private List<JsonData> _Data = new List<JsonData>();
        /// <summary>
        /// 返回数据
        /// </summary>
        public List<JsonData> Data
        {
            get { return _Data; }
            set { _Data = value; }
        }
    }
  
    public class JsonData
    {
        private string _Key;
        /// <summary>
        /// 数据Key
        /// </summary>
        public string Key
        {
            set
            {
                _Key = value;
            }
            get
            {
                return _Key;
            }
        }

        private string _Value;
        /// <summary>
        /// 数据Value
        /// </summary>
        public string Value
        {
            set
            {
                _Value = value;
            }
            get
            {
                return _Value;
            }
        }
    }
}
