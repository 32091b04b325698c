/*
 * Provides the rows of the favorites lists. An abstract base draws a name, a detail line and edit
 * and delete links. Four subclasses bind it to an address, a history track, a route plan or a
 * custom camera, each with its own list of names and its own change event. Edit and delete first
 * raise EventEditStart, which any listener can use to cancel. Edit then asks for a new name with
 * the other items' names passed to the dialog and writes the trimmed result back; delete asks for
 * confirmation. In both cases the subclass event is raised with the row's Name and the item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Fenrizo.Base.FileOperation.ParaInfo;
using GarsaVex.Control;

namespace Fenrizo.Navione.Add
{
    /// <summary>
    /// 收藏列表的一行：名称、说明及修改、删除按钮。Name为该项在列表中的位置
    /// </summary>
    public abstract class ucFavorite : UserControl
    {
        private readonly Label lblName = new Label();
        private readonly Label lblDetail = new Label();
        private readonly LinkLabel llEdit = new LinkLabel();
        private readonly LinkLabel llDel = new LinkLabel();

        protected ucFavorite()
        {
            Height = 44;
            lblName.SetBounds(8, 4, 260, 18);
            lblDetail.SetBounds(8, 23, 360, 18);
            llEdit.SetBounds(380, 12, 40, 18);
            llEdit.Text = "修改";
            llDel.SetBounds(425, 12, 40, 18);
            llDel.Text = "删除";
            llEdit.LinkClicked += (s, e) => Edit();
            llDel.LinkClicked += (s, e) => Delete();
            Controls.AddRange(new Control[] { lblName, lblDetail, llEdit, llDel });
        }

        /// <summary>
        /// 修改或删除前的检查（登录、绑定），可取消
        /// </summary>
        public event EventEditStartHandler EventEditStart;

        /// <summary>
        /// 该项的名称
        /// </summary>
        protected abstract string ItemName { get; set; }

        /// <summary>
        /// 列表中所有项的名称
        /// </summary>
        protected abstract IEnumerable<string> AllNames { get; }

        /// <summary>
        /// 报告修改或删除
        /// </summary>
        protected abstract void Raise(opType opType);

        /// <summary>
        /// ItemName is read here, so a subclass stores its item before calling.
        /// </summary>
        protected void Show(string detail)
        {
            lblName.Text = ItemName;
            lblDetail.Text = detail;
        }

        private bool Start(opType opType)
        {
            // With no subscriber, cancel stays false and the action goes ahead; the row's Name is
            // passed as its identifier.
            bool cancel = false;
            if (EventEditStart != null) EventEditStart(Name, opType, ref cancel);
            return !cancel;
        }

        private void Edit()
        {
            if (!Start(opType.edit)) return;
            using (frmEditName frm = new frmEditName())
            {
                frm.title = "修改名称";
                frm.EditName = ItemName;
                // Names are compared by value, so every item sharing the current name is left out:
                // with A, B, A and current A, only B is passed.
                frm.otherName = AllNames.Where(n => n != ItemName).ToList();
                // Closing the dialog any other way leaves the item unchanged and raises nothing.
                if (frm.ShowDialog(this) != DialogResult.OK) return;
                ItemName = frm.EditName.Trim();
            }
            // Only the name label changes; the detail line keeps its text.
            lblName.Text = ItemName;
            Raise(opType.edit);
        }

        private void Delete()
        {
            if (!Start(opType.del)) return;
            // Any answer but Yes ends here without an event.
            if (OBDAREXMessageBox.Show("确定要删除【" + ItemName + "】吗？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            Raise(opType.del);
        }
    }

    /// <summary>
    /// 地址簿的一行
    /// </summary>
    public class ucAddress : ucFavorite
    {
        /// <summary>
        /// The item as last set or edited; events pass this value.
        /// </summary>
        private AddrParams.AddrInfo _Address;

        public event EventAddEditHandler EventAddEdit;

        public List<AddrParams.GroupInfo> Group { get; set; }
        public List<AddrParams.AddrInfo> adds { get; set; }

        public AddrParams.AddrInfo Address
        {
            get { return _Address; }
            set
            {
                _Address = value;
                // When Group is null or has no matching GroupCode, the default group is used, and
                // its null GroupName becomes an empty string, so the line starts with a space.
                AddrParams.GroupInfo group = Group == null ? default(AddrParams.GroupInfo) : Group.FirstOrDefault(g => g.GroupCode == value.GroupCode);
                Show((group.GroupName ?? "") + " " + value.Address + " " + value.Phone);
            }
        }

        protected override string ItemName
        {
            get { return _Address.name; }
            set { _Address.name = value; }
        }

        protected override IEnumerable<string> AllNames
        {
            // Includes this item's own name; Edit removes it. adds must be set before editing.
            get { return adds.Select(a => a.name); }
        }

        protected override void Raise(opType opType)
        {
            if (EventAddEdit != null) EventAddEdit(Name, opType, _Address);
        }
    }

    /// <summary>
    /// 历史轨迹的一行
    /// </summary>
    public class ucHis : ucFavorite
    {
        private HisTrackParams.HisTrackInfo _HisItem;

        public event EventHisEditHandler EventHisEdit;

        public List<HisTrackParams.HisTrackInfo> hiss { get; set; }

        public HisTrackParams.HisTrackInfo HisItem
        {
            get { return _HisItem; }
            set
            {
                _HisItem = value;
                // The detail line shows the point count, e.g. "轨迹点：12".
                Show("轨迹点：" + value.Points.Count);
            }
        }

        protected override string ItemName
        {
            get { return _HisItem.HisTrackParams.name; }
            set
            {
                // The nested value is read out, changed and assigned back, which is needed when it
                // is a struct.
                HisTrackParams.HisTrackParamsInfo info = _HisItem.HisTrackParams;
                info.name = value;
                _HisItem.HisTrackParams = info;
            }
        }

        protected override IEnumerable<string> AllNames
        {
            get { return hiss.Select(h => h.HisTrackParams.name); }
        }

        protected override void Raise(opType opType)
        {
            if (EventHisEdit != null) EventHisEdit(Name, opType, _HisItem);
        }
    }

    /// <summary>
    /// 路线规划的一行
    /// </summary>
    public class ucRute : ucFavorite
    {
        private RPParams.planInfo _RRPItem;

        public event EventRPPEditHandler EventRRPEdit;

        public List<RPParams.planInfo> rutes { get; set; }

        public RPParams.planInfo RRPItem
        {
            get { return _RRPItem; }
            set
            {
                _RRPItem = value;
                // Detail is built from the two point counts, e.g. 2 and 1 give "途经点：2  避让点：1".
                Show("途经点：" + value.ThroughPoints.Count + "  避让点：" + value.AvoidPoints.Count);
            }
        }

        protected override string ItemName
        {
            get { return _RRPItem.Name.name; }
            set
            {
                // Same read, change and assign-back as the track row, for the nested name value.
                RPParams.RPParamsName name = _RRPItem.Name;
                name.name = value;
                _RRPItem.Name = name;
            }
        }

        protected override IEnumerable<string> AllNames
        {
            get { return rutes.Select(r => r.Name.name); }
        }

        protected override void Raise(opType opType)
        {
            if (EventRRPEdit != null) EventRRPEdit(Name, opType, _RRPItem);
        }
    }

    /// <summary>
    /// 自定义电子眼的一行
    /// </summary>
    public class ucEye : ucFavorite
    {
        private CustomCamera.CameraItem _CameraItem;

        public event EventCameraEditHandler CameraEdit;

        public List<CustomCamera.CameraItem> Cameras { get; set; }

        public CustomCamera.CameraItem CameraItem
        {
            get { return _CameraItem; }
            set
            {
                _CameraItem = value;
                // For rate 60 at 116.3, 39.9 the detail is "限速：60  坐标：116.3,39.9".
                Show("限速：" + value.rate + "  坐标：" + value.x + "," + value.y);
            }
        }

        protected override string ItemName
        {
            get { return _CameraItem.name; }
            set { _CameraItem.name = value; }
        }

        protected override IEnumerable<string> AllNames
        {
            // Cameras must be set before editing.
            get { return Cameras.Select(c => c.name); }
        }

        protected override void Raise(opType opType)
        {
            if (CameraEdit != null) CameraEdit(Name, opType, _CameraItem);
        }
    }
}
