/*
 * A 120-pixel-wide tile showing one VersionSP's name and version. Its update button raises
 * SPClickEvent with the package and a data kind taken from the type property, which callers set
 * separately from spInfo.
 */
using System;
using System.Windows.Forms;
using GarsaVex.NetWork;

namespace pcNaviOne
{
    /// <summary>
    /// 一个可更新的增值包（电子眼、特别点）：名称、版本及更新按钮
    /// </summary>
    public class ucSPInfo : UserControl
    {
        private readonly Label lblName = new Label();
        private readonly Button btnUpdate = new Button();
        private VersionSP _spInfo;

        public ucSPInfo()
        {
            Width = 120;
            lblName.SetBounds(5, 5, 110, 36);
            btnUpdate.SetBounds(20, 45, 80, 25);
            btnUpdate.Text = "更 新";
            btnUpdate.Click += (s, e) =>
            {
                // camera and cameraver map to dataType.camera; every other type maps to
                // dataType.poi.
                dataType kind = type == VersionSP.spType.camera || type == VersionSP.spType.cameraver ? dataType.camera : dataType.poi;
                // With no subscriber, the click does nothing.
                if (SPClickEvent != null) SPClickEvent(this, new SPClickEventArgs(kind, _spInfo));
            };
            Controls.AddRange(new Control[] { lblName, btnUpdate });
        }

        public event SPClickEventHandler SPClickEvent;

        public VersionSP.spType type { get; set; }

        public VersionSP spInfo
        {
            get { return _spInfo; }
            set
            {
                _spInfo = value;
                lblName.Text = value.name + "\r\n版本：" + value.SpVer;
            }
        }

        /// <summary>
        /// 对应的下载地址
        /// </summary>
        public string key
        {
            // null until spInfo is set.
            get { return _spInfo == null ? null : _spInfo.spBtUrl; }
        }
    }
}
