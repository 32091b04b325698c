/*
 * Reads and writes vehicle track histories as fixed-layout binary files, and can also save a whole
 * HistoryInfo with BinaryFormatter. A HistoryInfo holds a file header and a list of CARTRACK
 * entries, and each entry holds a track head and its coordinate pairs. WriteHistoryInfo and
 * ReadHistoryInfo choose a layout from the first letters of a version code. M-S uses the GalvoRio
 * layout with 40048-byte track slots. The other handled codes use a 68-byte header followed by
 * 8044-byte slots. On read, an unknown first letter goes to ReadCPHistoryInfo. Every reader parses
 * the whole file into a new HistoryInfo, and the writers build the output from FileHead and
 * Historys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace GarsaVex.OBDAREX
{
    /// <summary>
    /// Both the data container and its serializer. The read methods build and return a separate
    /// HistoryInfo rather than filling the instance they are called on. [Serializable] lets
    /// WriteHistory pass the whole object, including its CARTRACK list, to BinaryFormatter.
    /// </summary>
    [Serializable()]
    public class HistoryInfo
    {

        /// <summary>
        /// Decoded by ReadCPHistoryInfo from the start of the file. No writer in this file emits
        /// it.
        /// </summary>
        private CPHisTrackHeaderStruct m_CPHisTrackHeader;
        public CPHisTrackHeaderStruct CPHisTrackHeader
        {
            get { return m_CPHisTrackHeader; }
            set { m_CPHisTrackHeader = value; }
        }

        //GalvoRio Track
        private tagPRISARIX_GALVORIO_PARAMRESOURCE m_GalvoRio_FileHead;
        /// <summary>
        /// This is filled only by ReadGalvoRioHistory. That reader also converts it into FileHead,
        /// so both writers can work from FileHead alone.
        /// </summary>
        public tagPRISARIX_GALVORIO_PARAMRESOURCE GalvoRio_FileHead
        {
            get { return m_GalvoRio_FileHead; }
            set { m_GalvoRio_FileHead = value; }
        }

        //Mss and cp track
        private tagPRISARIX_PARAMRESOURCE m_FileHead;
        /// <summary>
        /// NumOfItem sets how many track slots both writers emit and how many slots ReadHistory
        /// walks. When writing GalvoRio, DateLength becomes the GalvoRio FileSize.
        /// </summary>
        public tagPRISARIX_PARAMRESOURCE FileHead
        {
            get { return m_FileHead; }
            set { m_FileHead = value; }
        }

        /// <summary>
        /// The writers index this list by position from 0 to FileHead.NumOfItem - 1. It must hold
        /// at least that many tracks, or the write throws and WriteHistoryInfo returns false.
        /// </summary>
        private List<CARTRACK> m_Historys;
        public List<CARTRACK> Historys
        {
            get { return m_Historys; }
            set { m_Historys = value; }
        }


        #region historyinfo write and read
        /// <summary>
        /// Marshals obj into an unmanaged block of size bytes, copies exactly size bytes back into
        /// a new array, and frees the block. Callers pass the on-disk size of the record (68, 48,
        /// 44 or 8), so that size has to be at least the struct's marshaled size.
        /// </summary>
        private byte[] StructToBytes(object obj, int size)
        {
            byte[] bytes = new byte[size];

            IntPtr structPtr = Marshal.AllocHGlobal(size);
            //将结构体拷到分配好的内存空间
            Marshal.StructureToPtr(obj, structPtr, false);
            //从内存空间拷到byte数组
            Marshal.Copy(structPtr, bytes, 0, size);
            //释放内存空间  
            Marshal.FreeHGlobal(structPtr);
            //返回byte数组
            return bytes;
        }

        /// <summary>
        /// The result is always 128772 bytes: a 68-byte header, then slots of 8044 bytes, each a
        /// 44-byte head plus 8000 bytes of points (1000 pairs of 8 bytes). Since 68 + 16 * 8044 =
        /// 128772, sixteen tracks fill it exactly, and unused slots stay zero. A seventeenth track,
        /// or more than 1000 points in one track, makes Array.Copy throw.
        /// </summary>
        private byte[] GetBytesByHistory(HistoryInfo item)
        {
            byte[] bytes = new byte[128772];

            // file head
            byte[] buffer1 = new byte[68];
            // The header is written from FileHead as it is, so the stored NumOfItem matches the
            // number of slots written below.
            buffer1 = StructToBytes(item.FileHead, 68);

            // track
            byte[] trackBuffer = new byte[8044 * item.FileHead.NumOfItem];

            // Each slot is zero-filled in full before its head and points are copied in, so a
            // short track leaves zeros after its last pair.
            for (int i = 0; i < item.FileHead.NumOfItem; i++)
            {
                byte[] attBuffer = new byte[44];
                byte[] pointsBuffer = new byte[8000];

                // track head
                attBuffer = StructToBytes(item.Historys[i].FileAtt, 44);
                // track points 
                for (int j = 0; j < item.Historys[i].FileAtt.NumOfPoints; j++)
                {
                    byte[] buffer = new byte[8];
                    buffer = StructToBytes(item.Historys[i].Points.ToArray()[j], 8);
                    Array.Copy(buffer, 0, pointsBuffer, j * 8, 8);
                }


                //add to track
                Array.Copy(attBuffer, 0, trackBuffer, 8044 * i, attBuffer.Length);
                // Points start 44 bytes into the slot. ReadHistory reads them from the same place
                // as 8044 * i + 112, which equals 68 + 8044 * i + 44.
                Array.Copy(pointsBuffer, 0, trackBuffer, 8044 * i + 44, pointsBuffer.Length);
            }

            //add to bytes
            Array.Copy(buffer1, 0, bytes, 0, buffer1.Length);
            // Track slots begin immediately after the 68-byte header.
            Array.Copy(trackBuffer, 0, bytes, 68, trackBuffer.Length);
            return bytes;
        }

        /// <summary>
        /// Writes the GalvoRio layout from the common FileHead. The header is rebuilt here instead
        /// of copied, so GalvoRio_FileHead on item is ignored.
        /// </summary>
        private byte[] GetBytesByGalvoRioHistory(HistoryInfo item)
        {
            // The buffer is at least 128772 bytes and grows with the track count. For example, 3
            // tracks need 68 + 3 * 40048 = 120212 bytes, so 128772 are allocated and the tail
            // stays zero. 4 tracks need 160260.
            byte[] bytes = new byte[Math.Max(128772, 68 + 40048 * item.FileHead.NumOfItem)];

            //GalvoRio file head
            tagPRISARIX_GALVORIO_PARAMRESOURCE _GalvoRio_FileHead = new tagPRISARIX_GALVORIO_PARAMRESOURCE();
            // ReadGalvoRioHistory copies the GalvoRio FileSize into DateLength, and this line
            // copies it back. A GalvoRio read followed by a GalvoRio write therefore keeps the
            // value.
            _GalvoRio_FileHead.FileSize = item.FileHead.DateLength;
            // All header fields except FileSize, NumOfTrack and Reserver are constants here and do
            // not depend on item.
            _GalvoRio_FileHead.FileVersion = 90223;
            _GalvoRio_FileHead.IsSaveTrack = 0;
            _GalvoRio_FileHead.IsTrackInPrisarix = short.Parse("-1");
            _GalvoRio_FileHead.LastTrackNum = short.Parse("-1");
            _GalvoRio_FileHead.TrackNum = short.Parse("-1");
            // The track count written must match the slots emitted below, and both come from
            // NumOfItem.
            _GalvoRio_FileHead.NumOfTrack = item.FileHead.NumOfItem;
            _GalvoRio_FileHead.Reserver = item.FileHead.Reserver;
            _GalvoRio_FileHead.strFlag = "Fenrizo Navi Track";
            _GalvoRio_FileHead.TrackOfCalculation = 0;
            _GalvoRio_FileHead.TrackOfPrisarix = 0;


            byte[] buffer1 = new byte[68];
            buffer1 = StructToBytes(_GalvoRio_FileHead, 68);

            //track

            byte[] trackBuffer = new byte[40048 * item.FileHead.NumOfItem];
            for (int i = 0; i < item.FileHead.NumOfItem; i++)
            {
                // A GalvoRio slot is a 48-byte head plus 40000 bytes of points, which is room for
                // 5000 pairs of 8 bytes.
                byte[] attBuffer = new byte[48];
                byte[] pointsBuffer = new byte[40000];
                // track head
                __PRISARIX_GALVORIO_CARTRACK_ITEM galvoAtt = new __PRISARIX_GALVORIO_CARTRACK_ITEM();
                // Only these three fields come from the common head. Every other field of the
                // GalvoRio head keeps its default value.
                galvoAtt.IsDisplayTrack = item.Historys[i].FileAtt.IsDisplayTrack;
                galvoAtt.Name = item.Historys[i].FileAtt.Name;
                galvoAtt.NumOfPoints = item.Historys[i].FileAtt.NumOfPoints;
                attBuffer = StructToBytes(galvoAtt, 48);
                // track points 
                for (int j = 0; j < item.Historys[i].Points.Count; j++)
                {
                    byte[] buffer = new byte[8];
                    buffer = StructToBytes(item.Historys[i].Points.ToArray()[j], 8);
                    Array.Copy(buffer, 0, pointsBuffer, j * 8, 8);
                }

                //add to track
                Array.Copy(attBuffer, 0, trackBuffer, 40048 * i, attBuffer.Length);
                // Points follow the 48-byte head inside slot i. For example, slot 1 starts at 68 +
                // 40048 and its points start 48 bytes later.
                Array.Copy(pointsBuffer, 0, trackBuffer, 40048 * i + 48, pointsBuffer.Length);
            }

            //add to bytes
            Array.Copy(buffer1, 0, bytes, 0, buffer1.Length);
            Array.Copy(trackBuffer, 0, bytes, 68, trackBuffer.Length);
            return bytes;
        }

        /// <summary>
        /// The version code is read as two letters: the first character before the first '-', and
        /// the first character after it, both upper-cased. For example "P-X…" selects
        /// GetBytesByHistory and "M-S…" selects the GalvoRio writer.
        /// </summary>
        public bool WriteHistoryInfo(string path, string version, HistoryInfo info)
        {
            try
            {

                // An empty version makes Substring throw, so false is returned. If the first
                // letter is P or M but the version has no '-', Split yields one element and the
                // [1] index throws, which also returns false.
                switch (version.Split('-')[0].Substring(0, 1).ToUpper())
                {
                    // Every handled second letter under P uses the same 68/8044 writer.
                    case "P":
                        switch (version.Split('-')[1].Substring(0, 1).ToUpper())
                        {
                            case "X":
                                byte[] XBytes = GetBytesByHistory(info);
                                System.IO.File.WriteAllBytes(path, XBytes);
                                break;
                            case "T":
                                byte[] TBytes = GetBytesByHistory(info);
                                System.IO.File.WriteAllBytes(path, TBytes);
                                break;
                            case "M":
                                byte[] MBytes = GetBytesByHistory(info);
                                System.IO.File.WriteAllBytes(path, MBytes);
                                break;
                            case "E":
                                byte[] EBytes = GetBytesByHistory(info);
                                System.IO.File.WriteAllBytes(path, EBytes);
                                break;
                            // An unrecognised second letter writes no file, yet the method still
                            // returns true.
                            default:
                                break;
                        }

                        break;

                    // M-S is the only code routed to the GalvoRio writer. N, M and E use the
                    // common layout.
                    case "M":
                        switch (version.Split('-')[1].Substring(0, 1).ToUpper())
                        {
                            case "S":
                                byte[] mssBytes = GetBytesByGalvoRioHistory(info);
                                System.IO.File.WriteAllBytes(path, mssBytes);
                                break;
                            case "N":
                                byte[] NBytes = GetBytesByHistory(info);
                                System.IO.File.WriteAllBytes(path, NBytes);
                                break;


                            case "M":
                                byte[] MmapBytes = GetBytesByHistory(info);
                                System.IO.File.WriteAllBytes(path, MmapBytes);
                                break;
                            case "E":
                                byte[] nmBytes = GetBytesByHistory(info);
                                System.IO.File.WriteAllBytes(path, nmBytes);
                                break;
                            default:
                                break;
                        }
                        break;

                    // Any other first letter writes nothing and still reaches return true.
                    default:
                        break;
                }


                // True means no exception was thrown, not that a file was written.
                return true;

            }
            catch (Exception e)
            {
                // Exceptions from the byte builders and from File.WriteAllBytes, such as an
                // unwritable path, all end here as false.
                return false;
            }
        }

        /// <summary>
        /// Mirrors WriteHistoryInfo with two differences. An unknown second letter under P or M
        /// still reads with ReadHistory, and an unknown first letter reads with ReadCPHistoryInfo.
        /// The result is null when parsing the version fails or when the chosen reader returns
        /// null.
        /// </summary>
        public HistoryInfo ReadHistoryInfo(string path, string version)
        {
            try
            {
                // This placeholder is replaced in every branch.
                HistoryInfo info = new HistoryInfo();
                switch (version.Split('-')[0].Substring(0, 1).ToUpper())
                {
                    case "P":
                        switch (version.Split('-')[1].Substring(0, 1).ToUpper())
                        {
                            case "X":
                                info = ReadHistory(path);
                                break;
                            case "T":
                                info = ReadHistory(path);
                                break;
                            case "M":
                                info = ReadHistory(path);
                                break;
                            case "E":
                                info = ReadHistory(path);
                                break;
                            default:
                                info = ReadHistory(path);
                                break;
                        }

                        break;

                    case "M":
                        switch (version.Split('-')[1].Substring(0, 1).ToUpper())
                        {
                            case "S":
                                // Only M-S reads the GalvoRio layout. The result has FileHead
                                // filled in, so it can be written back through any code.
                                info = ReadGalvoRioHistory(path);
                                break;
                            case "N":
                                info = ReadHistory(path);
                                break;
                            case "M":
                                info = ReadHistory(path);
                                break;
                            case "E":
                                info = ReadHistory(path);
                                break;
                            default:
                                info = ReadHistory(path);
                                break;
                        }
                        break;

                    default:
                        // Any first letter other than P or M reaches the CP reader, including
                        // letters that WriteHistoryInfo ignores.
                        info = ReadCPHistoryInfo(path);
                        break;
                }

                return info;

            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Loads the whole file, decodes CPHisTrackHeader from offset 0, then walks track slots
        /// with the same 68/8044 layout that ReadHistory uses. Any exception, such as a missing
        /// file or a copy past the end of the data, returns null.
        /// </summary>
        public HistoryInfo ReadCPHistoryInfo(string File)
        {
            HistoryInfo info = new HistoryInfo();
            try
            {
                System.IO.FileStream inFile = new System.IO.FileStream(File, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader binreader = new System.IO.BinaryReader(inFile);
                byte[] bytes = binreader.ReadBytes((int)inFile.Length);
                // Closing the BinaryReader also closes the FileStream it wraps.
                binreader.Close();
                int indexLength = 0;
                byte[] buffer;

                #region Get all traces
                //Get cphistrack header
                buffer = new byte[Marshal.SizeOf(m_CPHisTrackHeader)];
                // The copy length is the marshaled size of CPHisTrackHeaderStruct. That size
                // depends only on the type, so reading it from this instance's field is enough.
                Array.Copy(bytes, indexLength, buffer, 0, Marshal.SizeOf(m_CPHisTrackHeader));
                info.m_CPHisTrackHeader = new CPHisTrackHeaderStruct();
                // GetStruct returns the decoded value, so the result is assigned back to the
                // field.
                info.m_CPHisTrackHeader = info.m_CPHisTrackHeader.GetStruct(buffer);

                info.Historys = new List<CARTRACK>();
                int count = info.FileHead.NumOfItem;
                //get historys
                indexLength = 68;
                for (int i = 0; i < count; ++i)
                {
                    CARTRACK tmp = new CARTRACK();
                    tmp.Points = new List<__COOD_PAIR>();

                    // Slot i starts at 68 + 8044 * i. The first 44 bytes are the track head.
                    indexLength = 68 + 8044 * i;
                    buffer = new byte[44];
                    Array.Copy(bytes, indexLength, buffer, 0, 44);

                    __PRISARIX_CARTRACK_ITEM att = new __PRISARIX_CARTRACK_ITEM();
                    att = att.GetStruct(buffer);
                    tmp.FileAtt = att;

                    __COOD_PAIR pair = new __COOD_PAIR();
                    // Equal to the slot start plus the 44-byte head, because 68 + 44 = 112.
                    indexLength = 8044 * i + 112;
                    // NumOfPoints is converted to int through its text form. A count of zero or
                    // below adds no points.
                    for (int j = 0; j < int.Parse(att.NumOfPoints.ToString()); j++)
                    {
                        buffer = new byte[8];
                        Array.Copy(bytes, indexLength, buffer, 0, 8);
                        pair = pair.GetStruct(buffer);

                        tmp.Points.Add(pair);
                        indexLength = indexLength + 8;
                    }
                    info.Historys.Add(tmp);
                }
                #endregion Get all traces

                return info;

            }
            catch (Exception e)
            {
                return null;
            }
        }

        #region Read
        /// <summary>
        /// Parses the layout that GetBytesByHistory writes: a 68-byte FileHead, then NumOfItem
        /// slots of 8044 bytes. For example, slot 2 has its head at 68 + 16088 = 16156 and its
        /// points from 16200. A count that reaches past the end of the file makes Array.Copy throw,
        /// and the method returns null.
        /// </summary>
        private HistoryInfo ReadHistory(string File)
        {
            HistoryInfo info = new HistoryInfo();
            try
            {
                System.IO.FileStream inFile = new System.IO.FileStream(File, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader binreader = new System.IO.BinaryReader(inFile);
                byte[] bytes = binreader.ReadBytes((int)inFile.Length);
                binreader.Close();
                int indexLength = 0;
                byte[] buffer;

                #region Get all traces

                indexLength = 0;
                buffer = new byte[68];
                Array.Copy(bytes, indexLength, buffer, 0, 68);
                info.FileHead = new tagPRISARIX_PARAMRESOURCE();
                // The header supplies NumOfItem, which bounds the slot loop below. A zero-filled
                // header therefore yields an empty Historys list.
                info.FileHead = info.FileHead.GetStruct(buffer);

                info.Historys = new List<CARTRACK>();
                int count = info.FileHead.NumOfItem;
                //get historys
                indexLength = 68;
                for (int i = 0; i < count; ++i)
                {
                    CARTRACK tmp = new CARTRACK();
                    tmp.Points = new List<__COOD_PAIR>();

                    indexLength = 68 + 8044 * i;
                    buffer = new byte[44];
                    Array.Copy(bytes, indexLength, buffer, 0, 44);

                    __PRISARIX_CARTRACK_ITEM att = new __PRISARIX_CARTRACK_ITEM();
                    att = att.GetStruct(buffer);
                    tmp.FileAtt = att;

                    __COOD_PAIR pair = new __COOD_PAIR();
                    indexLength = 8044 * i + 112;
                    // Each pair is 8 bytes, and indexLength advances by 8 per pair within the
                    // slot.
                    for (int j = 0; j < int.Parse(att.NumOfPoints.ToString()); j++)
                    {
                        buffer = new byte[8];
                        Array.Copy(bytes, indexLength, buffer, 0, 8);
                        pair = pair.GetStruct(buffer);

                        tmp.Points.Add(pair);
                        indexLength = indexLength + 8;
                    }
                    info.Historys.Add(tmp);
                }
                #endregion Get all traces

                return info;

            }
            catch
            {
                // Every failure becomes null, and the exception itself is discarded.
                return null;
            }
        }

        /// <summary>
        /// This reads the GalvoRio layout and maps it onto the common FileHead and FileAtt, so the
        /// P and M writers can reuse the result.
        /// </summary>
        private HistoryInfo ReadGalvoRioHistory(string File)
        {
            HistoryInfo info = new HistoryInfo();
            try
            {
                System.IO.FileStream inFile = new System.IO.FileStream(File, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader binreader = new System.IO.BinaryReader(inFile);
                byte[] bytes = binreader.ReadBytes((int)inFile.Length);
                binreader.Close();
                // This list is replaced further down, before any track is added.
                info.Historys = new List<CARTRACK>(21);

                tagPRISARIX_PARAMRESOURCE head = new tagPRISARIX_PARAMRESOURCE();
                int startIndex = 0;
                int indexLength = 0;
                byte[] buffer;
                #region Get Header

                indexLength = 0 + startIndex;
                // The header is copied using the marshaled size of the GalvoRio header type, then
                // decoded into GalvoRio_FileHead.
                buffer = new byte[Marshal.SizeOf(info.GalvoRio_FileHead)];
                Array.Copy(bytes, indexLength, buffer, 0, Marshal.SizeOf(info.GalvoRio_FileHead));
                info.GalvoRio_FileHead = info.GalvoRio_FileHead.GetStruct(buffer);

                // DateLength, DatePtr and FileSize all take the GalvoRio FileSize. IsUnicode is
                // forced to 1.
                head.DateLength = info.GalvoRio_FileHead.FileSize;
                head.DatePtr = info.GalvoRio_FileHead.FileSize;
                head.FileSize = info.GalvoRio_FileHead.FileSize;
                head.FileVersion = info.GalvoRio_FileHead.FileVersion;
                head.IsUnicode = 1;
                // MaxOfItem takes the GalvoRio NumOf field. NumOfItem takes NumOfTrack, so a later
                // write emits as many slots as were read here.
                head.MaxOfItem = info.GalvoRio_FileHead.NumOf;
                head.NumOfItem = info.GalvoRio_FileHead.NumOfTrack;
                head.Reserver = info.GalvoRio_FileHead.Reserver;
                head.strFlag = info.GalvoRio_FileHead.strFlag;
                info.FileHead = head;

                info.Historys = new List<CARTRACK>();
                // The loop is bounded by the GalvoRio track count, which is the same value just
                // stored in FileHead.NumOfItem.
                int count = info.GalvoRio_FileHead.NumOfTrack;
                //get historys GalvoRio
                for (int i = 0; i < count; ++i)
                {
                    CARTRACK tmp = new CARTRACK();
                    __PRISARIX_CARTRACK_ITEM _tmp = new __PRISARIX_CARTRACK_ITEM();
                    __PRISARIX_GALVORIO_CARTRACK_ITEM att = new __PRISARIX_GALVORIO_CARTRACK_ITEM();
                    tmp.Points = new List<__COOD_PAIR>();
                    // The GalvoRio slots are 40048 bytes. For example, slot 1 has its head at
                    // 40116 and its points at 40164.
                    indexLength = 68 + 40048 * i;
                    buffer = new byte[48];
                    Array.Copy(bytes, indexLength, buffer, 0, 48);

                    att = att.GetStruct(buffer);
                    // Only IsDisplayTrack, Name and NumOfPoints carry over into the common track
                    // head. Other GalvoRio head fields are dropped, and GalvoRio_FileAtt stays
                    // unset.
                    _tmp.IsDisplayTrack = att.IsDisplayTrack;
                    _tmp.Name = att.Name;
                    _tmp.NumOfPoints = att.NumOfPoints;
                    tmp.FileAtt = _tmp;

                    // Points begin right after the 48-byte head.
                    indexLength = indexLength + 48;
                    __COOD_PAIR pair = new __COOD_PAIR();
                    for (int j = 0; j < int.Parse(att.NumOfPoints.ToString()); j++)
                    {
                        buffer = new byte[8];
                        Array.Copy(bytes, indexLength, buffer, 0, 8);
                        // The cast keeps the result typed as a coordinate pair before it is added.
                        pair = (__COOD_PAIR)pair.GetStruct(buffer);
                        tmp.Points.Add(pair);
                        indexLength = indexLength + 8;
                    }
                    info.Historys.Add(tmp);
                }
                #endregion Get all traces

                return info;

            }
            catch (Exception e)
            {
                return null;
            }
        }
        #endregion Read
        #endregion write and read historyinfo
        /// <summary>
        /// Serializes the whole HistoryInfo graph, headers and every track with its points, with
        /// BinaryFormatter into memory, then writes it in one call. The output is BinaryFormatter's
        /// own format, not either of the fixed layouts above. Any failure, including a
        /// non-serializable member or an unwritable path, returns false.
        /// </summary>
        public bool WriteHistory(string filepath, HistoryInfo item)
        {
            try
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                formatter.Serialize(ms, item);
                byte[] buffer = ms.ToArray();
                System.IO.File.WriteAllBytes(filepath, buffer);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// One track: a head in two forms plus its points. Both writers and all readers use FileAtt and
    /// Points. The GalvoRio writer builds its head from FileAtt, so GalvoRio_FileAtt plays no part
    /// in writing.
    /// </summary>
    [Serializable()]
    public class CARTRACK
    {
        private __PRISARIX_GALVORIO_CARTRACK_ITEM m_GalvoRio_FileAtt;
        public __PRISARIX_GALVORIO_CARTRACK_ITEM GalvoRio_FileAtt
        {
            get { return m_GalvoRio_FileAtt; }
            set { m_GalvoRio_FileAtt = value; }
        }


        /// <summary>
        /// The common track head. Its NumOfPoints is how many pairs the readers load and how many
        /// GetBytesByHistory writes.
        /// </summary>
        private __PRISARIX_CARTRACK_ITEM m_FileAtt;
        public __PRISARIX_CARTRACK_ITEM FileAtt
        {
            get { return m_FileAtt; }
            set { m_FileAtt = value; }
        }

        /// <summary>
        /// Each pair takes 8 bytes on disk. GetBytesByHistory reads the first FileAtt.NumOfPoints
        /// entries, so the list must hold at least that many.
        /// </summary>
        private List<__COOD_PAIR> m_Points;
        public List<__COOD_PAIR> Points
        {
            get { return m_Points; }
            set { m_Points = value; }
        }

    }
    /// <summary>
    /// With sequential layout and Pack = 1, the two headers are marshaled back to back without
    /// padding. The marshaled size is then the sum of the two types' sizes.
    /// </summary>
    [Serializable()]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _AddressInfo
    {
        tagPRISARIX_RESOURCEFILEHEADER header;
        tagPRISARIX_PARAMETERSADDRESS address;
    }


}
