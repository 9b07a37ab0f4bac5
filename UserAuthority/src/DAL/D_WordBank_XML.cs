using System.Data;
using System.Xml;

namespace UserAuthority.DAL
{
    /// <summary>
    /// 多语言词库 XML (MultiLanguageXML/MultiLanguageWordBank.xml)
    /// </summary>
    public class D_WordBank_XML
    {
        /// <summary>
        /// 读词库到表 (WordCode, LanguageCode, LanguageText); 文件不存在时为空表.
        /// 文件: WordCode 元素 (Code 属性) 下各子元素带 LanguageCode 及 LanguageText 属性
        /// </summary>
        public void _ReadXmlToDtMultiWordBank(string pFilePath, ref DataTable pDt)
        {
            pDt = new DataTable();
            pDt.Columns.Add("WordCode");
            pDt.Columns.Add("LanguageCode");
            pDt.Columns.Add("LanguageText");
            if (!System.IO.File.Exists(pFilePath)) return;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(pFilePath);
            foreach (XmlNode item in doc.DocumentElement.GetElementsByTagName("WordCode"))
            {
                XmlElement elWordCode = item as XmlElement;
                if (elWordCode == null) continue;
                foreach (XmlNode item2 in elWordCode.ChildNodes)
                {
                    XmlElement elLanguage = item2 as XmlElement;
                    if (elLanguage != null)
                    {
                        pDt.Rows.Add(new object[] { elWordCode.GetAttribute("Code"), elLanguage.GetAttribute("LanguageCode"), elLanguage.GetAttribute("LanguageText") });
                    }
                }
            }
        }
    }
}
