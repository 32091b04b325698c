/*
 * Reads and writes a fixed-size binary navigation info record that is stored as a packed structure
 * whose first 16 bytes hold an MD5 hash of the rest. The tagNaviInfo methods turn the structure
 * into raw bytes and back through unmanaged memory. SaveNaviInfo serializes the record, hashes
 * every byte after the first 16, places the hash in front and writes the file. ReadNaviInfo takes
 * the leading bytes of a file back into the structure.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace GarsaVex.Navione
{
    public class pcNaviParams
    {
        /// <summary>
        /// Pack = 1 keeps the fields back to back with no padding, so the file's byte offsets
        /// follow the declaration order and the first 16 bytes are the md5 field.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct tagNaviInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string md5;                          // MD5 校验码,16位
            public int dataLength;                      // 数据长度（MD5计算的长度）
            public int magicNumber;                     // 魔术字
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string Company;                      // 厂商名
            public int majorVersion;                    // 主版本（从1开始）
            public int minorVersion;                    // 副版本（版本修订，从0开始）
            public int UpdateTime;                      // 制作日期（4位数表示的日期，如0918表示9月18日制作）
            public int ID;                              // ID
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string SN;                           // 产品型号（如ZX806、ZX801AEP）
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string Version;                      // 版本名（如1.0.0.25+0.1+09180021）
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] ASN;                          // 特殊区域识别码（如CA、EU）
            public int NaviTime;                        // 产品经理的地图版本制作时间（4位数表示月日）
            public int AddTime;                         // 产品经理的数据制作时间（4位数表示月日）
            public int HisTime;                         // 产品经理的数据更新时间（4位数表示月日）
            public int PndIsSelect;                     //v2.1添加(=1表示用户可选地图;=0表示用户不可选地图）
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
            public string Pixel;                        //分辨率
            public int VerNum;                          //版本号
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string ConfigFilePath;               //配置文件所在的目录
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string MapVersion;                  //地图导航包的版本号：如10.05
            public int ExistsSubject;                  //是否存在专题信息
            public int SubjectFileVer;                 //专题包版本
            public int SubjectDate;                    //专题包数据修订时间
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string Remark;                       //备注

            /// <summary>
            /// Marshals bytes into the record; input shorter than the record is zero-padded, so a
            /// 100-byte array fills the leading fields and leaves the rest zero or empty.
            /// </summary>
            public tagNaviInfo GetStruct(byte[] b)
            {
                int fullSize = Marshal.SizeOf(typeof(tagNaviInfo));
                int size = fullSize;
                // Extra bytes beyond the record size are ignored, and a short array only limits
                // how much is copied.
                if (size > b.Length)
                    size = b.Length;
                byte[] buffer = new byte[fullSize];
                Array.Copy(b, 0, buffer, 0, size);
                // PtrToStructure needs the data in unmanaged memory, so the padded buffer is
                // staged there and freed after the copy.
                IntPtr mPtr = Marshal.AllocHGlobal(fullSize);
                Marshal.Copy(buffer, 0, mPtr, fullSize);
                tagNaviInfo item =(tagNaviInfo)Marshal.PtrToStructure(mPtr, typeof(tagNaviInfo));
                Marshal.FreeHGlobal(mPtr);
                return item;
            }
            /// <summary>
            /// Inverse of GetStruct: always returns exactly Marshal.SizeOf(tagNaviInfo) bytes.
            /// </summary>
            public byte[] ToBytes(tagNaviInfo item)
            {
                int size = Marshal.SizeOf(typeof(tagNaviInfo));
                byte[] b = new byte[size];
                IntPtr mPtr = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(item, mPtr, false);
                Marshal.Copy(mPtr, b, 0, size);
                Marshal.FreeHGlobal(mPtr);
                return b;
            }
        }
        /// <summary>
        /// Generic serializer for any marshalable object; the caller must pass the object's
        /// unmanaged size, since the buffer is allocated at that size.
        /// </summary>
        public byte[] StructToBytes(object obj, int size)
        {
            byte[] bytes = new byte[size];
            IntPtr buff = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(obj, buff, false);
            Marshal.Copy(buff, bytes, 0, size);
            Marshal.FreeHGlobal(buff);
            return bytes;
        }
        /// <summary>
        /// 保存拥有MD5校验码的导航文件（注：该方法会自动计算并保存MD5校验码，但tagNaviInfo入口结构中的md5、dataLength字段可不填）
        /// </summary>
        /// <param name="item">导航文件信息结构体</param>
        /// <param name="fileName">导航文件路径</param>
        /// <returns>成功返回true，失败返回false</returns>
        public bool SaveNaviInfo(tagNaviInfo item, string fileName)
        {
            try
            {
                byte[] bytes = item.ToBytes(item);
                // The hash covers every byte after the first 16, which is the space the md5 field
                // occupies in the packed layout.
                byte[] newbytes = new byte[bytes.Length - 16];//此时newbytes未包含MD5码
                Array.Copy(bytes, 16, newbytes, 0, newbytes.Length);
                MD5CryptoServiceProvider p = new MD5CryptoServiceProvider();
                byte[] md5Bytes = p.ComputeHash(newbytes);
                // The 16-byte MD5 result overwrites the md5 field's bytes, so whatever md5 held in
                // item is replaced in the written file.
                Array.Copy(md5Bytes, 0, bytes, 0, md5Bytes.Length);
                // The old file is deleted only once the new bytes are ready. A failed delete is
                // ignored; WriteAllBytes then overwrites the file or throws into the outer catch,
                // which returns false.
                try
                {
                    if (File.Exists(fileName))//如果文件已存在则删除
                        File.Delete(fileName);
                }
                catch { }
                File.WriteAllBytes(fileName,bytes);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 读取导航文件
        /// </summary>
        /// <param name="fileName">导航文件路径</param>
        /// <returns>导航文件信息结构体</returns>
        public tagNaviInfo ReadNaviInfo(string fileName)
        {
            tagNaviInfo item = new tagNaviInfo();
            // The stream is opened outside the try, so a missing or locked file throws to the
            // caller rather than returning an empty record.
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);
            try
            {
                int fileLen = (int)fs.Length;
                int size = Marshal.SizeOf(typeof(tagNaviInfo));
                // A file shorter than the record is read whole and then zero-padded by GetStruct,
                // and bytes beyond the record size are never read.
                if (size > fileLen)
                    size = fileLen;
                byte[] b = br.ReadBytes(size);
                item = new tagNaviInfo();
                item = item.GetStruct(b);
                br.Close();
                fs.Close();
                return item;
            }
            catch (Exception)
            {
                // On a read or marshal failure the caller gets the empty record created at the
                // start, with no indication of the error.
                return item;
            }
            finally
            {
                br.Close();
                fs.Close();
            }
        }
    }


}
