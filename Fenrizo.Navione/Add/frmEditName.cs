/*
 * Declares callback signatures for editing or deleting named items, and a modal dialog that asks
 * for one new name. A caller can prefill EditName and set otherName to the names already taken,
 * then read the DialogResult. OK is set only after the trimmed text is found non-empty and absent
 * from otherName. Every other way out leaves the result as Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Fenrizo.Navione.Baseinfo;
using Fenrizo.Base.FileOperation.ParaInfo;
using GarsaVex.Control;

namespace Fenrizo.Navione.Add
{
    /// <summary>
    /// The cancel flag is passed by ref, so a handler's assignment is visible to the code that
    /// raised the event.
    /// </summary>
    public delegate void EventEditStartHandler(string name, opType opType, ref bool cancel);
    public delegate void EventAddEditHandler(string name, opType opType, AddrParams.AddrInfo item);
    public delegate void EventHisEditHandler(string name, opType opType, HisTrackParams.HisTrackInfo item);
    public delegate void EventRPPEditHandler(string name, opType opType, RPParams.planInfo item);
    public delegate void EventCameraEditHandler(string name, opType opType, CustomCamera.CameraItem item);
    public enum opType
    {
        edit,   //修改
        del     //删除
    }

    public class frmEditName : NaviForm
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbName;

        private string _title = "";
        /// <summary>
        /// Starts empty, so until a caller assigns it only the empty-name check in btnOk_Click has
        /// any effect.
        /// </summary>
        private List<string> _otherName = new List<string>();

        public string title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string EditName
        {
            // Reads and writes the text box directly, so assigning before the dialog is shown
            // prefills the field.
            get { return tbName.Text; }
            set { tbName.Text = value;}
        }
        public List<string> otherName
        {
            get { return _otherName; }
            set { _otherName = value; }
        }

        public frmEditName()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The designer code creates no components, so components stays null and only the base
        /// disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// tbName is multiline with the default AcceptsReturn of false, so Enter triggers
        /// AcceptButton (btnOk) rather than adding a line. Escape triggers CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmEditName));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOk.BackgroundImage")));
            this.btnOk.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnOk.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOk.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(42, 108, 47);
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOk.ForeColor = System.Drawing.Color.FromArgb(42, 108, 47);
            this.btnOk.Location = new System.Drawing.Point(63, 155);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(70, 24);
            this.btnOk.TabIndex = 65;
            this.btnOk.Text = "确  定(&O)";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnCancel.BackgroundImage")));
            this.btnCancel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(42, 108, 47);
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.ForeColor = System.Drawing.Color.FromArgb(42, 108, 47);
            this.btnCancel.Location = new System.Drawing.Point(166, 155);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(70, 24);
            this.btnCancel.TabIndex = 66;
            this.btnCancel.Text = "取  消(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.FromArgb(237, 234, 238);
            this.label1.Location = new System.Drawing.Point(16, 76);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 67;
            this.label1.Text = "名  称：";
            // 
            // tbName
            // 
            this.tbName.Font = new System.Drawing.Font("宋体", 11F);
            this.tbName.Location = new System.Drawing.Point(63, 71);
            this.tbName.MaxLength = 40;
            this.tbName.Multiline = true;
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(178, 24);
            this.tbName.TabIndex = 68;
            this.tbName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbName_KeyDown);
            this.tbName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbName_KeyPress);
            this.tbName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbName_KeyUp);
            // 
            // frmEditName
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(292, 194);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.MaximizeBox = true;
            this.MinimizeBox = true;
            this.Name = "frmEditName";
            this.Text = "更改名称";
            this.Load += new System.EventHandler(this.frmEditName_Load);
            this.Controls.SetChildIndex(this.btnOk, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.tbName, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Rejects an empty name or one already in otherName. Both checks use the trimmed text, but
        /// EditName returns the text untrimmed.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (tbName.Text.Trim() == "")
            {
                OBDAREXMessageBox.Show("请输入名称", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            else
            {
                foreach (string s in otherName)
                {
                    // Exact, case-sensitive match; otherName should not include the name being
                    // edited, or keeping the same name is rejected.
                    if (tbName.Text.Trim() == s)
                    {
                        OBDAREXMessageBox.Show("出现重复名称！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                }
            }

            // Both failed checks return before this line, so the form stays open and the user can
            // correct the name.
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The designer already gives btnCancel the Cancel DialogResult, so this assignment
            // repeats what clicking the button would do anyway.
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        private void tbName_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void tbName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Backspace (8) stays allowed once the limit is reached; the limit uses
            // NavioneCommon.GetStrLength, not Text.Length. Pasted text bypasses this check.
            if (e.KeyChar != 8 && NavioneCommon.GetStrLength(tbName.Text) >= 40)
            {
                e.Handled = true;
            }
        }

        private void tbName_KeyUp(object sender, KeyEventArgs e)
        {

        }

        private void frmEditName_Load(object sender, EventArgs e)
        {
            // Set at load time, so it overrides MinimizeBox = true from the designer.
            MinimizeBox = false;
        }
    }
}
