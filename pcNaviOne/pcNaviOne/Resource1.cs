/*
 * Exposes the bitmaps embedded as pcNaviOne.Resource1 as static properties, each fetching its
 * image through one shared ResourceManager by a resource name identical to the property name.
 * Nothing is loaded until a property is read.
 */
using System.Drawing;
using System.Resources;

namespace pcNaviOne
{
    /// <summary>
    /// 强类型资源（Resource1.resx）
    /// </summary>
    internal class Resource1
    {
        /// <summary>
        /// Created once, when the class is first used; the base name must equal the embedded
        /// resource's full name or every getter throws MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager resourceMan = new ResourceManager("pcNaviOne.Resource1", typeof(Resource1).Assembly);

        /// <summary>
        /// If the name matches no entry, GetObject returns null and the getter returns null rather
        /// than throwing.
        /// </summary>
        internal static Bitmap BTN_206 { get { return (Bitmap)resourceMan.GetObject("BTN_206"); } }
        /// <summary>
        /// An entry holding something other than an image fails the cast with InvalidCastException
        /// when the property is read.
        /// </summary>
        internal static Bitmap C_ico { get { return (Bitmap)resourceMan.GetObject("C_ico"); } }
        internal static Bitmap C_ico2 { get { return (Bitmap)resourceMan.GetObject("C_ico2"); } }
        internal static Bitmap C_ico3 { get { return (Bitmap)resourceMan.GetObject("C_ico3"); } }
        /// <summary>
        /// The lookup string must match the entry exactly, including case, so renaming a property
        /// without renaming its entry breaks the lookup.
        /// </summary>
        internal static Bitmap Device1 { get { return (Bitmap)resourceMan.GetObject("Device1"); } }
        internal static Bitmap Device2 { get { return (Bitmap)resourceMan.GetObject("Device2"); } }
        internal static Bitmap Menu_ico { get { return (Bitmap)resourceMan.GetObject("Menu_ico"); } }
        internal static Bitmap Menu_ico2 { get { return (Bitmap)resourceMan.GetObject("Menu_ico2"); } }
        internal static Bitmap Menu_ico3 { get { return (Bitmap)resourceMan.GetObject("Menu_ico3"); } }
        internal static Bitmap S_ico { get { return (Bitmap)resourceMan.GetObject("S_ico"); } }
        internal static Bitmap S_ico2 { get { return (Bitmap)resourceMan.GetObject("S_ico2"); } }
        internal static Bitmap S_ico21 { get { return (Bitmap)resourceMan.GetObject("S_ico21"); } }
        internal static Bitmap S_ico22 { get { return (Bitmap)resourceMan.GetObject("S_ico22"); } }
        internal static Bitmap S_ico23 { get { return (Bitmap)resourceMan.GetObject("S_ico23"); } }
        internal static Bitmap back_cr { get { return (Bitmap)resourceMan.GetObject("back_cr"); } }
        internal static Bitmap bg_line { get { return (Bitmap)resourceMan.GetObject("bg_line"); } }
        internal static Bitmap btn90x30_1 { get { return (Bitmap)resourceMan.GetObject("btn90x30_1"); } }
        internal static Bitmap btn90x30_4 { get { return (Bitmap)resourceMan.GetObject("btn90x30_4"); } }
        internal static Bitmap btnBg70x25_04 { get { return (Bitmap)resourceMan.GetObject("btnBg70x25_04"); } }
        internal static Bitmap cancel_Update_bg { get { return (Bitmap)resourceMan.GetObject("cancel_Update_bg"); } }
        internal static Bitmap car { get { return (Bitmap)resourceMan.GetObject("car"); } }
        internal static Bitmap clupdate_01 { get { return (Bitmap)resourceMan.GetObject("clupdate_01"); } }
        internal static Bitmap clupdate_02 { get { return (Bitmap)resourceMan.GetObject("clupdate_02"); } }
        internal static Bitmap clupdate_03 { get { return (Bitmap)resourceMan.GetObject("clupdate_03"); } }
        internal static Bitmap clupdate_04 { get { return (Bitmap)resourceMan.GetObject("clupdate_04"); } }
        internal static Bitmap cr01 { get { return (Bitmap)resourceMan.GetObject("cr01"); } }
        internal static Bitmap cr02 { get { return (Bitmap)resourceMan.GetObject("cr02"); } }
        internal static Bitmap cr03 { get { return (Bitmap)resourceMan.GetObject("cr03"); } }
        internal static Bitmap down_bg { get { return (Bitmap)resourceMan.GetObject("down_bg"); } }
        internal static Bitmap down_info_01 { get { return (Bitmap)resourceMan.GetObject("down_info_01"); } }
        internal static Bitmap down_info_01_1 { get { return (Bitmap)resourceMan.GetObject("down_info_01_1"); } }
        internal static Bitmap down_info_02 { get { return (Bitmap)resourceMan.GetObject("down_info_02"); } }
        internal static Bitmap down_info_02_01 { get { return (Bitmap)resourceMan.GetObject("down_info_02_01"); } }
        internal static Bitmap down_info_02_02 { get { return (Bitmap)resourceMan.GetObject("down_info_02_02"); } }
        internal static Bitmap down_info_02_03 { get { return (Bitmap)resourceMan.GetObject("down_info_02_03"); } }
        internal static Bitmap down_info_03 { get { return (Bitmap)resourceMan.GetObject("down_info_03"); } }
        internal static Bitmap down_info_ts { get { return (Bitmap)resourceMan.GetObject("down_info_ts"); } }
        internal static Bitmap feedback { get { return (Bitmap)resourceMan.GetObject("feedback"); } }
        internal static Bitmap feedback2 { get { return (Bitmap)resourceMan.GetObject("feedback2"); } }
        internal static Bitmap feedback3 { get { return (Bitmap)resourceMan.GetObject("feedback3"); } }
        /// <summary>
        /// Numbered variants such as ico_bf to ico_bf4 are separate entries, each with its own
        /// lookup; the suffix is not an index.
        /// </summary>
        internal static Bitmap ico_bf { get { return (Bitmap)resourceMan.GetObject("ico_bf"); } }
        internal static Bitmap ico_bf2 { get { return (Bitmap)resourceMan.GetObject("ico_bf2"); } }
        internal static Bitmap ico_bf3 { get { return (Bitmap)resourceMan.GetObject("ico_bf3"); } }
        internal static Bitmap ico_bf4 { get { return (Bitmap)resourceMan.GetObject("ico_bf4"); } }
        internal static Bitmap ico_index { get { return (Bitmap)resourceMan.GetObject("ico_index"); } }
        internal static Bitmap ico_index2 { get { return (Bitmap)resourceMan.GetObject("ico_index2"); } }
        internal static Bitmap ico_index3 { get { return (Bitmap)resourceMan.GetObject("ico_index3"); } }
        internal static Bitmap ico_info { get { return (Bitmap)resourceMan.GetObject("ico_info"); } }
        internal static Bitmap ico_sb { get { return (Bitmap)resourceMan.GetObject("ico_sb"); } }
        internal static Bitmap ico_sb2 { get { return (Bitmap)resourceMan.GetObject("ico_sb2"); } }
        internal static Bitmap ico_sb3 { get { return (Bitmap)resourceMan.GetObject("ico_sb3"); } }
        internal static Bitmap ico_sb4 { get { return (Bitmap)resourceMan.GetObject("ico_sb4"); } }
        internal static Bitmap ico_sc { get { return (Bitmap)resourceMan.GetObject("ico_sc"); } }
        internal static Bitmap ico_sc2 { get { return (Bitmap)resourceMan.GetObject("ico_sc2"); } }
        internal static Bitmap ico_sc3 { get { return (Bitmap)resourceMan.GetObject("ico_sc3"); } }
        internal static Bitmap ico_sc4 { get { return (Bitmap)resourceMan.GetObject("ico_sc4"); } }
        internal static Bitmap ico_sj { get { return (Bitmap)resourceMan.GetObject("ico_sj"); } }
        internal static Bitmap ico_sj2 { get { return (Bitmap)resourceMan.GetObject("ico_sj2"); } }
        internal static Bitmap ico_sj3 { get { return (Bitmap)resourceMan.GetObject("ico_sj3"); } }
        internal static Bitmap ico_sj4 { get { return (Bitmap)resourceMan.GetObject("ico_sj4"); } }
        internal static Bitmap icon_info { get { return (Bitmap)resourceMan.GetObject("icon_info"); } }
        internal static Bitmap kmoney { get { return (Bitmap)resourceMan.GetObject("kmoney"); } }
        internal static Bitmap login_03 { get { return (Bitmap)resourceMan.GetObject("login_03"); } }
        internal static Bitmap login_06 { get { return (Bitmap)resourceMan.GetObject("login_06"); } }
        internal static Bitmap login_08 { get { return (Bitmap)resourceMan.GetObject("login_08"); } }
        internal static Bitmap loginbtn01 { get { return (Bitmap)resourceMan.GetObject("loginbtn01"); } }
        internal static Bitmap loginbtn02 { get { return (Bitmap)resourceMan.GetObject("loginbtn02"); } }
        internal static Bitmap loginbtn03 { get { return (Bitmap)resourceMan.GetObject("loginbtn03"); } }
        internal static Bitmap msg { get { return (Bitmap)resourceMan.GetObject("msg"); } }
        internal static Bitmap navi_info { get { return (Bitmap)resourceMan.GetObject("navi_info"); } }
        internal static Bitmap navi_map { get { return (Bitmap)resourceMan.GetObject("navi_map"); } }
        internal static Bitmap navi_spec { get { return (Bitmap)resourceMan.GetObject("navi_spec"); } }
        internal static Bitmap phone { get { return (Bitmap)resourceMan.GetObject("phone"); } }
        internal static Bitmap pnd { get { return (Bitmap)resourceMan.GetObject("pnd"); } }
        internal static Bitmap sd_unlock { get { return (Bitmap)resourceMan.GetObject("sd_unlock"); } }
        /// <summary>
        /// These properties are looked up by the same Chinese strings, so the entry names in the
        /// resource file must use those characters unchanged.
        /// </summary>
        internal static Bitmap 下载安装背景 { get { return (Bitmap)resourceMan.GetObject("下载安装背景"); } }
        internal static Bitmap 关闭 { get { return (Bitmap)resourceMan.GetObject("关闭"); } }
        internal static Bitmap 置灰头像_03 { get { return (Bitmap)resourceMan.GetObject("置灰头像_03"); } }
        internal static Bitmap 邮箱 { get { return (Bitmap)resourceMan.GetObject("邮箱"); } }
    }
}
