/*
 * Copies launch parameters into the shared static Common settings, then hosts a single
 * frmFenrizoUpdate inside the given container, or as a modal dialog when there is none, and relays
 * the form's navigation and component events to the shell's subscribers. ShellEvent re-reads the
 * parameters and tells the form when the linked device changes, clearing linkDeviceId when the
 * device leaves or is refreshed.
 */
using System.Windows.Forms;
using Fenrizo.Navione.Baseinfo;
using Fenrizo.Base.Model.OBDAREXShell;
namespace Fenrizo.Navione.Update
{
    /// <summary>
    /// 原厂设备升级模块入口：把主窗体传来的参数放入Common，加载frmFenrizoUpdate，并转发它的事件
    /// </summary>
    public class shellFenrizoUpdate : ShellInterface
    {
        public override event EventComponentEvent onComponentEvent;
        public override event EventGotoModule onGotoModule;
        protected override void Init()
        {
            parameterKey = new string[] {
                "urlhead",
                "urlapihead",
                "linkdeviceId",
                "sn",
                "ver",
                "appPath",
                "DataPath",
                "TempPath"
            };
        }
        //获取启动参数
        public override void getParameter()
        {
            // A parameter replaces the Common value only when it is non-empty, so an absent or
            // empty "urlHead" leaves the previous UrlHead in place.
            Common.UrlHead = !string.IsNullOrEmpty(parameterToString("urlHead", _parameters)) ? parameterToString("urlHead", _parameters) : Common.UrlHead;
            Common.UrlApiHead = !string.IsNullOrEmpty(parameterToString("UrlApiHead", _parameters)) ? parameterToString("UrlApiHead", _parameters) : Common.UrlApiHead;
            Common.Key = !string.IsNullOrEmpty(parameterToString("Key", _parameters)) ? parameterToString("Key", _parameters) : Common.Key;
            // For integers, 0 counts as absent, so a parameter can never set UserId or
            // linkDeviceId to 0; ShellEvent does that reset directly.
            Common.UserId = parameterToInt("userid", _parameters) != 0 ? parameterToInt("userid", _parameters) : Common.UserId;
            Common.linkDeviceId = parameterToInt("linkDeviceId", _parameters) != 0 ? parameterToInt("linkDeviceId", _parameters) : Common.linkDeviceId;
            foreach (string key in new[] { "sn", "ver", "asn", "appPath", "DataPath", "TempPath" })
            {
                string value = parameterToString(key, _parameters);
                // Empty values are skipped, so earlier settings survive; the final else can only
                // be TempPath because the array holds just these six keys.
                if (string.IsNullOrEmpty(value)) continue;
                if (key == "sn") Common.sn = value;
                else if (key == "ver") Common.ver = value;
                else if (key == "asn") Common.asn = value;
                else if (key == "appPath") Common.appPath = value;
                else if (key == "DataPath") Common.DataPath = value;
                else Common.TempPath = value;
            }
        }
        public override bool Shell(Control container)
        {
            // If the base shell refuses, nothing is read or shown.
            if (!base.Shell(container)) { return false; }

            getParameter();

            // The form is built once and reused on later calls.
            if (m_frmMain == null)
            {
                frmFenrizoUpdate form = new frmFenrizoUpdate();
                // The handlers check for subscribers when the event fires, so subscribers attached
                // to the shell later still receive it.
                form.onGotoModule += (name, parameters) => { if (onGotoModule != null) onGotoModule(name, parameters); };
                form.onComponentEvent += (name, parameters, status) => { if (onComponentEvent != null) onComponentEvent(name, parameters, status); };
                // Clearing the reference on dispose makes the next Shell call build a fresh form.
                form.Disposed += (sender, e) => m_frmMain = null;
                m_frmMain = form;
                // A form must not be top-level when it is added to another control's Controls.
                m_frmMain.TopLevel = false;
                m_frmMain.Dock = DockStyle.Fill;
                if (container != null)
                {
                    container.Controls.Add(m_frmMain);
                    m_frmMain.Show();
                }
                else
                {
                    // With no container, the form runs modally, and ShowDialog blocks until it
                    // closes.
                    m_frmMain.TopLevel = true;
                    m_frmMain.ShowDialog();
                }
            }
            else if (container != null)
            {
                // The form shows the page of the device now linked.
                if (!container.Contains(m_frmMain)) container.Controls.Add(m_frmMain);
                m_frmMain.BringToFront();
                m_frmMain.Show();
                ((frmFenrizoUpdate)m_frmMain).RefreshWeb();
            }
            return true;
        }

        public override bool ShellEvent(EventName eventName)
        {
            // Parameters are re-read first, so InNavione passes the current linkDeviceId.
            base.ShellEvent(eventName);
            getParameter();
            switch (eventName)
            {
                case EventName.InNavione:
                    if (m_frmMain != null) ((frmFenrizoUpdate)m_frmMain).InNavione(eventName, Common.linkDeviceId);
                    break;
                case EventName.OutNavione:
                case EventName.DEVICEREFRESH:
                    // The reset must come before the call, so the form receives 0.
                    Common.linkDeviceId = 0;
                    if (m_frmMain != null) ((frmFenrizoUpdate)m_frmMain).InNavione(eventName, Common.linkDeviceId);
                    break;
            }
            return true;
        }
    }
}
