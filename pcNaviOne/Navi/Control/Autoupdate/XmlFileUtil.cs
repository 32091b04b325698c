/*
 * Static helpers that each read an XML file from disk, locate nodes by XPath or by child-element
 * name, and, for the three writers, save the whole document back to the same path. Every call
 * loads the file again and keeps no state, so one call's result never depends on an earlier call.
 * WriteXML, DeleteNode and UpdateXML pass any exception to Common.SaveLog and return false.
 * ReadXML, FindNode, GetNodeValue and GetNodeList let load and lookup exceptions reach the caller.
 */
using System;
using System.Xml;
using pcNaviOne;

namespace Navi.Control.Autoupdate
{
	public class XmlFileUtil
	{
		/// <summary>
		/// 创建节点
		/// </summary>
		/// <FileName></FileName>
		/// <SectionName></SectionName>
		/// <KeyName></KeyName>
		/// <KeyValue></KeyValue>
		/// <returns></returns>
		public static bool WriteXML(string FileName, string SectionName, string KeyName, string KeyValue)
		{
			bool ret=false;
			try
			{
				XmlDocument doc=new XmlDocument();
				// Clearing the resolver stops Load from fetching external DTDs or entities named
				// in the file.
				doc.XmlResolver=null;
				doc.Load(FileName);    
				// The new section is appended as the root's last child without checking for an
				// existing one, so two calls with the same SectionName give two sibling sections.
				XmlNode node=doc.CreateNode("element",SectionName,"");
				// The key child is added only when both name and value are non-empty; otherwise an
				// empty section element is written.
				if(KeyName.Length>0 && KeyValue.Length>0)
				{
					XmlElement KeyElement=doc.CreateElement(KeyName);
					XmlText KeyText=doc.CreateTextNode(KeyValue);
					node.AppendChild(KeyElement);
					node.LastChild.AppendChild(KeyText);
				}
				XmlElement root=doc.DocumentElement;
				root.AppendChild(node);
				doc.Save(FileName);
				ret=true;					
			}
			catch(Exception ex)
			{
                Common.SaveLog(ex);
				ret=false;
			}
			return ret;
		}
		/// <summary>
		/// 删除节点内容
		/// </summary>
		/// <FileName></FileName>
		/// <SectionName></SectionName>
		/// <KeyName></KeyName>
		/// <returns></returns>
		public static bool DeleteNode(string FileName, string SectionName, string KeyName)
		{
			bool ret=false;     
			try
			{
				XmlDocument doc=new XmlDocument();
				doc.XmlResolver=null;
				doc.Load(FileName);
				// SectionName is an XPath evaluated from the document node, so it must include the
				// root element, e.g. "Root/Section". In each matching section only the first child
				// named KeyName is touched.
				XmlNodeList nodelist=doc.SelectNodes(SectionName);
				if(nodelist!=null)
				{
					foreach(XmlNode node in nodelist)
					{
						for(int i=0;i<node.ChildNodes.Count;i++)
						{
							if(node.ChildNodes[i].Name==KeyName)
							{
								// RemoveAll clears the child's text, children and attributes but
								// leaves the empty element in place. The file is saved and true
								// returned even if nothing matched.
								node.ChildNodes[i].RemoveAll();
								break;
							}
						}
					}
				}
				doc.Save(FileName);
				ret=true;
			}
			catch(Exception ex)
			{
                Common.SaveLog(ex);
				ret=false;
			}
			return ret;
		}
		/// <summary>
		/// 修改节点内容
		/// </summary>
		/// <FileName></FileName>
		/// <SectionName></SectionName>
		/// <KeyName></KeyName>
		/// <KeyValue></KeyValue>
		/// <returns></returns>
		public static bool UpdateXML(string FileName, string SectionName, string KeyName, string KeyValue)
		{
			bool ret=false; 
			try
			{
				XmlDocument doc=new XmlDocument();
				doc.XmlResolver=null;
				doc.Load(FileName);	
				XmlNodeList nodelist=doc.SelectNodes(SectionName);
                if (nodelist != null)
				{
                    foreach (XmlNode node in nodelist)
                    {
                        for (int i = 0; i < node.ChildNodes.Count; i++)
                        {
                            if (node.ChildNodes[i].Name == KeyName)
                            {
                                // Setting InnerText replaces all content of the first matching
                                // child. When no child has that name, nothing is created.
                                node.ChildNodes[i].InnerText = KeyValue;
                                break;
                            }
                        }
                    }
				}
				doc.Save(FileName);
				ret=true;
			}
			catch(Exception ex)
			{
				Common.SaveLog(ex);
				ret=false;
			}
			return ret;
		}
		/// <summary>
		/// 读取数据
		/// </summary>
		/// <FileName></FileName>
		/// <SectionName></SectionName>
		/// <KeyName></KeyName>
		/// <returns></returns>
		public static string ReadXML(string FileName, string SectionName, string KeyName)
		{
			string ret="";
			XmlDocument doc=new XmlDocument();
			doc.XmlResolver=null;
			doc.Load(FileName);
			XmlNodeList nodelist=doc.SelectNodes(SectionName);
			if(nodelist!=null)
			{
				// The loop runs over every matching section, so the value from the last section
				// that has the key wins; "" is returned when none has it.
				foreach(XmlNode node in nodelist)
				{
					for(int i=0;i<node.ChildNodes.Count;i++)
					{
						if(node.ChildNodes[i].Name==KeyName)
						{
							ret=node.ChildNodes[i].InnerText;
							break;
						}
					}
				}
			}
			doc=null;
			return ret;
		}

		public static XmlNode FindNode(string FileName,string xPath)
		{			
				XmlDocument doc=new XmlDocument();
				doc.XmlResolver=null;
				doc.Load(FileName);
				// The node belongs to a document that is never saved, so changes to it do not
				// reach the file. SelectSingleNode gives null when nothing matches.
				XmlNode node= doc.SelectSingleNode(xPath);;
				return node;			
		}
        /// <summary>
        /// 节点内容
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="xPath"></param>
        /// <returns></returns>
		public static string GetNodeValue(string FileName, string xPath)
		{			
			XmlDocument doc=new XmlDocument();
			doc.XmlResolver=null;
			doc.Load(FileName);
			XmlNode node= doc.SelectSingleNode(xPath);			
            // Throws NullReferenceException when xPath matches nothing.
            return node.InnerText;			
		}
		public static XmlNodeList GetNodeList(string FileName, string xPath)
		{
			XmlDocument doc=new XmlDocument();
			doc.XmlResolver=null;
			doc.Load(FileName);
			// ChildNodes also holds text and comment nodes, not only elements; a non-matching
			// xPath throws here.
			XmlNodeList nodelist = doc.SelectSingleNode(xPath).ChildNodes; 
			return nodelist;
		}
	}
}
