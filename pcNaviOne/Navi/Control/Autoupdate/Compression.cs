/*
 * Wraps GZipStream for in-memory byte arrays and single files, SharpZipLib for zip archives of one
 * file or a whole directory tree, and XmlDocument for small section/key edits to XML files.
 * Directory zipping passes one ZipOutputStream to the recursive zipD, and the caller finishes and
 * closes it only after the walk. Both zip extractors check each entry against the target folder
 * with IsWithinDirectory before writing. Error handling differs by method: some log through
 * pcNaviOne.Common.SaveLog and return a flag or message string, others let exceptions reach the
 * caller. Each XmlFile method loads the file afresh, and the write methods save it back at once.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Xml;
using pcNaviOne;
using GarsaVex.NetWork;
namespace Navi.Control.Autoupdate
{
    /// <summary>
    /// 压缩类，封装了各种常用的压缩方法
    /// </summary>
    public class Compression
    { 
        /// <summary>
        /// 压缩
        /// </summary>
        /// <param name="source">需要压缩的数据</param> 
        /// <returns>压缩完成的数据</returns>
        public static byte[] Compress(byte[] source)
        {
            byte[] compressBytes = null;
            MemoryStream tempMemoryStream = null;
            GZipStream zipoutStream = null;
            tempMemoryStream = new MemoryStream();
            zipoutStream = new GZipStream(tempMemoryStream, CompressionMode.Compress, false);
            zipoutStream.Write(source, 0, source.Length);
            // The GZipStream must be closed before ToArray, because closing is what flushes the
            // last deflate block and the gzip trailer. Since leaveOpen is false this also closes
            // the MemoryStream, and ToArray still works on a closed MemoryStream.
            zipoutStream.Close();
            compressBytes = tempMemoryStream.ToArray();
            if (tempMemoryStream != null)
            {
                tempMemoryStream.Close();
            }
            return compressBytes;
        }

        /// <summary>
        /// 将传入的二进制字符串资料解压缩
        /// </summary>
        /// <param name="source">已压缩的数据</param> 
        /// <returns>解压缩完成的数据</returns>
        public static byte[] Decompress(byte[] source)
        {
            byte[] decomperssBytes = null;
            MemoryStream tempMemoryStrem = null;
            // Decompressed bytes build up here in 1024-byte chunks until Read returns 0, so the
            // output size need not be known in advance.
            MemoryStream outStream = new MemoryStream();
            GZipStream zipStream = null;

            tempMemoryStrem = new MemoryStream(source);
            // leaveOpen is true, so the source MemoryStream is not closed with the GZipStream and
            // is closed separately below.
            zipStream = new GZipStream(tempMemoryStrem, CompressionMode.Decompress, true);
            while (true)
            {
                byte[] tempBytes = new byte[1024];
                int i = zipStream.Read(tempBytes, 0, tempBytes.Length);
                if (i > 0)
                {
                    outStream.Write(tempBytes, 0, i);
                }
                else
                {
                    break;
                }
            }
            if (zipStream != null)
            {
                zipStream.Close();
            }
            if (tempMemoryStrem != null)
            {
                tempMemoryStrem.Close();
            }
            outStream.Flush();
            decomperssBytes = outStream.ToArray();
            return decomperssBytes;
        }

        /// <summary>
        /// 压缩文件。
        /// </summary>
        /// <param name="sourceFile">要压缩的文件路径，全路径格式</param>
        /// <param name="destinationFile">压缩后的文件路径，全路径格式</param>
        public static void CompressFile(string sourceFile, string destinationFile)
        {
            // Every failure is caught, including the FileNotFoundException thrown just below. It
            // is logged and shown in a message box with the source path, and the method then
            // returns normally, so callers cannot tell whether the destination file was written.
            try
            {
                //如果文件不存在，则报错
                if (!File.Exists(sourceFile))
                    throw new FileNotFoundException();

                //创建文件流，读入sourceFile文件
                using (FileStream sourceStream = new FileStream(
                          sourceFile,
                          FileMode.Open, FileAccess.Read, FileShare.Read))
                {

                    //新建一个字节数组，用于读入文件流
                    byte[] data = new byte[sourceStream.Length];

                    //读取文件流
                    int size = sourceStream.Read(
                      data, 0, System.Convert.ToInt32(data.Length));

                    //确定读取正确
                    if (size != data.Length)
                        throw new ApplicationException();

                    //压缩文件流
                    using (FileStream destinationStream =
                              new FileStream(destinationFile,
                                FileMode.Create, FileAccess.Write))
                    {
                        // The gzip trailer is written when this inner using disposes the
                        // GZipStream. Because leaveOpen is true, the FileStream is closed
                        // afterwards by the outer using, once the trailer is in it.
                        using (GZipStream zipStream =
                          new GZipStream(destinationStream,
                                CompressionMode.Compress, true))
                        {
                            //写入已压缩文件
                            zipStream.Write(data, 0, data.Length);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                pcNaviOne.Common.SaveLog(ex);
                System.Windows.Forms.MessageBox.Show(ex.Message + "\r\n" + sourceFile);
            }
        }

        /// <summary>
        /// 解压缩文件
        /// </summary>
        /// <param name="sourceFile">已压缩的文件名，全路径名</param>
        /// <param name="destinationFile">解压缩后的文件名，全路径名</param>
        public static void DecompressFile(string sourceFile, string destinationFile)
        {
            //如果文件不存在，则报错
            if (!File.Exists(sourceFile))
                throw new FileNotFoundException();

            //创建文件流，读入已压缩文件
            using (FileStream sourceStream = new FileStream(
                      sourceFile, FileMode.Open))
            {
                // Receives the last field of the gzip trailer, the uncompressed length modulo 2^32
                // stored little-endian. BitConverter below reads these bytes in the machine's byte
                // order.
                byte[] lengthData = new byte[4];

                //设置当前流的位置为流末尾的最后4个字节
                int pos = System.Convert.ToInt32(sourceStream.Length) - 4;
                // For a 30-byte compressed file pos is 26, so the bytes at offsets 26 to 29 are
                // read.
                sourceStream.Position = pos;
                sourceStream.Read(lengthData, 0, 4);

                //设置当前流的位置为流的开始
                sourceStream.Position = 0;

                //这就是原始文件长度
                int i = BitConverter.ToInt32(lengthData, 0);

                //新建一个字节数组，用于读入文件流
                byte[] data = new byte[i + 100];

                //创建文件流，读入sourceFile文件
                using (GZipStream zipStream = new GZipStream(
                          sourceStream, CompressionMode.Decompress, true))
                {
                    // This method catches nothing, so a missing file, a bad stream or a write
                    // error reaches the caller.
                    int alreadyRead = 0;
                    int toRead = 0;

                    //解压缩
                    while (true)
                    {
                        // Each Read asks for up to 100 bytes at offset toRead, which is why data
                        // was sized as the recorded length plus 100. For a 250-byte original the
                        // buffer is 350 bytes; once toRead reaches 250, the next request of 100 at
                        // offset 250 still fits, returns 0 and ends the loop.
                        int read = zipStream.Read(data, toRead, 100);
                        if (read == 0)
                        {
                            break;
                        }
                        toRead += read;
                        alreadyRead += read;
                    }

                    //创建文件
                    using (FileStream destinationStream = new
                         FileStream(destinationFile, FileMode.Create))
                    {

                        //写入解压缩的文件
                        destinationStream.Write(data, 0, alreadyRead);
                        destinationStream.Flush();
                    }
                }
            }
        }

        /// <summary>
        /// 压缩文件夹
        /// </summary>
        /// <param name="sourcePath">要压缩的文件夹名，全路径名</param>
        public static void CompressDirectory(string sourcePath)
        {
            // GetFiles lists only files directly in sourcePath, not subfolders. The list is taken
            // before the loop, so the .zip files created here are not compressed again. Each
            // output holds a gzip stream, not a zip archive. A failing file is reported by
            // CompressFile's catch, and the loop continues with the next one.
            string[] floders = Directory.GetFiles(sourcePath);
            for (int i = 0; i < floders.Length; i++)
            {
                string firstname = floders[i];
                // The last four characters are replaced, which fits a three-letter extension:
                // "C:\data\map.dat" becomes "C:\data\map.zip".
                string secondname = floders[i].Remove(floders[i].Length - 4, 4) + ".zip";
                CompressFile(firstname, secondname);
            }
        }

        /// <summary>
        /// Writes a zip archive holding only sFile1, stored under its bare file name, with level
        /// passed straight to SharpZipLib's SetLevel (0 stores, 9 compresses most). Any exception
        /// returns false instead of being thrown; true means Finish and Close completed.
        /// </summary>
        public static bool ZipFile(string ZipedFile, string sFile1, int level)
        {
            #region
            try
            {
                //创建压缩文件

                ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry = null;
                FileStream fs = null;
                // The whole file is read into memory first so that its size and CRC can be set on
                // the entry before PutNextEntry.
                ICSharpCode.SharpZipLib.Checksum.Crc32 crc =
                            new ICSharpCode.SharpZipLib.Checksum.Crc32();

                ICSharpCode.SharpZipLib.Zip.ZipOutputStream s =

                        new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(ZipedFile));
                s.SetLevel(level);
                fs = File.OpenRead(sFile1);
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                theEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(Path.GetFileName(sFile1));
                theEntry.DateTime = DateTime.Now;
                theEntry.Size = fs.Length;
                fs.Close();
                crc.Reset();
                crc.Update(buffer);
                theEntry.Crc = crc.Value;
                s.PutNextEntry(theEntry);
                s.Write(buffer, 0, buffer.Length);
                s.Finish();
                s.Close();
                return true;
            }
            catch
            {
                return false;
            }
            #endregion
        }

        /// <summary>
        /// 解压缩一个 zip 文件。
        /// </summary>
        /// <param name="zipfilepath">需解压缩的 zip 文件，全路径</param>
        /// <param name="unzippath">解压缩的目标路径</param>
        public static void UnZip(string zipfilepath, string unzippath)
        {
            #region
            ICSharpCode.SharpZipLib.Zip.ZipInputStream s =
                    new ICSharpCode.SharpZipLib.Zip.ZipInputStream(File.OpenRead(zipfilepath));
            ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
            // 循环读取压缩文件目录
            while ((theEntry = s.GetNextEntry()) != null)
            {
                string fileName, directoryName;

                // 从目标路径中提取目录
                directoryName = Path.GetDirectoryName(unzippath);

                // 从压缩文件名称中提取不包括目录结构的文件名
                fileName = Path.GetFileName(theEntry.Name);

                // 创建目标目录
                Directory.CreateDirectory(directoryName);

                // Entries whose names end in a separator have an empty file name, so nothing is
                // written for them.
                if (fileName != String.Empty)
                {
                    // 压缩大小为0时跳过该条目
                    if (theEntry.CompressedSize == 0)
                    {
                        // This skips only this entry; later entries are still read.
                        continue;
                    }
                    // 只解压位于目标目录之内的条目
                    if (!IsWithinDirectory(directoryName, unzippath + theEntry.Name))
                    {
                        continue;
                    }
                    // 提取路径创建目录
                    directoryName = Path.GetDirectoryName(unzippath + theEntry.Name);
                    // 创建提取路径
                    Directory.CreateDirectory(directoryName);

                    // Data is copied in 2048-byte chunks. Read on the ZipInputStream returns 0 at
                    // the end of the current entry, not of the archive, and the outer loop then
                    // moves to the next entry.
                    FileStream streamWriter = File.Create(unzippath + theEntry.Name);
                    int size = 2048;
                    byte[] data = new byte[2048];
                    // 读出数据写到实际文件
                    while (true)
                    {
                        size = s.Read(data, 0, data.Length);
                        if (size > 0)
                        {
                            streamWriter.Write(data, 0, size);
                        }
                        else
                        {
                            break;
                        }
                    }
                    streamWriter.Close();
                }
            }
            // Nothing in UnZip is caught, so errors from opening, reading or writing reach the
            // caller.
            s.Close();
            #endregion
        }

        /// <summary>
        /// Zips the whole tree under strDirectory into strZip, naming entries relative to
        /// strDirectory. The trailing separator added here lets zipD strip exactly the root prefix
        /// from each path.
        /// </summary>
        public static void ZipDirectory(string strDirectory, string strZip)
        {
            #region
            if (strDirectory[strDirectory.Length - 1] != Path.DirectorySeparatorChar)
                strDirectory += Path.DirectorySeparatorChar;

            ICSharpCode.SharpZipLib.Zip.ZipOutputStream s =
                        new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(strZip));
            s.SetLevel(6); // 压缩质量和压缩速度的平衡点
            // strFile and staticFile start equal; strFile changes with each recursion while
            // staticFile stays the root.
            zipD(strDirectory, s, strDirectory);
            s.Finish();
            s.Close();
            #endregion
        }

        /// <summary>
        /// 压缩目录
        /// </summary>
        /// <param name="strFile">源目录</param>
        /// <param name="s">压缩输出流</param> 
        /// <param name="staticFile">根目录，用于计算压缩包内的相对路径</param> 
        private static void zipD(string strFile, ICSharpCode.SharpZipLib.Zip.ZipOutputStream s, string staticFile)
        {
            #region
            if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar)
                strFile += Path.DirectorySeparatorChar;
            ICSharpCode.SharpZipLib.Checksum.Crc32 crc =
                            new ICSharpCode.SharpZipLib.Checksum.Crc32();
            // Returns both files and subfolders. Subfolders recurse with the same stream and root,
            // so every file ends up in the one archive; empty folders add no entry.
            String[] filenames = Directory.GetFileSystemEntries(strFile);
            foreach (string file in filenames)// 遍历所有的文件和目录 
            {
                if (Directory.Exists(file))
                {
                    zipD(file, s, staticFile);
                }
                else // 否则直接压缩文件
                {
                    //打开压缩文件 
                    FileStream fs = File.OpenRead(file);

                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);
                    // staticFile ends with a separator, so LastIndexOf finds that final character
                    // and the substring keeps the path below the root: root "C:\data\" and file
                    // "C:\data\sub\a.txt" give the entry name "sub\a.txt".
                    string tempfile = file.Substring(staticFile.LastIndexOf("\\") + 1);
                    ICSharpCode.SharpZipLib.Zip.ZipEntry entry =
                            new ICSharpCode.SharpZipLib.Zip.ZipEntry(tempfile);

                    // The entry time is the moment of zipping, not the file's own timestamp.
                    entry.DateTime = DateTime.Now;
                    entry.Size = fs.Length;
                    fs.Close();
                    crc.Reset();
                    crc.Update(buffer);
                    entry.Crc = crc.Value;
                    s.PutNextEntry(entry);
                    // Entries are not closed one by one: PutNextEntry for the next file, or Finish
                    // in ZipDirectory, completes the current entry.
                    s.Write(buffer, 0, buffer.Length);
                }
            }
            #endregion
        }
        /// <summary>
        /// 解压缩一个 zip 文件。
        /// </summary>
        /// <param name="TargetFile">需解压缩的 zip 文件，全路径</param>
        /// <param name="fileDir">解压缩的目标路径</param> 
        public static string unZipDirectory(string TargetFile, string fileDir)   //解压缩zip
        {
            #region
            // Des is the return value. It stays a single space unless an entry is a file in the
            // archive root, in which case it takes that file's name, and the last such entry wins.
            // After logging, an exception returns "1; " followed by the message instead.
            string Des = " "; ;
            try
            {
                ICSharpCode.SharpZipLib.Zip.ZipInputStream s = new
                    ICSharpCode.SharpZipLib.Zip.ZipInputStream(File.OpenRead(TargetFile.Trim()));
                ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
                // rootDir is the folder the next file is written to. It carries over between
                // entries and changes only in the branches below.
                string rootDir = fileDir;
                string rootFile = " ";

                while ((theEntry = s.GetNextEntry()) != null)
                {
                    // 只解压位于目标目录之内的条目
                    if (!IsWithinDirectory(fileDir + "\\", fileDir + "\\" + theEntry.Name))
                    {
                        continue;
                    }
                    // For entries two or more levels deep, rootFile becomes the first folder with
                    // a trailing backslash, so "a\b\c.txt" gives "a\". For "a\c.txt" it stays "a".
                    rootFile = Path.GetDirectoryName(theEntry.Name);
                    if (rootFile.IndexOf("\\") >= 0)
                    {
                        rootFile = rootFile.Substring(0, rootFile.IndexOf("\\") + 1);
                    }
                    string pathName = Path.GetDirectoryName(theEntry.Name);
                    string fileName = Path.GetFileName(theEntry.Name);
                    //pathName 不为空时创建解压目录 
                    if (pathName != String.Empty)
                    {
                        // For "a\b\c.txt" this is fileDir\a\b, created if missing. Folder entries
                        // such as "a\" also pass through here, so empty folders are recreated.
                        rootDir = fileDir + "\\" + pathName;
                        if (!Directory.Exists(rootDir))
                        {
                            Directory.CreateDirectory(rootDir);
                        }
                    }
                    //pathName 为空时，fileName 不为空  根目录存在文件时 
                    else if (pathName == String.Empty && fileName != "")
                    {
                        rootDir = fileDir;
                        Des = fileName;
                    }
                    //pathName 不为空  fileName 不为空 
                    else if (pathName != " " && fileName != "")
                    {
                        //根目录下的第一级子目录的子目录 
                        if (pathName.IndexOf("\\") > 0)
                        {
                            rootDir = fileDir + "\\" + pathName;
                        }
                    }
                    //目录下有不属于目录名的文件就把RootDir 定位到 RootFile 
                    if (pathName == rootFile)
                    {
                        rootDir = fileDir + "\\" + rootFile;
                    }
                    if (fileName != String.Empty)
                    {
                        // Entry "a\c.txt" is written to fileDir\a\c.txt, and a root-level "c.txt"
                        // to fileDir\c.txt.
                        FileStream streamwriter = File.Create(rootDir + "\\" + fileName);
                        int size = 2048;
                        byte[] data = new byte[2048];
                        while (true)
                        {
                            size = s.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                streamwriter.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }
                        streamwriter.Close();
                    }
                }
                s.Close();
                return Des;
            }
            catch (Exception ex)
            {
                pcNaviOne.Common.SaveLog(ex);
                return "1; "+ex.Message;
            }
            #endregion
        }

        /// <summary>
        /// 判断路径是否位于指定目录之内
        /// </summary>
        internal static bool IsWithinDirectory(string baseDir, string path)
        {
            // Both paths are made absolute, and the base gets exactly one trailing separator. So
            // base "C:\out" admits "C:\out\a.txt" but rejects "C:\outer\a.txt" and
            // "C:\out\..\x.txt". Case is ignored.
            string fullBase = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }
    }
    /// <summary>
    /// Static helpers with no shared state. Each call loads FileName into a new XmlDocument with
    /// XmlResolver set to null, so external DTDs and entities are not fetched.
    /// </summary>
    public class XmlFile
    {
        /// <summary>
        /// 向XML文件中增加节点
        /// </summary>
        /// <param name="FileName">XML文件名</param>
        /// <param name="SectionName">节点名</param>
        /// <param name="KeyName">元素名</param>
        /// <param name="KeyValue">元素值</param>
        /// <returns>bool</returns>
        public static bool WriteXML(string FileName, string SectionName, string KeyName, string KeyValue)
        {
            bool result = false;
            try
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(FileName);
                // The section element is appended at the end of the root's children. It gets a
                // KeyName child holding KeyValue only when both strings are non-empty, so an empty
                // KeyName still appends an empty section.
                XmlNode newsNode = document.CreateNode(XmlNodeType.Element, SectionName, "");
                XmlElement verID;
                XmlText text_verID;
                if ((KeyName.Length > 0) && (KeyValue.Length > 0))
                {
                    verID = document.CreateElement(KeyName);
                    text_verID = document.CreateTextNode(KeyValue);
                    newsNode.AppendChild(verID);
                    // LastChild is the verID element appended on the line above.
                    newsNode.LastChild.AppendChild(text_verID);
                }
                XmlElement root = document.DocumentElement;
                root.AppendChild(newsNode);
                document.Save(FileName);
                result = true;
            }
            catch (Exception ex)
            {
                pcNaviOne.Common.SaveLog(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 删除XML文件中的节点
        /// </summary>
        /// <param name="FileName">文件名</param>
        /// <param name="SectionName">节点名</param>
        /// <param name="KeyName">元素名</param>
        /// <returns>bool</returns>
        public static bool DeleteNode(string FileName, string SectionName, string KeyName)
        {
            bool result = false;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(FileName);
                // SectionName is an XPath evaluated from the document node, so it must include the
                // root element: "Config/Version" selects Version elements under a root named
                // Config.
                XmlNodeList verList = xmlDoc.SelectNodes(SectionName);
                if (verList != null)
                {
                    foreach (XmlNode xn in verList)
                    {
                        for (int i = 0; i < xn.ChildNodes.Count; i++)
                        {
                            if (xn.ChildNodes[i].Name == KeyName)
                            {
                                // RemoveAll clears the children and attributes of the first
                                // matching child but keeps the element itself as an empty element.
                                // Later children with the same name are left as they are.
                                xn.ChildNodes[i].RemoveAll();
                                break;
                            }
                        }
                    }
                }
                // The file is saved and true returned even when nothing matched.
                xmlDoc.Save(FileName);
                result = true;
            }
            catch (Exception ex)
            {
                pcNaviOne.Common.SaveLog(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 更新XML文件中的数据
        /// </summary>
        /// <param name="FileName">文件名</param>
        /// <param name="SectionName">节点名</param>
        /// <param name="KeyName">元素名</param>
        /// <param name="KeyValue">元素值</param>
        /// <returns>bool</returns>
        public static bool UpdateXML(string FileName, string SectionName, string KeyName, string KeyValue)
        {
            bool result = false;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(FileName);
                XmlNodeList verList = xmlDoc.SelectNodes(SectionName);
                if (verList != null)
                {
                    foreach (XmlNode xn in verList)
                    {
                        for (int i = 0; i < xn.ChildNodes.Count; i++)
                        {
                            if (xn.ChildNodes[i].Name == KeyName)
                            {
                                // Only the first child named KeyName in each matched section is
                                // changed. If a section has none, nothing is added and true is
                                // still returned.
                                xn.ChildNodes[i].InnerText = KeyValue;
                                break;
                            }
                        }
                    }
                }
                xmlDoc.Save(FileName);
                result = true;
            }
            catch (Exception ex)
            {
                pcNaviOne.Common.SaveLog(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 读取XML文件的数据
        /// </summary>
        /// <param name="FileName">文件名</param>
        /// <param name="SectionName">节点名</param>
        /// <param name="KeyName">元素名</param>
        /// <returns></returns>
        public static string ReadXML(string FileName, string SectionName, string KeyName)
        {
            // Load errors are not caught here. The break leaves only the inner loop, so with
            // several matching sections the value from the last section that has KeyName wins; the
            // result is "" when none has it.
            string result = "";
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(FileName);
            XmlNodeList verList = doc.SelectNodes(SectionName);
            if (verList != null)
            {
                foreach (XmlNode xn in verList)
                {
                    for (int i = 0; i < xn.ChildNodes.Count; i++)
                    {
                        if (xn.ChildNodes[i].Name == KeyName)
                        {
                            result = xn.ChildNodes[i].InnerText;
                            break;
                        }
                    }
                }
            }
            doc = null;
            return result;

        }

        /// <summary>
        /// 在文档中查找XmlNode
        /// </summary>
        /// <param name="FileName">文档名</param>
        /// <param name="xPath">XmlNode的XPath信息</param>
        /// <returns>如果未能找到, 则返回为null</returns>
        public static XmlNode FindNode(string FileName, string xPath)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(FileName);
            // Returns null when xPath matches nothing. The node belongs to a document loaded only
            // for this call, so edits to it are not written to FileName unless the caller saves
            // its OwnerDocument.
            XmlNode node = doc.SelectSingleNode(xPath);
            return node;
        }

        /// <summary>
        /// 在文档中直接获取XmlNode的值.
        /// 如果找不到指定的Node, 返回""
        /// </summary>
        /// <param name="FileName">文档名</param>
        /// <param name="xPath">XmlNode的XPath信息</param>
        /// <returns></returns>
        public static string GetNodeValue(string FileName, string xPath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // An empty file name returns "" without touching the disk.
            if (FileName == "") return ""; 
            try
            {
                xmlDoc.Load(FileName);
            }
            catch (Exception ex)
            {
                // Load failures are logged through FileLog rather than SaveLog and turned into "".
                Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("Autoupdate.cs", "FileName " + FileName + " ex.Message" + ex.Message);
                return "";
            }
            XmlNode node = xmlDoc.SelectSingleNode(xPath);
            if (node == null) return "";
            return node.InnerText;
        }
        /// <summary>
        /// 从XML文档中获取XmlNode的XmlNodeList
        /// </summary>
        /// <param name="FileName">文档名</param>
        /// <param name="xPath">XmlNode的XPath信息</param>
        /// <returns>XmlNode的XmlNodeList</returns>
        public static XmlNodeList GetNodeList(string FileName, string xPath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(FileName);
            // If xPath matches nothing, SelectSingleNode returns null and reading ChildNodes
            // throws NullReferenceException. Load errors also propagate to the caller.
            XmlNodeList nl = xmlDoc.SelectSingleNode(xPath).ChildNodes;
            return nl;
        }
    }
}
