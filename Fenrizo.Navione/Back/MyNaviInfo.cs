/*
 * Stores one user record and up to 20 entry records in a single encrypted file. Both record kinds
 * are sequential structs marshalled to byte blocks: an 82-byte user block followed by twenty
 * 284-byte entry slots. Writers first load the current file through _ReadNaviFile and change its
 * entry list. They then serialize the result with GetBytesByNaviInfo into a plaintext temp file
 * named naviInfo.obdarex beside the target, encrypt that temp file into the target with
 * EncryptFile, and delete the temp file. Readers decrypt the file, check a marker, the stored
 * length and a SHA-256 digest, then parse the bytes. Parsing also sets the static naviCount, which
 * later writes copy back into the user block.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using Fenrizo.Navione.Baseinfo;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using GarsaVex.NetWork;

namespace Fenrizo.Navione.Back
{
    /// <summary>
    /// Holds the user name, password and entry list taken from one parsed file. GetBytesByNaviInfo
    /// and ReadCFGInfo are instance methods; every other file operation is static.
    /// </summary>
    public class MyNaviInfo
    {
        /// <summary>
        /// Leaves NaviInfo null, so callers must assign a list before calling GetBytesByNaviInfo.
        /// </summary>
        public MyNaviInfo()
        {
        }
        /// <summary>
        /// User block with sequential, 1-byte-packed layout. Each string is a fixed inline field of
        /// 20 characters, so longer values do not survive marshalling in full.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct tagUser_Info
        {
            /// <summary>
            /// Copied back from naviCount on every save that keeps existing data; a newly created
            /// file gets 20.
            /// </summary>
            public int     strCount;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string  strUserName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string strPassWord;
            /// <summary>
            /// 读取数据
            /// </summary>
            /// <param name="b"></param>
            /// <returns></returns>
            public tagUser_Info GetStruct(byte[] b)
            {
                //指针
                int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(tagUser_Info));
                // Copies Marshal.SizeOf bytes of b into unmanaged memory, so b must be at least
                // that long or Marshal.Copy throws. The struct value this method is called on is
                // not read; callers use a default instance only to reach the method.
                IntPtr pTmp = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
                System.Runtime.InteropServices.Marshal.Copy(b, 0, pTmp, size);
                //结构体
                tagUser_Info info = (tagUser_Info)System.Runtime.InteropServices.Marshal.PtrToStructure(pTmp, typeof(tagUser_Info));
                //释放
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pTmp);
                return info;
            }         
        }

        /// <summary>
        /// Entry record with the same packed layout. strID is the key that _Delete and
        /// _WriteNaviFile match on; strBackTime and strUpdateBackTime are the two fields _Delete
        /// can clear.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct tagNAVI_Info
        {
            public int strID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string strNaviName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string strNaviInfo;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string strVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string strCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string strBackTime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string strRestoreTime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string strUpdateBackTime;
            /// <summary>
            /// 读取数据
            /// </summary>
            /// <param name="b"></param>
            /// <returns></returns>
            public tagNAVI_Info GetStruct(byte[] b)
            {
                //指针
                int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(tagNAVI_Info));
                // Same unmanaged round trip as the user block; callers pass one 284-byte slot per
                // call.
                IntPtr pTmp = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
                System.Runtime.InteropServices.Marshal.Copy(b, 0, pTmp, size);
                //结构体
                tagNAVI_Info info = (tagNAVI_Info)System.Runtime.InteropServices.Marshal.PtrToStructure(pTmp, typeof(tagNAVI_Info));
                //释放
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pTmp);
                return info;
            }
        }
        /// <summary>
        /// Marker written right after the length inside every encrypted file. The readers compare
        /// it before reading any data, and a mismatch makes them throw.
        /// </summary>
        private const ulong FC_TAG = 18158797384510146255UL;
        /// <summary>
        /// Chunk size for the copy loops; the readers split the stored length into whole 1024-byte
        /// reads plus one remainder read.
        /// </summary>
        private const int BUFFER_SIZE = 1024;
        /// <summary>
        /// Entry list in file order; index i is written to slot i on save.
        /// </summary>
        private List<tagNAVI_Info> m_NaviInfo;
        public List<tagNAVI_Info> NaviInfo
        {
            get { return m_NaviInfo; }
            set { m_NaviInfo = value; }
        }

        public string username;
        public string password;
        /// <summary>
        /// Static and shared by all instances. Every parse overwrites it, and _Delete and
        /// _WriteNaviFile read it right after their own _ReadNaviFile call, so that read must come
        /// first.
        /// </summary>
        public static int naviCount;
        /// <summary>
        /// 写数据
        /// </summary>
        /// <param name="item"></param>
        public Byte[] GetBytesByNaviInfo(MyNaviInfo item, tagUser_Info user)
        {
            try
            {
                // Output size is 82 + 20 × 284 = 5764 bytes. Slots with no entry stay zero, and
                // the parser treats them as empty names and stops there.
                Byte[] bytes = new Byte[5764];
                Byte[] bUser = new byte[82];
                // StructToBytes returns a new array, which replaces the one allocated above; the
                // user block fills bytes 0–81.
                bUser = StructToBytes(user, 82);
                Array.Copy(bUser, 0, bytes, 0, bUser.Length);
                
                Byte[] bytes1 = new Byte[5680];
                Byte[] bNavi = new Byte[284];
                tagNAVI_Info naviInfo = new tagNAVI_Info();
                // Reads the list of item, not of this instance. Entries past index 19 are skipped
                // without error, so at most 20 are stored.
                for (int i = 0; i < item.m_NaviInfo.Count; i++)
                {
                    if (i <= 19)
                    {
                        bNavi = StructToBytes(item.m_NaviInfo.ToArray()[i], 284);
                        // Entry i lands at offset 284 × i in the entry area. For example, i = 2
                        // lands at 568 here, which is 650 in the full buffer.
                        Array.Copy(bNavi, 0, bytes1, 284 * i, bNavi.Length);
                    }
                }
                // The entry area begins right after the user block, at offset 82.
                Array.Copy(bytes1, 0, bytes, 82, bytes1.Length);
                return bytes;
            }
            catch (Exception err)
            {
                // Any exception, such as a null entry list, yields null instead of a buffer.
                return null;
            }
        }
      

        /// <summary>
        /// 读取设备信息文件
        /// </summary>
        /// <returns>返回信息对象</returns>
        public MyNaviInfo ReadCFGInfo(string File)
        {
            // Parses an unencrypted file in the same layout as _ReadCFGInfo. On any failure it
            // logs the error and returns null.
            MyNaviInfo item = new MyNaviInfo();
            try
            {
                FileStream fs = new FileStream(File,FileMode.Open,FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                Byte[] bytes = br.ReadBytes((int)fs.Length);
                tagUser_Info UerInfo = new tagUser_Info();
                Byte[] bUser = new byte[82];
                Array.Copy(bytes, 0, bUser, 0,bUser.Length);
                item.username = UerInfo.GetStruct(bUser).strUserName;
                item.password = UerInfo.GetStruct(bUser).strPassWord;
                // Side effect: the shared naviCount now holds this file's strCount.
                naviCount = UerInfo.GetStruct(bUser).strCount;
                int j = 82;
                Byte[] bytes1 = new Byte[284];
                item.NaviInfo = new List<tagNAVI_Info>();
                // The bound adds bytes 0 and 1, which lie inside strCount. With strCount 20 on a
                // little-endian machine the bound is 20 + 0 = 20.
                for (int i = 0; i < Convert.ToInt32(bytes[0]) + Convert.ToInt32(bytes[1]); i++)
                {
                    bytes1 = new Byte[284];
                    // If the data ends before slot i, Array.Copy throws, and the method logs the
                    // error and returns null.
                    Array.Copy(bytes, j, bytes1, 0, 284);
                    tagNAVI_Info infos = new tagNAVI_Info();
                    infos = infos.GetStruct(bytes1);
                    j = j + 284;
                    // The first slot with an empty name ends the list; later slots are not read.
                    if (infos.strNaviName == "")
                        break;
                    item.NaviInfo.Add(infos);
                }
                fs.Close();
                br.Close();
            }
            catch (Exception err)
            {
                NavioneError.SaveLog("MyNaviInfo.cs->ReadCFGInfo", "示例厂商", "读取设备信息出错", err);
                return null;
            }
            return item;
        }

        /// <summary>
        /// 结构体转换成字节流
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        private Byte[] StructToBytes(object obj, int size)
        {
            //自定义大小的字节数组
            Byte[] bytes = new byte[size];
            //指针
            IntPtr pTmp = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            System.Runtime.InteropServices.Marshal.StructureToPtr(obj, pTmp, false);
            System.Runtime.InteropServices.Marshal.Copy(pTmp, bytes, 0, size);
            //释放
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pTmp);
            return bytes;
        }

        /// <summary>
        /// Clears one timestamp on every entry whose strID equals deviceId, then rewrites the file.
        /// Type 0 clears strBackTime and any other value clears strUpdateBackTime. It returns true
        /// without writing when the folder is missing, when deviceId is below 1, or when the file
        /// is absent or parses to null. It returns false only when an exception is thrown,
        /// including a failed integrity check in _ReadNaviFile.
        /// </summary>
        public static bool _Delete(string file,int deviceId,int type)
        {
            try
            {
                if (!System.IO.Directory.Exists(Path.GetDirectoryName(file))) return true;
                if (deviceId < 1) return true;
                // Fixed temp name in the target's folder; a leftover copy from an earlier save is
                // removed first.
                string info = System.IO.Path.GetDirectoryName(file) + "\\naviInfo.obdarex";
                if (System.IO.File.Exists(info))
                    System.IO.File.Delete(info);
                MyNaviInfo NaviInfo = new MyNaviInfo();
                tagUser_Info UserInfo = new tagUser_Info();
                NaviInfo.NaviInfo = new List<tagNAVI_Info>();
                MyNaviInfo info1 = null;
                if (System.IO.File.Exists(file))
                    info1 = _ReadNaviFile(file);
                if (info1 == null)
                    return true;
                // naviCount was just set by the parse inside _ReadNaviFile, so the rewritten user
                // block keeps the stored count, name and password.
                UserInfo.strCount = naviCount;
                UserInfo.strUserName = info1.username;
                UserInfo.strPassWord = info1.password;
                foreach (tagNAVI_Info item in info1.NaviInfo)
                {
                    // Matching entries are rebuilt field by field with one timestamp blanked; all
                    // other entries are copied unchanged, and the order is kept.
                    if (item.strID == deviceId)
                    {
                        tagNAVI_Info naviInfo = new tagNAVI_Info();
                        naviInfo.strID = item.strID;
                        naviInfo.strNaviName = item.strNaviName;
                        naviInfo.strNaviInfo = item.strNaviInfo;
                        naviInfo.strVersion = item.strVersion;
                        naviInfo.strCode = item.strCode;
                        naviInfo.strUpdateBackTime = item.strUpdateBackTime;
                        naviInfo.strBackTime = item.strBackTime;
                        if (type == 0)
                            naviInfo.strBackTime = "";
                        else
                            naviInfo.strUpdateBackTime = "";
                        naviInfo.strRestoreTime = item.strRestoreTime;
                        NaviInfo.NaviInfo.Add(naviInfo);
                    }
                    else
                    {
                        NaviInfo.NaviInfo.Add(item);
                    }
                }

                // Plaintext goes to the temp file, EncryptFile writes the encrypted form over the
                // target, and then the temp file is removed.
                System.IO.File.WriteAllBytes(info,NaviInfo.GetBytesByNaviInfo(NaviInfo, UserInfo));
                EncryptFile(info, file, _key);
                System.IO.File.Delete(info);
                return true;
            }
            catch (Exception err)
            {
                return false;
            }
        }

        /// <summary>
        /// navi.obdarex 的密钥：读写该文件的各处共用
        /// </summary>
        public static string _key = "FILE_ENCRYPTION_KEY_PLACEHOLDER";

        /// <summary>
        /// Replaces the user block with editUser, including its strCount, and keeps the existing
        /// entries. If there is no file, or it parses to null, the file is written with editUser
        /// and no entries. A missing folder returns false here, whereas _Delete returns true for
        /// the same case.
        /// </summary>
        public static bool _WriteNaviFile(string file, tagUser_Info editUser)
        {
            if (!System.IO.Directory.Exists(Path.GetDirectoryName(file))) return false;
            try
            {
                string info = System.IO.Path.GetDirectoryName(file) + "\\naviInfo.obdarex";
                if (System.IO.File.Exists(info))
                    System.IO.File.Delete(info);
                MyNaviInfo NaviInfo = new MyNaviInfo();
                NaviInfo.NaviInfo = new List<tagNAVI_Info>();
                MyNaviInfo info1 = null;
                if (System.IO.File.Exists(file))
                    info1 = _ReadNaviFile(file);
                if (info1 == null)
                {
                }
                else
                {
                    foreach (tagNAVI_Info item in info1.NaviInfo)
                    {
                        NaviInfo.NaviInfo.Add(item);
                    }
                }
                System.IO.File.WriteAllBytes(info,NaviInfo.GetBytesByNaviInfo(NaviInfo, editUser));
                EncryptFile(info, file, _key);
                System.IO.File.Delete(info);
                return true;
            }
            catch (Exception err)
            {
                NavioneError.SaveLog("MyNaviInfo", "_WriteNaviFile", "写参数文件:(string file, tagUser_Info editUser)", err);
                return false;
            }
        }
        /// <summary>
        /// Inserts or replaces one entry by strID and rewrites the file; it returns false on a
        /// missing folder or on any exception, after logging the exception.
        /// </summary>
        public static bool _WriteNaviFile(string file, tagNAVI_Info editItem)
        {
            if (!System.IO.Directory.Exists(Path.GetDirectoryName(file))) return false;
            try
            {
                string info = System.IO.Path.GetDirectoryName(file) + "\\naviInfo.obdarex";
                if (System.IO.File.Exists(info))
                    System.IO.File.Delete(info);
                MyNaviInfo NaviInfo = new MyNaviInfo();
                tagUser_Info UserInfo = new tagUser_Info();
                NaviInfo.NaviInfo = new List<tagNAVI_Info>();
                MyNaviInfo info1 = null;
                if (System.IO.File.Exists(file))
                    info1 = _ReadNaviFile(file);
                // No readable data: any file that parsed to null is deleted, and a fresh file is
                // built with strCount 20, empty credentials and this single entry.
                if (info1 == null)
                {
                    if (System.IO.File.Exists(file))
                        System.IO.File.Delete(file);
                    UserInfo.strCount = 20;
                    UserInfo.strUserName = "";
                    UserInfo.strPassWord = "";
                    NaviInfo.NaviInfo.Add(editItem);
                }
                else
                {
                    UserInfo.strCount = naviCount;
                    UserInfo.strUserName = info1.username;
                    UserInfo.strPassWord = info1.password;
                    bool isEdited = false;
                    foreach (tagNAVI_Info item in info1.NaviInfo)
                    {
                        // Every existing entry with the same strID is replaced in place by
                        // editItem.
                        if (item.strID == editItem.strID)
                        {
                            NaviInfo.NaviInfo.Add(editItem);
                            isEdited = true;
                        }
                        else
                        {
                            NaviInfo.NaviInfo.Add(item);
                        }
                    }
                    // No match means the entry is appended at the end; if that makes more than 20
                    // entries, GetBytesByNaviInfo drops the ones past index 19.
                    if (!isEdited)
                        NaviInfo.NaviInfo.Add(editItem);
                }
                System.IO.File.WriteAllBytes(info, NaviInfo.GetBytesByNaviInfo(NaviInfo, UserInfo));
                EncryptFile(info, file, _key);
                System.IO.File.Delete(info);
                return true;
            }
            catch (Exception err)
            {
                NavioneError.SaveLog("MyNaviInfo", "_WriteNaviFile", "写参数文件", err);
                return false;
            }
        }

        /// <summary>
        /// Decrypts and parses the file in memory. It returns null when the file is missing or when
        /// parsing fails. It throws on a marker, digest or length mismatch, and decryption itself
        /// may throw with a wrong key; callers' try blocks turn these into false.
        /// </summary>
        public static MyNaviInfo _ReadNaviFile(string file)
        {
            if (!System.IO.File.Exists(file)) return null;
            MyNaviInfo item = null;
            string key = _key;
            using (FileStream inFs = File.OpenRead(file))
            {
                int inLen = (int)inFs.Length;
                byte[] buf = new byte[BUFFER_SIZE];
                int rdlen = -1;
                int inPos = 0;
                int outPos = 0;
                byte[] outBytes = new byte[0] { };

                //取出IV值和盐值
                byte[] IV = new byte[16];
                // The file starts with the 16-byte IV and the 16-byte salt in plain form, in the
                // order EncryptFile writes them.
                inFs.Read(IV, 0, 16);
                byte[] salt = new byte[16];
                inFs.Read(salt, 0, 16);
                // The key comes from _key and the per-file salt, so each file needs its own stored
                // salt to be decrypted.
                SymmetricAlgorithm Enc = CreateRijndael(key, salt);
                Enc.IV = IV;

                inPos += 32;

                long outFileLen = -1;
                HashAlgorithm hash = SHA256.Create();

                using (CryptoStream cfs = new CryptoStream(inFs, Enc.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    using (CryptoStream cfsHash = new CryptoStream(Stream.Null, hash, CryptoStreamMode.Write))
                    {
                        BinaryReader br = new BinaryReader(cfs);
                        //先读取加密文件长度值
                        outFileLen = br.ReadInt64();

                        //再读取标签，进行比较
                        UInt64 tag = br.ReadUInt64();
                        if (FC_TAG != tag)
                            throw new Exception("文件被破坏");

                        // For the 5764-byte record, numReads is 5 (5120 bytes) and slack is 644.
                        long numReads = outFileLen / BUFFER_SIZE;
                        long slack = outFileLen % BUFFER_SIZE;
                        int outlen = 0;
                        byte[] tbytes;
                        for (int i = 0; i < numReads; ++i)
                        {
                            rdlen = cfs.Read(buf, 0, buf.Length);
                            // Each chunk grows outBytes by copying the old contents into a new,
                            // larger array.
                            tbytes = new byte[outBytes.Length];
                            Array.Copy(outBytes, tbytes, outBytes.Length);
                            outBytes = new byte[tbytes.Length + rdlen];
                            Array.Copy(tbytes, outBytes, tbytes.Length);
                            Array.Copy(buf, 0, outBytes, tbytes.Length, rdlen);
                            // The same plaintext bytes are hashed, so the result can be compared
                            // with the stored digest.
                            cfsHash.Write(buf, 0, rdlen);

                            inPos += rdlen;
                            outlen += rdlen;
                            outPos += rdlen;
                        }
                        if (slack > 0)
                        {
                            rdlen = cfs.Read(buf, 0, (int)slack);
                            tbytes = new byte[outBytes.Length];
                            Array.Copy(outBytes, tbytes, outBytes.Length);
                            outBytes = new byte[tbytes.Length + rdlen];
                            Array.Copy(tbytes, outBytes, tbytes.Length);
                            Array.Copy(buf, 0, outBytes, tbytes.Length, rdlen);
                            cfsHash.Write(buf, 0, rdlen);
                            // Parsing runs only after the last partial chunk is appended, so the
                            // whole record is present; for the 5764-byte layout this branch is
                            // reached because slack is 644.
                            item = _ReadCFGInfo(outBytes);
                            outlen += rdlen;
                            inPos += rdlen;
                            outPos += rdlen;
                        }

                        // Closing the hashing stream finalizes SHA-256 so hash.Hash can be read.
                        cfsHash.Close();
                        byte[] hashBytes = hash.Hash;
                        byte[] hashFile = new byte[hash.HashSize / 8];
                        // The last 32 decrypted bytes are the SHA-256 digest that EncryptFile
                        // wrote after the data.
                        rdlen = cfs.Read(hashFile, 0, hashFile.Length);
                        if (hashFile.Length != rdlen || !CheckByteArrays(hashFile, hashBytes))
                            throw new Exception("文件被破坏");
                    }
                }
                inFs.Close();
                // outPos counts the plaintext bytes actually read and must equal the stored
                // length.
                if (outPos != outFileLen)
                    throw new Exception("文件大小不匹配");
            }
            return item;
        }
        /// <summary>
        /// Same parsing as ReadCFGInfo, but on a decrypted buffer: the 82-byte user block, then
        /// 284-byte slots until the bound or an empty name. It also sets naviCount, and returns
        /// null after logging if the buffer is too short.
        /// </summary>
        private static MyNaviInfo _ReadCFGInfo(byte[] byDatas)
        {
            MyNaviInfo item = new MyNaviInfo();
            try
            {
                tagUser_Info UerInfo = new tagUser_Info();
                Byte[] bUser = new byte[82];
                Array.Copy(byDatas, 0, bUser, 0, bUser.Length);
                item.username = UerInfo.GetStruct(bUser).strUserName;
                item.password = UerInfo.GetStruct(bUser).strPassWord;
                naviCount = UerInfo.GetStruct(bUser).strCount;
                int j = 82;
                Byte[] bytes1 = new Byte[284];
                item.NaviInfo = new List<tagNAVI_Info>();
                for (int i = 0; i < Convert.ToInt32(byDatas[0]) + Convert.ToInt32(byDatas[1]); i++)
                {
                    bytes1 = new Byte[284];
                    Array.Copy(byDatas, j, bytes1, 0, 284);
                    tagNAVI_Info infos = new tagNAVI_Info();
                    infos = infos.GetStruct(bytes1);
                    j = j + 284;
                    if (infos.strNaviName == "")
                        break;
                    item.NaviInfo.Add(infos);
                }
            }
            catch (Exception err)
            {
                NavioneError.SaveLog("MyNaviInfo.cs->ReadCFGInfo", "示例厂商", "读取设备信息出错", err);
                return null;
            }
            return item;
        }
        /// <summary>
        /// Returns true only when both arrays have the same length and every element matches; it
        /// stops at the first difference.
        /// </summary>
        private static bool CheckByteArrays(byte[] b1, byte[] b2)
        {
            if (b1.Length == b2.Length)
            {

                for (int i = 0; i < b1.Length; ++i)
                {
                    if (b1[i] != b2[i])
                        return false;
                }
                return true;

            }
            return false;

        }

        /// <summary>
        /// PasswordDeriveBytes with SHA-256 and 1000 iterations turns the password and salt into a
        /// 32-byte key for 256-bit Rijndael with PKCS7 padding. The IV is not set here; both
        /// callers assign the IV after this returns.
        /// </summary>
        private static SymmetricAlgorithm CreateRijndael(string password, byte[] salt)
        {
            //生成IV和密钥
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, salt, "SHA256", 1000);

            SymmetricAlgorithm sma = Rijndael.Create();
            sma.KeySize = 256;
            sma.Key = pdb.GetBytes(32);
            sma.Padding = PaddingMode.PKCS7;
            return sma;
        }

        /// <summary>
        /// One shared generator supplies the random IV and salt for every encryption.
        /// </summary>
        static RandomNumberGenerator rand = new RNGCryptoServiceProvider();

        private static byte[] GenerateRandomBytes(int count)
        {
            byte[] bytes = new byte[count];
            rand.GetBytes(bytes);
            return bytes;
        }

        /// <summary>
        /// Output layout: 16-byte IV, 16-byte salt, then the encrypted stream holding the Int64
        /// input length, the marker, the input bytes and their 32-byte SHA-256 digest. For the
        /// 5764-byte record that is 32 + 5824 = 5856 bytes, because 8 + 8 + 5764 + 32 = 5812 bytes
        /// pad up to 364 blocks of 16. File.OpenWrite writes from the start of outFile without
        /// truncating it.
        /// </summary>
        public static void EncryptFile(string inFile, string outFile, string password)
        {
            using (FileStream inFs = File.OpenRead(inFile))
            {
                using (FileStream outFs = File.OpenWrite(outFile))
                {

                    long inFileLen = inFs.Length;
                    int inLen = (int)inFileLen;
                    byte[] buf = new byte[BUFFER_SIZE];
                    int rdlen = -1;
                    int outPos = 0;

                    //生成随机向量和盐用于AES算法
                    byte[] IV = GenerateRandomBytes(16);
                    byte[] salt = GenerateRandomBytes(16);
                    SymmetricAlgorithm Enc = CreateRijndael(password, salt);
                    Enc.IV = IV;

                    //将随机生成的向量和盐写入到文件中
                    outFs.Write(IV, 0, IV.Length);
                    outFs.Write(salt, 0, salt.Length);

                    HashAlgorithm hash = SHA256.Create();
                    using (CryptoStream cfs = new CryptoStream(outFs, Enc.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        using (CryptoStream cfsHash = new CryptoStream(Stream.Null, hash, CryptoStreamMode.Write))
                        {
                            BinaryWriter bw = new BinaryWriter(cfs);
                            //先写入要加密的原始文件长度
                            bw.Write(inFileLen);
                            //再写入标签
                            bw.Write(FC_TAG);

                            // Copies until Read returns 0, feeding each chunk to both the cipher
                            // and the hash.
                            while ((rdlen = inFs.Read(buf, 0, buf.Length)) != 0)
                            {
                                cfs.Write(buf, 0, rdlen);
                                cfsHash.Write(buf, 0, rdlen);
                                outPos += rdlen;
                            }
                            cfsHash.Close();
                            byte[] hashBytes = hash.Hash;
                            // The digest is written inside the encrypted stream, after the data,
                            // which is where the readers look for it.
                            cfs.Write(hashBytes, 0, hashBytes.Length);
                            inFs.Close();
                            cfs.Close();
                            outFs.Close();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Does the same reads and checks as _ReadNaviFile, but streams each plaintext chunk to
        /// outFile instead of parsing it; the digest and length checks run after the data has been
        /// written.
        /// </summary>
        public static void DecryptFile(string inFile, string outFile, string password)
        {

            using (FileStream inFs = File.OpenRead(inFile))
            {
                using (FileStream outFs = File.OpenWrite(outFile))
                {

                    int inLen = (int)inFs.Length;
                    byte[] buf = new byte[BUFFER_SIZE];
                    int rdlen = -1;
                    int inPos = 0;
                    int outPos = 0;

                    //取出IV值和盐值
                    byte[] IV = new byte[16];
                    inFs.Read(IV, 0, 16);
                    byte[] salt = new byte[16];
                    inFs.Read(salt, 0, 16);
                    SymmetricAlgorithm Enc = CreateRijndael(password, salt);
                    Enc.IV = IV;

                    inPos += 32;

                    long outFileLen = -1;
                    HashAlgorithm hash = SHA256.Create();
                    using (CryptoStream cfs = new CryptoStream(inFs, Enc.CreateDecryptor(), CryptoStreamMode.Read))
                    {
                        using (CryptoStream cfsHash = new CryptoStream(Stream.Null, hash, CryptoStreamMode.Write))
                        {

                            BinaryReader br = new BinaryReader(cfs);
                            //先读取加密文件长度值
                            outFileLen = br.ReadInt64();

                            //再读取标签，进行比较
                            UInt64 tag = br.ReadUInt64();
                            if (FC_TAG != tag)
                                throw new Exception("文件被破坏");

                            long numReads = outFileLen / BUFFER_SIZE;
                            long slack = outFileLen % BUFFER_SIZE;
                            for (int i = 0; i < numReads; ++i)
                            {
                                rdlen = cfs.Read(buf, 0, buf.Length);
                                outFs.Write(buf, 0, rdlen);
                                cfsHash.Write(buf, 0, rdlen);

                                inPos += rdlen;
                                outPos += rdlen;
                            }
                            if (slack > 0)
                            {
                                rdlen = cfs.Read(buf, 0, (int)slack);
                                outFs.Write(buf, 0, rdlen);
                                cfsHash.Write(buf, 0, rdlen);

                                inPos += rdlen;
                                outPos += rdlen;
                            }
                            cfsHash.Close();
                            byte[] hashBytes = hash.Hash;
                            byte[] hashFile = new byte[hash.HashSize / 8];
                            rdlen = cfs.Read(hashFile, 0, hashFile.Length);
                            if (hashFile.Length != rdlen || !CheckByteArrays(hashFile, hashBytes))
                                throw new Exception("文件被破坏");
                        }
                    }
                    inFs.Close();
                    outFs.Close();
                    if (outPos != outFileLen)
                        throw new Exception("文件大小不匹配");
                }
            }
        }
    }
}
