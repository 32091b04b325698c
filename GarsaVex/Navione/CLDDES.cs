namespace GarsaVex.Navione
{
    /// <summary>
    /// Stand-in for the DES reader of the device's encrypted UIID.OBDAREX: the key is in no file of
    /// the project, so the file is reported unreadable and the readers fall back to the device's
    /// other files.
    /// </summary>
    public class CLDDES
    {
        /// <summary>
        /// 设备序列号
        /// </summary>
        public static string sn = "";

        public static bool Read(string file)
        {
            sn = "";
            return false;
        }

        public bool cnv_hmi_DesBlockDec(byte[] output, byte[] input)
        {
            return false;
        }
    }
}
