/*
 * Exposes the store's bitmaps from the embedded Resources.resx through one shared ResourceManager.
 * Each property looks its image up by name at the moment it is read, using the current UI culture,
 * so there is no per-property field or call order to keep. A name with no resource yields null,
 * and a resource that is not a Bitmap fails the cast.
 */
using System.Drawing;
using System.Resources;

namespace Fenrizo.Navione.store.Properties
{
    /// <summary>
    /// 强类型资源（Resources.resx）
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// The base name must equal the embedded resource's full name in this assembly; otherwise
        /// every getter throws MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager resourceMan = new ResourceManager("Fenrizo.Navione.store.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap ItemBack_short { get { return (Bitmap)resourceMan.GetObject("ItemBack_short"); } }
        internal static Bitmap ItemList { get { return (Bitmap)resourceMan.GetObject("ItemList"); } }
        internal static Bitmap btnBackStyle3 { get { return (Bitmap)resourceMan.GetObject("btnBackStyle3"); } }
        internal static Bitmap delAllAdd { get { return (Bitmap)resourceMan.GetObject("delAllAdd"); } }
        internal static Bitmap delAllRute { get { return (Bitmap)resourceMan.GetObject("delAllRute"); } }
        internal static Bitmap delAlleye { get { return (Bitmap)resourceMan.GetObject("delAlleye"); } }
        internal static Bitmap delAllhis { get { return (Bitmap)resourceMan.GetObject("delAllhis"); } }
        internal static Bitmap itemlist2 { get { return (Bitmap)resourceMan.GetObject("itemlist2"); } }
        internal static Bitmap pic_bottom { get { return (Bitmap)resourceMan.GetObject("pic_bottom"); } }
        internal static Bitmap top_add { get { return (Bitmap)resourceMan.GetObject("top_add"); } }
        internal static Bitmap top_eye { get { return (Bitmap)resourceMan.GetObject("top_eye"); } }
        internal static Bitmap top_his { get { return (Bitmap)resourceMan.GetObject("top_his"); } }
        internal static Bitmap top_rute { get { return (Bitmap)resourceMan.GetObject("top_rute"); } }
    }
}
