/*
 * A Button that carries menu-style look settings as plain auto-properties; the shown members add
 * no drawing or behaviour to Button. Colors start as Color.Empty, numbers at 0 and flags false
 * until a designer or caller sets them.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GarsaVex
{
    /// <summary>
    /// 按钮：菜单样式的外观设置
    /// </summary>
    public class OBDAREXButton : Button
    {
        /// <summary>
        /// Each enum has a single member, so its property can only ever hold that member, which is
        /// also its default.
        /// </summary>
        public enum e_arrow { none }
        public enum e_groupPos { None }
        public enum e_imagelocation { Right }
        public enum e_showbase { Yes }
        public enum e_splitbutton { No }

        public e_arrow Arrow { get; set; }
        public e_groupPos GroupPos { get; set; }
        public e_imagelocation ImageLocation { get; set; }
        public e_showbase ShowBase { get; set; }
        public e_splitbutton SplitButton { get; set; }
        public Color ColorBase { get; set; }
        public Color ColorBaseStroke { get; set; }
        public Color ColorOn { get; set; }
        public Color ColorOnStroke { get; set; }
        public Color ColorPress { get; set; }
        public Color ColorPressStroke { get; set; }
        public int FadingSpeed { get; set; }
        public int ImageOffset { get; set; }
        public bool IsPressed { get; set; }
        public bool KeepPress { get; set; }
        public Point MaxImageSize { get; set; }
        public Point MenuPos { get; set; }
        public int Radius { get; set; }
        public int SplitDistance { get; set; }
        public string Title { get; set; }
    }
}
