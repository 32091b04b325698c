using System.Windows.Forms;
using Fenrizo.Navione.NaviFile.Algorithm;
using Fenrizo.Navione.Baseinfo;
namespace Fenrizo.Navione.Update
{
    public class shellUpdate : ShellInterface
    {
        public override event EventComponentEvent onComponentEvent;
        public override event EventGotoModule onGotoModule;
        protected override void Init()
        {
            parameterKey = new string[] {
                "urlhead",
                "urlapihead",
                "key",
                "linkdeviceId",
                "addressbookfilepath",
                "historyroutefilepath",
                "version"
            };
        }
        //获取启动参数
        public override void getParameter()
        {
            // Each setting is replaced only when the lookup returns a non-empty string, so a
            // missing or blank parameter keeps the value already held in Common.
            Common.UrlHead = parameterToString("urlHead", _parameters) != "" ? parameterToString("urlHead", _parameters) : Common.UrlHead;
            Common.UrlApiHead = parameterToString("UrlApiHead", _parameters) != "" ? parameterToString("UrlApiHead", _parameters) : Common.UrlApiHead;
            Common.Key = parameterToString("Key", _parameters) != "" ? parameterToString("Key", _parameters) : Common.Key;
            // Numeric settings use zero as "not supplied": a parameter of 0 cannot clear an
            // existing UserId or linkDeviceId.
            Common.UserId = parameterToInt("userid", _parameters) != 0 ? parameterToInt("userid", _parameters) : Common.UserId;
            Common.ver = parameterToString("version", _parameters) != "" ? parameterToString("version", _parameters) : Common.ver;
            Common.linkDeviceId = parameterToInt("linkDeviceId", _parameters) != 0 ? parameterToInt("linkDeviceId", _parameters) : Common.linkDeviceId;
            Common.AddressBookFilePath = parameterToString("AddressBookFilePath", _parameters) != "" ? parameterToString("AddressBookFilePath", _parameters) : Common.AddressBookFilePath;
            Common.HistoryRouteFilePath = parameterToString("HistoryRouteFilePath", _parameters) != "" ? parameterToString("HistoryRouteFilePath", _parameters) : Common.HistoryRouteFilePath;
        }
        public override bool Shell(Control container)
        {
            if (!base.Shell(container)) { return false; }

            getParameter();

            // The window is created once; later Shell calls only re-read parameters and never
            // re-show it.
            if (m_frmMain == null)
            {
                m_frmMain = new frmMain();
                // A Form must be non-top-level before it can be added to another control's
                // Controls collection.
                m_frmMain.TopLevel = false;
                m_frmMain.Dock = DockStyle.Fill;
                if (container != null)
                {
                    container.Controls.Add(m_frmMain);
                    m_frmMain.Show();
                }
                else
                {
                    // With no container the dialog blocks here until closed, and Shell returns
                    // only afterwards.
                    m_frmMain.ShowDialog();
                }
            }
            return true;
        }

        public override bool ShellEvent(EventName eventName)
        {
            base.ShellEvent(eventName);
            // Parameters are re-read on every event so a changed linkDeviceId reaches the window
            // before InNavione is called.
            getParameter();
            switch (eventName)
            {
                case EventName.InNavione:
                    ((frmMain)m_frmMain).InNavione(Common.linkDeviceId);
                    break;
                case EventName.ExitNavione:
                    // Disconnect clears the linked device before notifying the window, so
                    // InNavione receives 0 rather than the last device id.
                    Common.linkDeviceId = 0;
                    ((frmMain)m_frmMain).InNavione(Common.linkDeviceId);
                    break;
            }
            return true;
        }
    }
}
