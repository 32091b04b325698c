/*
 * Adapts the backup module to the host shell. Init declares the parameter keys the module accepts.
 * Shell copies the host's parameters into Common, then creates frmBack only once, either embedded
 * in the given container or as a modal dialog. ShellEvent refreshes the parameters on login and
 * updates the device link flags on the form. m_frmMain is cleared when the form is disposed, so
 * the next Shell call builds a new form.
 */
using System;
using System.Windows.Forms;
using Fenrizo.Navione.Back;
using Fenrizo.Navione.Baseinfo;
using Fenrizo.Base.Model.OBDAREXShell;
using Fenrizo.Navione.Add;

namespace Fenrizo.Navione.Back
{
    public class shellBack : ShellInterface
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

        /// <summary>
        /// Resetting to null lets Shell's null check create a new form after the old one has been
        /// disposed.
        /// </summary>
        private void m_frmMain_Disposed(object sender, EventArgs e)
        {
            m_frmMain = null;
        }
        /// <summary>
        /// 得到参数
        /// </summary>
        public override void getParameter()
        {
            // Each setting is overwritten only when its parameter is non-empty, so values from
            // earlier calls persist. For example, with no "server" parameter, Server keeps its
            // previous value or the default "navione".
            Common.UrlHead = this.parameterToString("urlHead", _parameters) != ""
                               ? this.parameterToString("urlHead", _parameters)
                               : Common.UrlHead;
            Common.UrlApiHead = this.parameterToString("UrlApiHead", _parameters) != ""
                               ? this.parameterToString("UrlApiHead", _parameters)
                               : Common.UrlApiHead;
            Common.Key = this.parameterToString("Key", _parameters) != ""
                               ? this.parameterToString("Key", _parameters)
                               : Common.Key;
            Common.linkDeviceId = this.parameterToString("linkDeviceId", _parameters) != ""
                               ? this.parameterToString("linkDeviceId", _parameters)
                               : Common.linkDeviceId;
            Common.version = this.parameterToString("version", _parameters) != ""
                               ? this.parameterToString("version", _parameters)
                               : Common.version;
            Common.Server = this.parameterToString("server", _parameters) != ""
                               ? this.parameterToString("server", _parameters)
                               : Common.Server;
            Common.UserId = this.parameterToString("userid", _parameters) != ""
                               ? this.parameterToString("userid", _parameters)
                               : Common.UserId;
            Common.Programpath = this.parameterToString("programpath", _parameters) != ""
                               ? this.parameterToString("programpath", _parameters)
                               : Common.Programpath;
        }
        /// <summary>
        /// 模块加载
        /// </summary>
        public override bool Shell(Control container)
        {
            // When the base call fails, the method returns before any parameters are read or any
            // form is created.
            if (!base.Shell(container))
                return false;
            //得到参数
            this.getParameter();
            // While the form exists, later Shell calls only refresh the parameters and do not
            // rebuild or re-show the form.
            if (m_frmMain == null)
            {
                m_frmMain = new frmBack();
                m_frmMain.Disposed += new EventHandler(this.m_frmMain_Disposed);
                m_frmMain.TopLevel = false;
                m_frmMain.Dock = DockStyle.Fill;
                if (this.parameterToString("name", this._parameters) != "")
                    m_frmMain.Name = this.parameterToString("name", this._parameters);
                if (container != null)
                {
                    container.Controls.Add(m_frmMain);
                    m_frmMain.BringToFront();
                    m_frmMain.Show();
                }
                else
                {
                    // Without a container, the form is shown modally, so Shell blocks until the
                    // dialog closes and only then returns true.
                    m_frmMain.TopLevel = true;
                    m_frmMain.ShowDialog();

                }
            }

            return true;
        }

        public override bool ShellEvent(EventName eventName)
        {
            base.ShellEvent(eventName);
            switch (eventName)
            {
                case EventName.EventName_Login:
                    // Parameters are re-read first so that InNavione marks the device whose id
                    // came with the login.
                    this.getParameter();
                    ((frmBack)m_frmMain).InNavione(Common.linkDeviceId);
                    break;
                case EventName.EventName_LogOut:
                    // The id is cleared before calling InNavione(""), which then clears the link
                    // flag on every device control.
                    Common.linkDeviceId = "";
                    ((frmBack)m_frmMain).InNavione("");
                    break;
            }
            // Returns true whatever base.ShellEvent returned.
            return true;
        }

    }
}
