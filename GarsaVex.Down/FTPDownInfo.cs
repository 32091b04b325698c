/*
 * Describes one FTP download by adding a segment count and a Downloader reference to the shared
 * download fields.
 */
using System;
using GarsaVex.Core;
namespace GarsaVex.Down
{
    [Serializable]
    public class FTPDownInfo : BaseDownInfo
    {
        /// <summary>
        /// Defaults to 3, and the setter does not range-check it.
        /// </summary>
        private int m_Segment = 3;
        private Downloader m_Downloader = null;

        public FTPDownInfo()
        {
            // Sets the type explicitly even though the base default is also FTP.
            DownType = DownType.FTP;
        }
        public int Segment
        {
            get { return m_Segment; }
            set { m_Segment = value; }
        }
        public Downloader Downloader
        {
            get { return m_Downloader; }
            set { m_Downloader = value; }
        }

    }
}
