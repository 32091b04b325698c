/*
 * Gives typed access to bitmaps stored in this assembly's embedded resources. A single shared
 * ResourceManager is created once for the type. Each property looks up its image by key every time
 * it is read and casts the result to Bitmap.
 */
using System.Drawing;
using System.Resources;

namespace Fenrizo.Navione.ResourceFile
{
    /// <summary>
    /// 强类型资源（ResourceFile.resx）
    /// </summary>
    internal class ResourceFile
    {
        /// <summary>
        /// The base name must match the embedded resource's manifest name; if it doesn't, the first
        /// lookup throws MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager resourceMan = new ResourceManager("Fenrizo.Navione.ResourceFile.ResourceFile", typeof(ResourceFile).Assembly);

        /// <summary>
        /// GetObject returns null for a key that is not in the set, and casting null gives a null
        /// Bitmap, so callers may receive null.
        /// </summary>
        internal static Bitmap Myback { get { return (Bitmap)resourceMan.GetObject("Myback"); } }
        internal static Bitmap MybackHui { get { return (Bitmap)resourceMan.GetObject("MybackHui"); } }
        internal static Bitmap autoUpdateBack { get { return (Bitmap)resourceMan.GetObject("autoUpdateBack"); } }
        internal static Bitmap autoUpdateBackHui { get { return (Bitmap)resourceMan.GetObject("autoUpdateBackHui"); } }
        internal static Bitmap btnBack1 { get { return (Bitmap)resourceMan.GetObject("btnBack1"); } }
        internal static Bitmap btnBack2 { get { return (Bitmap)resourceMan.GetObject("btnBack2"); } }
        internal static Bitmap btnBack3 { get { return (Bitmap)resourceMan.GetObject("btnBack3"); } }
        internal static Bitmap car1 { get { return (Bitmap)resourceMan.GetObject("car1"); } }
        internal static Bitmap car2 { get { return (Bitmap)resourceMan.GetObject("car2"); } }
        internal static Bitmap cr01 { get { return (Bitmap)resourceMan.GetObject("cr01"); } }
        internal static Bitmap cr02 { get { return (Bitmap)resourceMan.GetObject("cr02"); } }
        internal static Bitmap cr03 { get { return (Bitmap)resourceMan.GetObject("cr03"); } }
        internal static Bitmap login_03 { get { return (Bitmap)resourceMan.GetObject("login_03"); } }
        internal static Bitmap login_06 { get { return (Bitmap)resourceMan.GetObject("login_06"); } }
        internal static Bitmap login_08 { get { return (Bitmap)resourceMan.GetObject("login_08"); } }
        internal static Bitmap nothingDo { get { return (Bitmap)resourceMan.GetObject("nothingDo"); } }
        internal static Bitmap phone1 { get { return (Bitmap)resourceMan.GetObject("phone1"); } }
        internal static Bitmap phone2 { get { return (Bitmap)resourceMan.GetObject("phone2"); } }
        internal static Bitmap pnd1 { get { return (Bitmap)resourceMan.GetObject("pnd1"); } }
        internal static Bitmap pnd2 { get { return (Bitmap)resourceMan.GetObject("pnd2"); } }
        /// <summary>
        /// Property names and resource keys are the same strings, so renaming an image means
        /// changing both.
        /// </summary>
        internal static Bitmap 升级备份top选中 { get { return (Bitmap)resourceMan.GetObject("升级备份top选中"); } }
        internal static Bitmap 备份TOP选中1 { get { return (Bitmap)resourceMan.GetObject("备份TOP选中1"); } }
    }
}
