/*
 * Static helpers that read and edit an XML file on disk. Every call loads the file into a new
 * XmlDocument, and the write, update and delete methods save it back to the same path, so no state
 * is kept between calls. Those three methods catch any exception and return false, while the read
 * and lookup methods let load or XPath errors reach the caller.
 */
using System;
using System.Xml;

namespace Navi.Control.Autoupdate
{
    public class XmlFile
    {
        
        //写
        public static bool WriteXML(String FileName, String SectionName, String KeyName, String KeyValue)
        {
            bool blnWriteXML = false;
            try
            {
                XmlDocument myDoc = new XmlDocument();
                myDoc.Load(FileName);

                // The section element is always created and appended as a new node, even when a
                // section with this name already exists, so repeated calls add duplicate sections.
                XmlNode upconfig = myDoc.CreateNode(XmlNodeType.Element , SectionName, "");
                
                // The key child is added only when both name and value are non-empty. For example,
                // KeyName "ver" with KeyValue "" still appends an empty section element.
                if ((KeyName.Length > 0) && (KeyValue.Length > 0))
                {
                    XmlElement myid = myDoc.CreateElement(KeyName);
                    XmlText myid_Text = myDoc.CreateTextNode(KeyValue);
                    upconfig.AppendChild(myid);
                    // LastChild is the element appended just above, so the text becomes its
                    // content.
                    upconfig.LastChild.AppendChild(myid_Text);
                }

                XmlElement root = myDoc.DocumentElement;

                root.AppendChild(upconfig);
                myDoc.Save(FileName);
                blnWriteXML = true;

            }
            catch (Exception ex)
            {
                blnWriteXML = false;
            }

            return blnWriteXML;
        }

        //删除
        public static bool DeleteNode(String FileName, String SectionName, String KeyName)
        {
            bool blnDeleteXML = false;
            try
            {
                XmlDocument myDoc = new XmlDocument();
                myDoc.Load(FileName);


                // SectionName is an XPath expression evaluated from the document node, so it must
                // include the path from the root, such as "config/update".
                XmlNodeList nodeList = myDoc.SelectNodes(SectionName);
                if (nodeList != null)
                {
                    foreach (XmlNode xx in nodeList)
                    {
                        // Only the first child named KeyName in each matching section is affected,
                        // because the loop breaks after it.
                        for (int i = 0; i < xx.ChildNodes.Count; i++)
                        {
                            if (xx.ChildNodes[i].Name == KeyName)
                            {
                                // RemoveAll clears the child's content and attributes, but the
                                // element itself stays in the document as an empty tag.
                                xx.ChildNodes[i].RemoveAll();
                                break;
                            }
                        }

                    }
                }

                // The file is saved even when nothing matched, and the method still returns true.
                myDoc.Save(FileName);
                blnDeleteXML = true;

            }
            catch (Exception ex)
            {
                blnDeleteXML = false;
            }
            return blnDeleteXML;
        }

        //更新
        public static bool UpdateXML(String FileName, String SectionName, String KeyName, String KeyValue)
        {
            bool blnUpdateXML = false;
            try
            {
                XmlDocument myDoc = new XmlDocument();
                myDoc.Load(FileName);

                XmlNodeList nodeList = myDoc.SelectNodes(SectionName);
                if (nodeList != null)
                {
                    foreach (XmlNode xx in nodeList)
                    {
                        for (int i = 0; i < xx.ChildNodes.Count; i++)
                        {
                            if (xx.ChildNodes[i].Name == KeyName)
                            {
                                // Setting InnerText replaces all of the child's content with a
                                // single text node.
                                xx.ChildNodes[i].InnerText = KeyValue;
                                break;
                            }
                        }
                    }
                }

                myDoc.Save(FileName);
                blnUpdateXML = true;

            }
            catch (Exception ex)
            {
                blnUpdateXML = false;
            }
            return blnUpdateXML;


        }

        //读
        public static String ReadXML(String FileName, String SectionName, String KeyName)
        {
            string strRead="";
            XmlDocument myDoc =  new XmlDocument();
            myDoc.Load(FileName);

            // If several sections match, each match overwrites strRead, so the value from the last
            // match is returned. If none match, the result is "".
            XmlNodeList nodeList = myDoc.SelectNodes(SectionName);
            if (nodeList != null)
            {
                foreach (XmlNode xx in nodeList)
                {
                    for (int i = 0; i < xx.ChildNodes.Count; i++)
                    {
                        if (xx.ChildNodes[i].Name == KeyName)
                        {
                            strRead = xx.ChildNodes[i].InnerText;
                            break;
                        }
                    }
                }
            }

            myDoc = null;
            return strRead;
        }

        //查找节点
        public static XmlNode FindNode(String FileName, String xPath)
        {
            XmlDocument myDoc = new XmlDocument();
            myDoc.Load(FileName);
            // The node belongs to a document that is never saved, so edits to it do not reach the
            // file. The result is null when nothing matches.
            XmlNode cn = myDoc.SelectSingleNode(xPath);
            return cn;
            
        }

        //返回节点值
        public static String GetNodeValue(String FileName, String xPath)
        {
            XmlDocument myDoc = new XmlDocument();
            myDoc.Load(FileName);
            XmlNode cn = myDoc.SelectSingleNode(xPath);
            // When the path matches nothing, cn is null and this line throws.
            return cn.InnerText;
        }

        //返回节点列表
        public static XmlNodeList GetNodeList(String FileName, String xPath)
        {
            XmlDocument myDoc = new XmlDocument();
            myDoc.Load(FileName);
            // This also throws when the path matches nothing.
            XmlNodeList cnl = myDoc.SelectSingleNode(xPath).ChildNodes;
            return cnl;
        }
    } 
}
