/*
 * Serves AppNavi's embedded bitmaps by name through one shared ResourceManager, casting what
 * GetObject returns to Bitmap.
 */
using System.Drawing;
using System.Resources;

namespace AppNavi.Properties
{
    /// <summary>
    /// 强类型资源（Resources.resx）
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// The base name must match the embedded resource's full name, or every lookup throws
        /// MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager resourceMan = new ResourceManager("AppNavi.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap manydevice_backgroud { get { return (Bitmap)resourceMan.GetObject("manydevice_backgroud"); } }
        internal static Bitmap manydevice_loading { get { return (Bitmap)resourceMan.GetObject("manydevice_loading"); } }
        internal static Bitmap manydevice_tip { get { return (Bitmap)resourceMan.GetObject("manydevice_tip"); } }
    }
}
