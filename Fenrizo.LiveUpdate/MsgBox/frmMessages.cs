/*
 * Borderless message form with a title bar, message text, an optional picture and one or two
 * clickable controls added at run time. Each constructor runs InitializeComponent, then calls
 * CreateControl once per choice, which builds a plain label or a green image button and stores in
 * its Tag the MsgResult it stands for. Clicking any of these parses the Tag back into Result and
 * closes the form, so callers read Result afterwards. MsgText and MsgCaption write straight into
 * the designer labels, so they only work after the constructor has run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Fenrizo.LiveUpdate.Properties;

namespace Fenrizo.LiveUpdate.MsgBox
{
    /// <summary>
    /// 显示消息并返回结果
    /// </summary>
    public partial class frmMessages : Form
    {
        #region Properties
        /// <summary>
        /// 内容
        /// </summary>
        private string _MsgText;
        public string MsgText
        {
            get { return _MsgText; }
            set 
            {
                _MsgText = value; 
                // lblMsg is AutoSize, so its width follows this text, and the Load handler centres
                // the label from that width.
                lblMsg.Text = _MsgText; 
            }
        }
        /// <summary>
        /// 标题
        /// </summary>
        private string _MsgCaption;
        public string MsgCaption
        {
            get { return _MsgCaption; }
            set 
            {
                _MsgCaption = value; 
                // lblTitle sits inside the grey top panel, so the caption shows as the heading
                // bar.
                lblTitle.Text = _MsgCaption; 
            }
        }
        /// <summary>
        /// 结果
        /// </summary>
        private MsgResult _Result;
        /// <summary>
        /// Set only by btn_Click; if the form closes any other way, it keeps its initial value.
        /// </summary>
        public MsgResult Result
        {
            get { return _Result; }
            set { _Result = value; }
        }
        #endregion

        #region Construct
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="btnSenderText"></param>
        /// <param name="MsgSenderStyle"></param>
        public frmMessages(string btnSenderText, MsgButtonsStyle MsgSenderStyle)
        {
            InitializeComponent();
            // A single choice is tagged MsgResult.None, which CreateBtn and CreateLbl place in the
            // left slot.
            CreateControl(btnSenderText, MsgSenderStyle, MsgResult.None);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="btnLeftText"></param>
        /// <param name="MsgLeftStyle"></param>
        /// <param name="btnRightText"></param>
        /// <param name="MsgRightStyle"></param>
        public frmMessages(string btnLeftText, MsgButtonsStyle MsgLeftStyle,
                        string btnRightText, MsgButtonsStyle MsgRightStyle)
        {
            InitializeComponent();
            // Left is placed at x 165 and Right at x 295; their tags let the caller tell which one
            // was clicked.
            CreateControl(btnLeftText, MsgLeftStyle, MsgResult.Left);
            CreateControl(btnRightText, MsgRightStyle, MsgResult.Right);
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="image"></param>
        /// <param name="btnSenderText"></param>
        /// <param name="MsgSenderStyle"></param>
        public frmMessages(MsgImage image, string btnSenderText, MsgButtonsStyle MsgSenderStyle)
        {
            InitializeComponent();
            // The picture is the resource named after the image (msg_Error, msg_OK, ...).
            picImage.BackgroundImage = (System.Drawing.Image)Resources.ResourceManager.GetObject("msg_" + image);
            CreateControl(btnSenderText, MsgSenderStyle, MsgResult.None);
        }
        /// <summary>
        /// 动态创建按钮
        /// </summary>
        /// <param name="btnText"></param>
        /// <param name="MsgSenderStyle"></param>
        /// <param name="result"></param>
        private void CreateControl(string btnText, MsgButtonsStyle MsgSenderStyle, MsgResult result)
        {
            // Only None (a plain label) and GreenButton are handled; any other style adds no
            // control for that choice.
            switch (MsgSenderStyle)
            {
                case MsgButtonsStyle.None:
                    CreateLbl(btnText, result);
                    break;
                case MsgButtonsStyle.GreenButton:
                    CreateBtn(btnText, result);
                    break;
            }
        }
        /// <summary>
        /// 创建按钮
        /// </summary>
        /// <param name="text"></param>
        /// <param name="result"></param>
        private void CreateBtn(string text, MsgResult result)
        {
            Button btn = new Button();
            // btn_Click turns this tag back into Result.
            btn.Tag = result;
            btn.BackgroundImage = Resources.msg_green;
            btn.BackgroundImageLayout = ImageLayout.Stretch;
            btn.Cursor = Cursors.Hand;
            btn.FlatAppearance.BorderSize = 0;
            btn.FlatStyle = FlatStyle.Flat;
            btn.Font = new System.Drawing.Font("微软雅黑", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            btn.ForeColor = System.Drawing.Color.White;
            btn.Name = "btnOk";
            btn.Size = new System.Drawing.Size(107, 37);
            btn.TabIndex = 0;
            btn.TabStop = false;
            btn.Text = text;
            btn.UseVisualStyleBackColor = true;
            // None and Left share the position (165, 216); Right is 130 pixels further right, at
            // (295, 216).
            switch (result)
            {
                case MsgResult.None:
                    btn.Location = new System.Drawing.Point(165,216);
                    break;
                case MsgResult.Left:
                    btn.Location = new System.Drawing.Point(165, 216);
                    break;
                case MsgResult.Right:
                    btn.Location = new System.Drawing.Point(295, 216);
                    break;
            }
            btn.Click += new EventHandler(btn_Click);
            this.Controls.Add(btn);
        }

        /// <summary>
        /// 创建文本
        /// </summary>
        /// <param name="text"></param>
        /// <param name="result"></param>
        private void CreateLbl(string text, MsgResult result)
        {
            Label lbl = new Label();
            lbl.Tag = result;
            lbl.AutoSize = true;
            lbl.BackColor = System.Drawing.Color.Transparent;
            lbl.Cursor = Cursors.Hand;
            lbl.Font = new System.Drawing.Font("微软雅黑", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel,((byte)(134)));
            lbl.ForeColor = System.Drawing.Color.FromArgb(105, 107, 128);
            lbl.Name = "lblCanel";
            lbl.Size = new System.Drawing.Size(46, 24);
            lbl.TabIndex = 86;
            lbl.Text = text;
            // Labels sit 10 pixels lower than buttons (y 226 against 216) and use the same x
            // slots: 165 for None and Left, 295 for Right.
            switch (result)
            {
                case MsgResult.None:
                    lbl.Location = new System.Drawing.Point(165, 226);
                    break;
                case MsgResult.Left:
                    lbl.Location = new System.Drawing.Point(165, 226);
                    break;
                case MsgResult.Right:
                    lbl.Location = new System.Drawing.Point(295, 226);
                    break;
            }
            // Labels share the button handler, so a text choice closes the form just as a button
            // does.
            lbl.Click += new EventHandler(btn_Click);
            this.Controls.Add(lbl);
        }
        #endregion
        #region Events
        void btn_Click(object sender, EventArgs e)
        {
            // The test is on the exact runtime type name, so only the plain Label and Button
            // created here match; for any other sender Result is left as it was, but the form
            // still closes.
            if (sender.GetType().Name == "Label")
            {
                Label lbl = (Label)sender;
                // Tag holds a MsgResult; ToString and Enum.Parse give back the same value, e.g.
                // MsgResult.Right becomes "Right" and parses to Right.
                Result = (MsgResult)Enum.Parse(typeof(MsgResult), lbl.Tag.ToString());
            }
            else if (sender.GetType().Name == "Button")
            {
                Button btn = (Button)sender;
                Result = (MsgResult)Enum.Parse(typeof(MsgResult), btn.Tag.ToString());
            }
            this.Close();
        }

        private void frmMessages_Load(object sender, EventArgs e)
        {
            lblMsg.Focus();
            // The background image is set here rather than in the designer, and is stretched over
            // the whole form.
            this.BackgroundImage = Resources.msg_BackGroup;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            // Centres the message label horizontally: with the designer sizes, form width 437 and
            // label width 55, Left becomes (437 - 55) / 2 = 191. Because this runs on Load, after
            // MsgText has been set, the width reflects the final text.
            lblMsg.Left = (this.Width - lblMsg.Width) / 2;
        }

        /// <summary>
        /// 新增标题换行
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string ValueLengthFormat(string value)
        {
            return value;
        }
        #endregion

    }
}
