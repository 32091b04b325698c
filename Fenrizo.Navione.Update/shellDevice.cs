/*
 * Hosts the frmDevice update form inside the shell framework. getParameter turns the shell's
 * parameter collection into an UpdateTransferParameters object. Shell calls it, then either builds
 * the form once, relaying its events to this shell's own subscribers, or reuses the existing form,
 * and in both cases hands it the fresh parameters. The form reference is cleared when the form is
 * disposed, so the next Shell call builds a new one. StopAllTask, RefreshWeb and ShellEvent
 * forward commands to that form.
 */
using System;
using Fenrizo.Base.Model.OBDAREXShell;
using System.Windows.Forms;
using Fenrizo.Base.Update;
using Fenrizo.Base.Update.Task;
using Fenrizo.Navione.Update;

namespace Fenrizo.Navione.MyNavi
{
    public class shellFenrizoDevice : ShellInterface
    {
        public override event EventComponentEvent onComponentEvent;

        public override event EventGotoModule onGotoModule;
        protected UpdateTransferParameters _updateParameters;



        protected override void Init()
        {

        }

        public override void getParameter()
        {
            // A new object is created on each call, so its constructor defaults act as fallbacks:
            // an empty urlHead or UrlApiHead keeps the default string, and a linkdeviceid of 0
            // keeps the default linkDeviceId.
            _updateParameters = new UpdateTransferParameters();
            _updateParameters.UrlHead = (!string.IsNullOrEmpty(this.parameterToString("urlHead", _parameters)) ? this.parameterToString("urlHead", _parameters) : _updateParameters.UrlHead);
            _updateParameters.UrlApiHead = (!string.IsNullOrEmpty(this.parameterToString("UrlApiHead", _parameters)) ? this.parameterToString("UrlApiHead", _parameters) : _updateParameters.UrlApiHead);
            _updateParameters.linkDeviceId = (this.parameterToInt("linkdeviceid", _parameters) != 0 ? this.parameterToInt("linkdeviceid", _parameters) : _updateParameters.linkDeviceId);

            // The as casts leave DevItem or CurrUser null when the stored object has another type.
            // frmMain passes the device as linkNavi (its reader) and the user as userid, key and username.
            if (_parameters != null && _parameters["devitem"] != null)
            {
                _updateParameters.DevItem = _parameters["devitem"] as GarsaVex.NaviOneDetector.NavioneInfo;
            }
            else if (_parameters != null && _parameters["linknavi"] is GarsaVex.Navione.readBase)
            {
                _updateParameters.DevItem = ((GarsaVex.Navione.readBase)_parameters["linknavi"]).NaviDevice;
            }
            // A ready UserInfo stored under user takes precedence; otherwise one is built from the
            // separate userid, key and username strings.
            if (_parameters != null && _parameters["user"] != null)
            {
                _updateParameters.CurrUser = _parameters["user"] as Fenrizo.Base.SeviceProxy.UserInfo;
            }
            else
            {
                _updateParameters.CurrUser = new Fenrizo.Base.SeviceProxy.UserInfo { uid = this.parameterToString("userid", _parameters), ukey = this.parameterToString("key", _parameters), username = this.parameterToString("username", _parameters) };
            }
        }

        public void StopAllTask()
        {
            // The check matches the exact runtime type name, so the call is forwarded only when
            // the hosted form is a frmDevice; otherwise nothing happens.
            if (this.m_frmMain != null)
                if (this.m_frmMain.GetType().ToString() == "Fenrizo.Navione.Update.frmDevice")
                    ((frmDevice)this.m_frmMain).StopAllTask();
        }

        public void RefreshWeb(int status)
        {
            if (this.m_frmMain != null)
                if (this.m_frmMain.GetType().ToString() == "Fenrizo.Navione.Update.frmDevice")
                {
                    // The integer is converted through its decimal string, and Enum.Parse accepts
                    // a numeric string and yields that value, so 1001 becomes
                    // (EnumSetupStatus)1001 whether or not it names a member.
                    EnumSetupStatus status2 = (EnumSetupStatus)Enum.Parse(typeof(EnumSetupStatus), status.ToString());
                    ((frmDevice)this.m_frmMain).RefreshWeb(status2);
                }
        }

        public override bool Shell(Control container)
        {
            // Returns before touching the form if the base shell setup fails.
            if (base.Shell(container) == false) return false;

            // Parameters are reread on every call so that a reused form also gets the current
            // values.
            getParameter();
            if (this.m_frmMain == null)
            {
                frmDevice form = new frmDevice();
                // The form's events are relayed to this shell's subscribers, with a null check
                // because there may be none.
                form.onGotoModule += (name, parameters) => { if (onGotoModule != null) onGotoModule(name, parameters); };
                form.onComponentEvent += (name, parameters, status) => { if (onComponentEvent != null) onComponentEvent(name, parameters, status); };
                this.m_frmMain = form;
                // Clearing the reference on dispose makes the next Shell call create a new form
                // instead of reusing a disposed one.
                this.m_frmMain.Disposed += new EventHandler(m_frmMain_Disposed);

                // A form can be added to another control's Controls only when it is not top-level,
                // so it is top-level only when it is shown on its own as a modal dialog.
                this.m_frmMain.TopLevel = (container == null);
                this.m_frmMain.Dock = DockStyle.Fill;

                if (this.parameterToString("name", _parameters) != "") this.m_frmMain.Name = this.parameterToString("name", _parameters);
                this.m_frmMain.Tag = "UpdateControl";
                ((frmDevice)this.m_frmMain)._UpdateParameters = this._updateParameters;
                if (container != null)
                {
                    container.Controls.Add(this.m_frmMain);
                    this.m_frmMain.BringToFront();
                    this.m_frmMain.Show();
                }
                else
                {
                    // ShowDialog blocks this call until the dialog is closed.
                    this.m_frmMain.ShowDialog();
                }

            }
            else
            {
                ((frmDevice)this.m_frmMain)._UpdateParameters = this._updateParameters;
                if (container != null)
                {
                    // The form is added only when it is not already inside this container.
                    if (!container.Contains(this.m_frmMain))
                    {
                        container.Controls.Add(this.m_frmMain);
                    }
                    this.m_frmMain.BringToFront();
                    this.m_frmMain.Show();
                }
                else
                {
                    this.m_frmMain.ShowDialog();
                }
                // After an existing form is shown again, it is refreshed with status value 1001; a
                // newly created form does not get this call.
                EnumSetupStatus status = (EnumSetupStatus)1001;
                ((frmDevice)this.m_frmMain).RefreshWeb(status);
            }

            return true;
        }

        private void m_frmMain_Disposed(object sender, EventArgs e)
        {
            this.m_frmMain = null;
        }

        public override bool ShellEvent(EventName eventName)
        {
            base.ShellEvent(eventName);

            switch (eventName)
            {
                // InNavione and LOGIN reread the parameters so that the form receives the current
                // linkdeviceid.
                case EventName.InNavione:
                case EventName.LOGIN:
                    getParameter();
                    ((frmDevice)this.m_frmMain).InNavione(eventName, _updateParameters.linkDeviceId);
                    break;
                case EventName.OutNavione:
                case EventName.DEVICEREFRESH:
                    // OutNavione and DEVICEREFRESH reset the device id to 0 before notifying the
                    // form.
                    _updateParameters.linkDeviceId = 0;
                    ((frmDevice)this.m_frmMain).InNavione(eventName, _updateParameters.linkDeviceId);
                    break;
            }
            // Returns true for every event, including those the switch does not handle.
            return true;
        }
    }
}
