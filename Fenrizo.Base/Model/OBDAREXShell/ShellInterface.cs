/*
 * Serves as the base for hosted components that the main form drives through a fixed call order:
 * AddParameter fills a case-insensitive parameter table, Shell(Control) runs Init and then checks
 * that every required key in parameterKey is present, and Shell() shows the component's form. Keys
 * are lower-cased both when they are stored and when they are read, so "UserId" and "userid" name
 * the same entry. The parameterTo* helpers read typed values from any Hashtable and fall back to a
 * default (false, 0, "", null or an empty list) on a missing key or a failed conversion.
 * parameterEventArgs carries a cancel flag and a parameter table in events from a child form to
 * the main form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.Resources;

namespace Fenrizo.Base.Model.OBDAREXShell
{
    public abstract class ShellInterface
    {
        /// <summary>
        /// Keys stored here are always lower case, because AddParameter lower-cases them and the
        /// lookups in Shell(Control) lower-case their keys too.
        /// </summary>
        protected Hashtable _parameters = new Hashtable();

        /// <summary>
        /// 主界面
        /// </summary>
        protected Form m_frmMain;

        /// <summary>
        /// 获取参数
        /// </summary>
        public abstract void getParameter();

        /// <summary>
        /// 组件事件
        /// </summary>
        public abstract event EventComponentEvent onComponentEvent;

        /// <summary>
        /// 组件需要主框架进行的事件
        /// </summary>
        public abstract event EventGotoModule onGotoModule;

        /// <summary>
        /// Backs parameterKey. When it is null, Shell(Control) skips the required-parameter check.
        /// </summary>
        protected string[] m_parameterKey;

        /// <summary>
        /// 参数key,如果必要参数不为空则抛出提醒
        /// </summary>
        protected virtual string[] parameterKey
        {
            get { return m_parameterKey; }
            set { m_parameterKey = value; }
        }

        /// <summary>
        /// 系统初始化调用
        /// </summary>
        protected abstract void Init();

        /// <summary>
        /// 将字符串数据解析为bool类型，如果失败则返回false
        /// </summary>
        public virtual bool toBool(string value)
        {
            // bool.Parse accepts only "true" or "false" in any letter case, so "1", "yes" or null
            // give false.
            try
            {
                return bool.Parse(value);
            }
            catch { return false; }
        }

        /// <summary>
        /// 增加参数
        /// </summary>
        /// <param name="key">参数key</param>
        /// <param name="value">参数值</param>
        public virtual void AddParameter(string key, object value)
        {
            // A blank or whitespace key is ignored. A repeated key overwrites the earlier value
            // instead of throwing.
            if (key.Trim() == "") return;
            key = key.ToLower();
            if (_parameters.ContainsKey(key))
                _parameters[key] = value;
            else
                _parameters.Add(key, value);
        }

        /// <summary>
        /// 设置对象为Shell类型，能够成功启动返回True
        /// </summary>
        /// <returns></returns>
        public virtual bool Shell()
        {
            // Returns false when the derived class has not set m_frmMain. Otherwise it brings the
            // form to the front and shows it.
            if (m_frmMain == null)
                return false;
            m_frmMain.BringToFront();
            m_frmMain.Show();
            return true;
        }

        public virtual bool Shell(Control container)
        {
            if (_parameters == null)
                return false;

            // Init runs before the check, so a derived class can set parameterKey or add
            // parameters there.
            Init();
            //初始化时查看是否有参数没有设置
            if (parameterKey != null)
            {
                string errStr = "";
                foreach (string s in parameterKey)
                {
                    // A Hashtable indexer returns null for an absent key, so a missing key and a
                    // key stored with a null value are both reported. For example, if parameterKey
                    // is {"UserId", "Path"} and only "userid" was added, the warning lists
                    // "Path,".
                    if (_parameters[s.ToLower()] == null)
                    {
                        errStr += s + ",";
                    }
                }
                if(errStr =="")
                    return true;
                // Missing keys are reported in the case used in parameterKey, with a trailing
                // comma after each one, and Shell then returns false.
                MessageBox.Show("系统必要参数不存在,组件无法启动！\r\n" + errStr, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        ///  刷新界面
        /// </summary>
        public virtual void Refresh()
        {
            Console.WriteLine("Refresh");
            if (m_frmMain != null)
                m_frmMain.Refresh();
        }

        /// <summary>
        /// 主窗体调用时的事件
        /// </summary>
        /// <param name="EventName"></param>
        /// <returns></returns>
        public virtual bool ShellEvent(EventName EventName)
        {
            // The base implementation accepts every event. Derived classes override it to react or
            // to refuse.
            return true;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public virtual void Dispose()
        {
            Console.WriteLine("Dispose");
            if (m_frmMain != null)
                m_frmMain.Dispose();
        }

        #region 解析参数
        /// <summary>
        /// Each parameterTo* helper lower-cases the key first, so it matches entries stored by
        /// AddParameter. Values are converted through ToString and Parse, so a stored bool and a
        /// stored "True" string both give true.
        /// </summary>
        protected virtual bool parameterToBool(string key, Hashtable parameters)
        {
            key = key.ToLower();
            if (parameters == null)
                return false;
            if (parameters[key] == null)
                return false;
            try
            {
                return bool.Parse(parameters[key].ToString());
            }
            catch { return false; }
        }

        protected virtual int parameterToInt(string key, Hashtable parameters)
        {
            key = key.ToLower();
            if (parameters == null)
                return 0;
            if (parameters[key] == null)
                return 0;
            try
            {
                // Uses the current culture and int.Parse rules, so "12" gives 12 while "12.5", an
                // overflowing value or a non-numeric value gives 0.
                return int.Parse(parameters[key].ToString());
            }
            catch { return 0; }
        }

        protected virtual double parameterToDouble(string key, Hashtable parameters)
        {
            key = key.ToLower();
            if (parameters == null)
                return 0;
            if (parameters[key] == null)
                return 0;
            try
            {
                // double.Parse follows the current culture, so the decimal separator a stored
                // string needs depends on the machine's settings.
                return double.Parse(parameters[key].ToString());
            }
            catch { return 0; }
        }

        protected virtual string parameterToString(string key, Hashtable parameters)
        {
            key = key.ToLower();
            if (parameters == null)
                return "";
            if (parameters[key] == null)
                return "";
            try
            {
                return parameters[key].ToString();
            }
            catch { return ""; }
        }

        protected virtual object parameterToObject(string key, Hashtable parameters)
        {
            key = key.ToLower();
            if (parameters == null)
                return null;
            if (parameters[key] == null)
                return null;
            try
            {
                return parameters[key];
            }
            catch { return null; }
        }

        protected virtual List<string> parameterToList(string key, Hashtable parameters)
        {
            key = key.ToLower();
            if (parameters == null)
                return null;
            if (parameters[key] == null)
                return null;
            try
            {
                // A missing key gives null, but a value that is not a List<string> gives a new
                // empty list, so callers must handle both results.
                return (List<string>)parameters[key];
            }
            catch { return new List<string>(); }
        }
        #endregion

    }

    public class parameterEventArgs
    {
        private bool _Cancel = false;
        private Hashtable _parameters = new Hashtable();

        public parameterEventArgs(bool inCancel, Hashtable inparameters)
        {
            this._Cancel = inCancel;
            // Replaces the table created in the field initializer with the caller's table, which
            // may be null.
            this._parameters = inparameters;
        }

        public bool Cancel
        {
            get { return this._Cancel; }
            set { this._Cancel = value; }
        }

        /// <summary>
        /// 参数表，目前主要进行传递,由子窗体传递给主窗体
        /// </summary>
        public Hashtable parameters
        {
            get { return this._parameters; }
            set { this._parameters = value; }
        }
    }
}
