/*
 * Entry point for the favorites module. getParameter copies values from the host into static
 * Common fields. Shell builds a frmAddress once, relays its navigation and component events to
 * this shell's subscribers, and reuses it until it is disposed. With no container the form is
 * shown modally; otherwise it is docked into the container. ShellEvent re-reads the device id on
 * connect and clears it on disconnect.
 */
using System;
using System.Windows.Forms;
using Fenrizo.Base.Model.OBDAREXShell;

namespace Fenrizo.Navione.Add
{
    /// <summary>
    /// 我的收藏模块入口：把主窗体传来的参数放入Common，加载frmAddress，并转发它的事件
    /// </summary>
    public class shellAdd : ShellInterface
    {
        public override event EventComponentEvent onComponentEvent;

        public override event EventGotoModule onGotoModule;

        protected override void Init()
        {
            this.parameterKey = new string[]
            {
                "urlhead",
                "key"
            };
        }

        private void m_frmMain_Disposed(object sender, EventArgs e)
        {
            // Clearing lets the next Shell build a new form instead of using a disposed one.
            m_frmMain = null;
        }

        private string Value(string key)
        {
            return this.parameterToString(key, _parameters);
        }

        /// <summary>
        /// 得到参数
        /// </summary>
        public override void getParameter()
        {
            // Each call overwrites every Common value, whatever the host passed for each key.
            Common.UrlHead = Value("urlhead");
            Common.UrlApiHead = Value("urlapihead");
            Common.Key = Value("key");
            Common.linkDeviceId = Value("linkDeviceId");
            Common.UserId = Value("userid");
            Common.UserName = Value("username");
            Common.sn = Value("sn");
            Common.binduid = Value("binduid");
            Common.bindusername = Value("bindusername");
            Common.version = Value("version");
            Common.AddressBookFilePath = Value("AddressBookFilePath");
            Common.HistoryRouteFilePath = Value("HistoryRouteFilePath");
            Common.CustomCameraFile = Value("CustomCameraFilePath");
            Common.RPParamsFile = Value("RPParamsFilePath");
        }

        /// <summary>
        /// 模块加载
        /// </summary>
        public override bool Shell(Control container)
        {
            // If the base refuses, nothing is read or shown.
            if (!base.Shell(container))
                return false;
            this.getParameter();
            // The form is built once; later calls only refresh parameters and show it again.
            if (m_frmMain == null)
            {
                frmAddress form = new frmAddress();
                // The relays read this shell's events at raise time, so subscribers added later
                // still receive them.
                form.onGotoModule += (name, parameters) => { if (onGotoModule != null) onGotoModule(name, parameters); };
                form.onComponentEvent += (name, parameters, status) => { if (onComponentEvent != null) onComponentEvent(name, parameters, status); };
                m_frmMain = form;
                m_frmMain.Disposed += new EventHandler(this.m_frmMain_Disposed);
                // A Form can be added as a child control only when TopLevel is false; adding a
                // top-level form throws.
                m_frmMain.TopLevel = false;
                m_frmMain.Dock = DockStyle.Fill;
                if (!string.IsNullOrEmpty(this.parameterToString("name", this._parameters)))
                    m_frmMain.Name = this.parameterToString("name", this._parameters);
            }
            // Without a container the form becomes top-level and Shell returns only after the
            // dialog closes.
            if (container == null)
            {
                m_frmMain.TopLevel = true;
                m_frmMain.ShowDialog();
            }
            else
            {
                // The Contains check avoids adding the form twice; BringToFront puts it above
                // other modules in the same container.
                if (!container.Contains(m_frmMain)) container.Controls.Add(m_frmMain);
                m_frmMain.BringToFront();
                m_frmMain.Show();
            }
            return true;
        }

        public override bool ShellEvent(EventName eventName)
        {
            base.ShellEvent(eventName);
            // With no form yet there is nothing to notify, and the event still counts as handled.
            if (m_frmMain == null) return true;
            switch (eventName)
            {
                case EventName.InNavione:
                    // Re-read so linkDeviceId holds the host's current value before the form is
                    // updated.
                    this.getParameter();
                    ((frmAddress)m_frmMain).InNavione(Common.linkDeviceId);
                    break;
                case EventName.OutNavione:
                    // Disconnect clears the id and passes the form an empty id.
                    Common.linkDeviceId = "";
                    ((frmAddress)m_frmMain).InNavione("");
                    break;
            }
            return true;
        }
    }
}
