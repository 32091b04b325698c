/*
 * Declares delegate signatures for actions that change WinForms controls and forms (image, text,
 * visibility, enabled state, window state), plus a parameterless login callback and a
 * module-navigation callback.
 */
using GarsaVex.Down;
using System.Windows.Forms;
using System.Drawing;

namespace Fenrizo.Base.Core
{
    public delegate void  EventUserLogin(); 
    public delegate void SetPictureBoxImageHandler(PictureBox pic, Image img);
    public delegate void GotoModuleHandler(string ModuleName,bool visible, bool remove);
    public delegate void SetControlTextHandler(Control ctl,string text);
    public delegate void SetControlVisibleHandler(Control ctl,bool visible);
    public delegate void SetControlEnabledHandler(Control ctl, bool Enabled);
    public delegate void SetFormWindowStateHandler(Form frm, FormWindowState frmWS);
}
