/*
 * Gives typed access to the embedded Resource1 resources through one shared ResourceManager.
 */
using System.Drawing;
using System.Resources;

namespace Fenrizo.Base.Update
{
    /// <summary>
    /// 强类型资源（Resource1.resx）
    /// </summary>
    internal class Resource1
    {
        private static readonly ResourceManager resourceMan = new ResourceManager("Fenrizo.Base.Update.Resource1", typeof(Resource1).Assembly);

        /// <summary>
        /// Each read asks the manager for "cr01" again and casts it to Bitmap.
        /// </summary>
        internal static Bitmap cr01 { get { return (Bitmap)resourceMan.GetObject("cr01"); } }
    }
}
