/*
 * Carries the pieces UpdateUrlFactory.GetReqURL combines into a request: control name, cmd value,
 * extra query text, whether to send device details, and the setup status that selects the error
 * and ReductionEnd fields. Callers either set properties after the parameterless constructor, as
 * the status switch does, or pass them to the second constructor, as Order does.
 */
using Fenrizo.Base.Update.Task;

namespace Fenrizo.Base.Update
{
    public class UrlParameters
    {
        //构造方法
        public UrlParameters() { }
        /// <summary>
        /// Defaults here match the field initializers. A call with no arguments binds to the
        /// parameterless constructor, which C# prefers over one whose parameters are all optional.
        /// </summary>
        public UrlParameters(string ctrl = "navigator", bool needNavi = false, string cmdPara = "", string urlPara = "",EnumSetupStatus _setupStatus=EnumSetupStatus.None)
        {
            m_ctrl = ctrl;
            m_cmdPara = cmdPara;
            m_urlPara = urlPara;
            m_IsNeedNaviInfo = needNavi;
            this._SetupStatus = _setupStatus;
        }

        /// <summary>
        /// Has no initializer, so the parameterless constructor leaves it at the enum's zero value.
        /// </summary>
        private EnumSetupStatus _SetupStatus;

        private string m_UrlHead = "";
        public string UrlHead
        {
            get { return m_UrlHead; }
            set { m_UrlHead = value; }
        }
        private string m_ctrl = "navigator";
        public string Ctrl
        {
            get { return m_ctrl; }
            set { m_ctrl = value; }
        }
        private string m_cmdPara = "";
        public string CmdPara
        {
            get { return m_cmdPara; }
            set { m_cmdPara = value; }
        }
        private string m_urlPara = "";
        public string UrlPara
        {
            get { return m_urlPara; }
            set { m_urlPara = value; }
        }
        private bool m_IsNeedNaviInfo = false;
        public bool IsNeedNaviInfo
        {
            get { return m_IsNeedNaviInfo; }
            set { m_IsNeedNaviInfo = value; }
        }


        public EnumSetupStatus SetupStatus
        {
            get { return _SetupStatus; }
            set { _SetupStatus = value; }
        }
    }
}
