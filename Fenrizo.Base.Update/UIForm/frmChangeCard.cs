/*
 * Builds a small dialog in code that lists removable disks other than the one holding localPath,
 * and lets the user pick one with enough free space. LoadCards fills the combo box on Load and on
 * each refresh, keeping the DiskInfo list in the same order so the selected index maps back to a
 * disk. OK checks free space against needSize, then sets NewNaviPath and NewNeedSize and closes
 * with DialogResult.OK. Cancel closes with DialogResult.Cancel.
 */
namespace Fenrizo.Base.Update.UIForm
{
    using Fenrizo.Base.FileOperation.Util;
    using GarsaVex.Control;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// 换卡升级：存储卡空间不足时，选择插入的更大容量存储卡。
    /// DialogResult OK 时 NewNaviPath 为新卡根目录，NewNeedSize 为新卡容量（GB）。
    /// </summary>
    public class frmChangeCard : NaviForm
    {
        /// <summary>
        /// Required space in GB, compared against each card's free space after conversion to GB.
        /// </summary>
        private readonly double needSize;
        private readonly string localPath;
        private readonly Label lblMsg = new Label();
        private readonly ComboBox cboCard = new ComboBox();
        private readonly Button btnRefresh = new Button();
        private readonly Button btnOk = new Button();
        private readonly Button btnCancel = new Button();
        /// <summary>
        /// Kept parallel to cboCard.Items: item i describes cards[i].
        /// </summary>
        private List<DiskInfo> cards = new List<DiskInfo>();

        public frmChangeCard(bool notLocalCheck, double needSize, double freeSize, string localPath)
        {
            this.needSize = needSize;
            this.localPath = localPath;
            Text = "换卡升级";
            ClientSize = new Size(320, 150);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            lblMsg.SetBounds(12, 12, 296, 48);
            // freeSize shows three decimals and needSize its default text; for example, 1.23456
            // and 4 display as 1.235G and 4G.
            lblMsg.Text = "当前存储卡可用空间" + freeSize.ToString("0.000") + "G，升级需要" + needSize + "G。\r\n请插入更大容量的存储卡，然后选择它：";
            cboCard.SetBounds(12, 66, 210, 21);
            cboCard.DropDownStyle = ComboBoxStyle.DropDownList;
            btnRefresh.SetBounds(232, 65, 76, 23);
            btnRefresh.Text = "刷 新";
            btnRefresh.Click += (s, e) => LoadCards();
            btnOk.SetBounds(148, 112, 76, 25);
            btnOk.Text = "确 定";
            btnOk.Click += btnOk_Click;
            btnCancel.SetBounds(232, 112, 76, 25);
            btnCancel.Text = "取 消";
            btnCancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
            Controls.AddRange(new Control[] { lblMsg, cboCard, btnRefresh, btnOk, btnCancel });
            // The list is filled when the form loads, so it shows the disks present as the dialog
            // opens.
            Load += (s, e) => LoadCards();
        }

        /// <summary>
        /// 新卡根目录
        /// </summary>
        public string NewNaviPath { get; private set; }

        /// <summary>
        /// 新卡容量（GB）
        /// </summary>
        public double NewNeedSize { get; private set; }

        private void LoadCards()
        {
            // A null localPath is passed as an empty string; an empty drive name turns off the
            // exclusion below.
            string current = DiskUtil.GetDriverName(localPath ?? "");
            // Drops disks whose name starts with the current drive name plus a colon, ignoring
            // case; for example, with current E, "e:\" is dropped and "F:\" kept.
            cards = DiskUtil.GetRemovableDiskInfo().FindAll(d => current == "" || !d.DiskName.StartsWith(current + ":", StringComparison.OrdinalIgnoreCase));
            cboCard.Items.Clear();
            foreach (DiskInfo card in cards)
                cboCard.Items.Add(card.DiskName + "  " + CommonUtil.FileSizeConvert(card.TotalFreeBytes, FileSizeUnit.Bytes, FileSizeUnit.GB).ToString("0.00") + "G可用");
            // The first card is preselected; with none, SelectedIndex stays -1 and OK shows the
            // no-card message.
            if (cboCard.Items.Count > 0) cboCard.SelectedIndex = 0;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (cboCard.SelectedIndex < 0)
            {
                OBDAREXMessageBox.Show("没有找到新的存储卡，请插入后刷新。", "换卡升级", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            DiskInfo card = cards[cboCard.SelectedIndex];
            // Free bytes are converted to GB before comparing; for example, with needSize 4, a
            // card with 3.9 GB free is refused and the dialog stays open.
            if (CommonUtil.FileSizeConvert(card.TotalFreeBytes, FileSizeUnit.Bytes, FileSizeUnit.GB) < needSize)
            {
                OBDAREXMessageBox.Show("该存储卡空间不足，升级需要" + needSize + "G。", "换卡升级", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            NewNaviPath = card.DiskName;
            // Holds the card's total capacity rather than its free space, rounded to two decimals;
            // for example, 7.4567 GB gives 7.46.
            NewNeedSize = Math.Round(CommonUtil.FileSizeConvert(card.TotalBytes, FileSizeUnit.Bytes, FileSizeUnit.GB), 2);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
