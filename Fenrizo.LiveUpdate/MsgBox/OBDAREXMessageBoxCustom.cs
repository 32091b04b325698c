/*
 * Shows a modal message dialog with one or two buttons, optionally with an image, and returns the
 * result the dialog records. Every public Shows overload builds a frmMessages with its button
 * texts, styles or image and hands it to FormShow, which restores and centres the dialog over the
 * shared mainForm, sets the text and caption, then shows it modally. When the given control needs
 * invoking, each overload calls itself again on that control's thread and passes the result back.
 * Callers may set the static mainForm, leftWidth and topHeight first so that later dialogs use
 * them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Fenrizo.LiveUpdate.MsgBox
{
    public static class OBDAREXMessageBoxCustom
    {
        /// <summary>
        /// leftWidth and topHeight are added to the width and height gaps before halving, so each
        /// one moves the dialog by half its value.
        /// </summary>
        public static int leftWidth;
        public static int topHeight;
        /// <summary>
        /// When this is null, FormShow neither restores nor positions anything, and the dialog
        /// keeps its own default location.
        /// </summary>
        public static Form mainForm;

        private static MsgResult FormShow(String text, String caption, Control con, frmMessages frm)
        {
            // Restoring the main form first means the centring below uses its normal-state size
            // and location.
            if (mainForm != null && mainForm.WindowState != FormWindowState.Normal)
                mainForm.WindowState = FormWindowState.Normal;

            // Integer centring, for example mainForm 800x600 at (100,50), dialog 400x200 and both
            // offsets 0 give X = (800-400+0)/2+100 = 300 and Y = (600-200+0)/2+50-2 = 248.
            if (mainForm != null)
                frm.Location = new Point((mainForm.Width - frm.Width + leftWidth) / 2 + mainForm.Location.X, (mainForm.Height - frm.Height + topHeight) / 2 + mainForm.Location.Y - 2);
            frm.MsgText = text;
            frm.MsgCaption = caption;

            // ShowDialog blocks until the dialog closes, so Result is read only after the user has
            // answered.
            frm.ShowDialog(con);
            return frm.Result;
        }

        public static MsgResult Shows(String text, String caption, String buttionSenderText)
        {
            // A null control skips the Invoke check and shows the dialog with no owner control.
            return Shows(text, caption, buttionSenderText, null);
        }

        public static MsgResult Shows(String text, String caption, String buttionSenderText, Control con)
        {
            // Control.Invoke runs the delegate synchronously on the control's thread, so msgResult
            // is assigned before it is returned; the recursive call then finds InvokeRequired
            // false and takes the else branch.
            if (con != null && con.InvokeRequired)
            {
                MsgResult msgResult = MsgResult.None;
                con.Invoke(new MethodInvoker(() =>
                    {
                        msgResult = Shows(text, caption, buttionSenderText, con);
                    }));
                return msgResult;
            }
            else
            {
                // Single-button overloads without a style argument default the button to
                // MsgButtonsStyle.GreenButton.
                frmMessages frm = new frmMessages(buttionSenderText, MsgButtonsStyle.GreenButton);
                return FormShow(text, caption, con, frm);
            }
        }


        public static MsgResult Shows(String text, String caption, String buttionSenderText, MsgButtonsStyle buttonColor, Control con)
        {
            if (con != null && con.InvokeRequired)
            {
                MsgResult msgResult = MsgResult.None;
                con.Invoke(new MethodInvoker(() =>
                    {
                        msgResult = Shows(text, caption, buttionSenderText, buttonColor, con);
                    }));
                return msgResult;
            }
            else
            {
                frmMessages frm = new frmMessages(buttionSenderText, buttonColor);
                return FormShow(text, caption, con, frm);
            }
        }


        public static MsgResult Shows(String text, String caption, String buttionLeftText, String buttionRightText, Control con)
        {
            if (con != null && con.InvokeRequired)
            {
                MsgResult msgResult = MsgResult.None;
                con.Invoke(new MethodInvoker(() =>
                    {
                        msgResult = Shows(text, caption, buttionLeftText, buttionRightText, con);
                    }));
                return msgResult;
            }
            else
            {
                // With no styles given, the left button gets GreenButton and the right button gets
                // MsgButtonsStyle.None.
                frmMessages frm = new frmMessages(buttionLeftText, MsgButtonsStyle.GreenButton, buttionRightText, MsgButtonsStyle.None);
                return FormShow(text, caption, con, frm);
            }
        }


        public static MsgResult Shows(String text, String caption, String buttionLeftText, MsgButtonsStyle buttonLeftColor, String buttionRightText, MsgButtonsStyle buttonRightColor, Control con)
        {
            if (con != null && con.InvokeRequired)
            {
                MsgResult msgResult = MsgResult.None;
                con.Invoke(new MethodInvoker(() =>
                    {
                        msgResult = Shows(text, caption, buttionLeftText, buttonLeftColor, buttionRightText, buttonRightColor, con);
                    }));
                return msgResult;
            }
            else
            {
                frmMessages frm = new frmMessages(buttionLeftText, buttonLeftColor, buttionRightText, buttonRightColor);
                return FormShow(text, caption, con, frm);
            }
        }

        #region wwwwwww



        /// <summary>
        /// The image overloads follow the same pattern but pass the MsgImage as the first
        /// constructor argument.
        /// </summary>
        public static MsgResult Shows(String text, String caption, MsgImage image, String buttonSenderText, Control con)
        {
            if (con != null && con.InvokeRequired)
            {
                MsgResult msgResult = MsgResult.None;
                con.Invoke(new MethodInvoker(() =>
                    {
                        msgResult = Shows(text, caption, image, buttonSenderText, con);
                    }));
                return msgResult;
            }
            else
            {
                frmMessages frm = new frmMessages(image, buttonSenderText, MsgButtonsStyle.GreenButton);
                return FormShow(text, caption, con, frm);
            }
        }


        public static MsgResult Shows(String text, String caption, MsgImage image, String buttonSenderText, MsgButtonsStyle buttonColor, Control con)
        {
            if (con != null && con.InvokeRequired)
            {
                MsgResult msgResult = MsgResult.None;
                con.Invoke(new MethodInvoker(() =>
                {
                    msgResult = Shows(text, caption, image, buttonSenderText, buttonColor, con);
                }));
                return msgResult;
            }
            else
            {
                frmMessages frm = new frmMessages(image, buttonSenderText, buttonColor);
                return FormShow(text, caption, con, frm);
            }
        }

        #endregion
    }

}
