using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;

namespace Common
{
    /// <summary>
    /// 参数 XML 读写: 程序目录下 XML\{节点名}.xml, 节点下每个子节点一个参数, 如
    /// &lt;ManualScaleParam&gt;&lt;ZeroUpperlimit&gt;0.5&lt;/ZeroUpperlimit&gt;...&lt;/ManualScaleParam&gt;
    /// </summary>
    public class XMLHelper
    {
        public static string XmlPath(string nodeName)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML", nodeName + ".xml");
        }

        /// <summary>
        /// 读出节点的参数: 每个子节点一列, 一行; 文件不存在时为 null
        /// </summary>
        public static DataTable GetXmlToDataTable(string nodeName)
        {
            string path = XmlPath(nodeName);
            if (!File.Exists(path)) return null;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);
            DataTable dt = new DataTable(nodeName);
            DataRow dr = dt.NewRow();
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (!(node is XmlElement)) continue;
                dt.Columns.Add(node.Name);
                dr[node.Name] = node.InnerText;
            }
            dt.Rows.Add(dr);
            return dt;
        }

        /// <summary>
        /// 保存节点的参数: 已有子节点改值, 没有的新建
        /// </summary>
        public static void SaveXMLNodesValue(string nodeName, Dictionary<string, string> dic)
        {
            string path = XmlPath(nodeName);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            if (File.Exists(path))
                doc.Load(path);
            else
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
                doc.AppendChild(doc.CreateElement(nodeName));
            }
            foreach (KeyValuePair<string, string> kv in dic)
            {
                XmlNode node = doc.DocumentElement.SelectSingleNode(kv.Key);
                if (node == null) node = doc.DocumentElement.AppendChild(doc.CreateElement(kv.Key));
                node.InnerText = kv.Value;
            }
            doc.Save(path);
        }
    }
}
