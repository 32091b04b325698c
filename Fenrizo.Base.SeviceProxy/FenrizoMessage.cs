/*
 * Holds small helpers and data holders: a method that keeps the last six characters of a code, a
 * comparer that orders ParameterMessage items by their Parameter text, and plain holders for
 * parameter pairs and a name/count/time record.
 */
using System;
using System.Collections.Generic;

namespace Fenrizo.Base.SeviceProxy
{
    public static class FenrizoMessage
    {
        public static string OBDAREXDecrpy(string code)
        {
            // A code shorter than 6 characters throws ArgumentOutOfRangeException.
            string Decode = code.Substring(code.Length - 6, 6);
            return Decode;
        }
    }

    public class ParameterSort : IComparer<ParameterMessage>
    {
        public int Compare(ParameterMessage x, ParameterMessage y)
        {
            // Uses culture-sensitive string comparison. A null x.Parameter throws, while a null
            // y.Parameter sorts before any non-null x.
            int compareValue = x.Parameter.CompareTo(y.Parameter);
            return compareValue;
        }
    }

    public class ParameterMessage
    {
        private string _Parameter;
        public string Parameter
        {
            set
            {
                _Parameter = value;
            }
            get
            {
                return _Parameter;
            }
        }
        private string _Value;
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
    public class UserMachineFreetime
    {
        /// <summary>
        /// Fields start as an empty string or zero, so an unset record reads no nulls unless null
        /// is assigned.
        /// </summary>
        private string m_name = "";
        
        /// <summary>
        /// 名称
        /// </summary>
        public string name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        private int m_count = 0;
        public int count
        {
            get { return m_count; }
            set { m_count = value; }
        }
        private string f_time = "";
        public string time
        {
            get { return f_time; }
            set { f_time = value; }
        }
    }
}
