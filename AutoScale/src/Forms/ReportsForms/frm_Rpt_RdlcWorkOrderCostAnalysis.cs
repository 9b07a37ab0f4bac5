/*
 * Shows work-order material usage in a report viewer, with one added report column for each data
 * column except WorkOrderNo. On load, ModifyRdlc renames each of those columns in place to a
 * random four-letter name from GetColName. SetRdlcColumn then clones the template's first field,
 * column and cells to add a matching report column titled with the column's caption. GetRdlcStream
 * serializes the edited template, which is loaded into LocalReport and bound to the renamed table.
 * The renaming therefore has to happen before the binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using AutoScale.BLL;
using System.Data;
using Microsoft.Reporting.WinForms;
namespace AutoScale.Forms.ReportsForms
{
    public partial class frm_Rpt_RdlcWorkOrderCostAnalysis : Form
    {
        /// <summary>
        /// Usage data. ModifyRdlc renames its columns, so the caller's table object is changed too.
        /// </summary>
        DataTable dtOrderCost = null;
        /// <summary>
        /// Language table with ControlName and ControlText columns, searched by GetLangName.
        /// </summary>
        DataTable dtLang = null;

        Dictionary<string, string> colNames = new Dictionary<string, string>();//使用给定模板修改后获取的列名称作为键，随机生成其他字母作为值
        Dictionary<string, string> colTitle = new Dictionary<string, string>();//模板列名作为键，替换的列名称作为值
        /// <summary>
        /// Every name GetColName has returned, checked so that no two renamed columns share a name.
        /// </summary>
        List<string> randNameLsit = new List<string>();
        /// <summary>
        /// Shared generator: it draws the first letter of each name and supplies part of the seed
        /// for later letters.
        /// </summary>
        Random colNameRand = new Random();
        public frm_Rpt_RdlcWorkOrderCostAnalysis()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 则可以修改列名,修改渲染后的模板,不再使用固定的列
        /// </summary>
        /// <param name="pDtOrderCost">工单用料数据</param>
        /// <param name="pDtLang">多语言设置</param>
        public frm_Rpt_RdlcWorkOrderCostAnalysis(DataTable pDtOrderCost, DataTable pDtLang)
        {
            // The tables are only stored here; all work happens in the Load handler.
            InitializeComponent();
            dtOrderCost = pDtOrderCost;
            dtLang = pDtLang;
        }

        private void frm_Rpt_RdlcWorkOrderCostAnalysis_Load(object sender, EventArgs e)
        {
            // Uses the given default title when no language row matches this form.
            this.Text = GetLangName("frm_Rpt_WorkOrderCostAnalysis", "工单用料统计");
            // Current time as twelve digits, year down to second, appended to the display name
            // below.
            string dateFlag = DateTime.Now.ToString("yyMMddHHmmss");//添加新导出Rdlc文件的随机数
            // Renames dtOrderCost's columns as a side effect, and the data source below depends on
            // those names.
            XmlDocument rdlcXmlDoc = ModifyRdlc(dtOrderCost);
            // The stream is disposed when the block ends; LoadReportDefinition reads it inside the
            // block.
            using (var newRdlc = GetRdlcStream(rdlcXmlDoc))//rdlcXmlDoc为修改字段之后的rdlc
            {
                //----加载修改之后的Rdlc----
                reportViewer1.LocalReport.DisplayName = this.Text + dateFlag;
                reportViewer1.Messages = new ReportViewMessageClass();
                reportViewer1.LocalReport.LoadReportDefinition(newRdlc);
                reportViewer1.LocalReport.DataSources.Clear();
                // The data source name must match the template's dataset, and the table's columns
                // now carry the names of the added fields.
                var rds = new ReportDataSource("WOCostAnalysisE", dtOrderCost);
                reportViewer1.LocalReport.DataSources.Add(rds);
                reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
                reportViewer1.ZoomMode = ZoomMode.PageWidth;
                reportViewer1.ZoomPercent = 100;
                //添加自定义参数
                ReportParameter[] para = new ReportParameter[] { new ReportParameter("PTitle", this.Text) };
                // Only PTitle is passed; the template must declare a parameter of that name.
                reportViewer1.LocalReport.SetParameters(para);
                //刷新
                this.reportViewer1.RefreshReport();
            }
        }

        private XmlDocument ModifyRdlc(DataTable dt)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Loads the template from Forms/Reports under the start path; a missing file throws
            // here.
            xmlDoc.Load(Application.StartupPath + "/Forms/Reports/WorkOrderCostAnalysis.rdlc");


            // Renaming a column inside this loop leaves the column collection unchanged, so
            // iteration continues. Columns are added in table order after the template's own
            // columns.
            foreach (System.Data.DataColumn col in dt.Columns)
            {
                // WorkOrderNo keeps its name and gets no added report column.
                if (col.ColumnName == "WorkOrderNo")//查询条件列不修改该列
                {
                    continue;
                }
                // Read before renaming because a column without an explicit caption reports its
                // column name as caption. Read afterwards, the title would be the random name.
                string colTitle = col.Caption;
                col.ColumnName = GetColName(4);
                string newColName = col.ColumnName;
                SetRdlcColumn(xmlDoc, newColName, colTitle);
            }
            //修改Rdlc配比报表宽度
            double newWidth = 0;
            // Sums every column width after removing the "cm" text, including the columns just
            // added. Example: 2cm and 3.5cm give 5.5, written back as "5.5cm".
            var columnNodeList = xmlDoc.GetElementsByTagName("TablixColumns");
            for (int j = 0; j < columnNodeList.Count; j++)
            {
                var oQueryNodes = columnNodeList[j];//循环次数:2个TablixColumns InnerText为空,
                for (int i = 0; i < oQueryNodes.ChildNodes.Count; i++)
                {
                    string width = oQueryNodes.ChildNodes[i].InnerText;
                    if (!string.IsNullOrEmpty(width))
                        newWidth += Convert.ToDouble(width.Replace("cm", ""));

                }
            }

            var oTexts = xmlDoc.GetElementsByTagName("Textbox");
            foreach (XmlNode oText in oTexts)
            {
                // An index past the end of a child list returns null, so textboxes with fewer than
                // six children are skipped. For Textbox11, the sixth child gets the summed width.
                if (oText.Attributes["Name"].Value == "Textbox11" && oText.ChildNodes[5] != null)
                {
                    oText.ChildNodes[5].InnerText = newWidth.ToString() + "cm";
                }
            }
            // Adds FixedData and RepeatOnNewPage to the first row-hierarchy member, which in RDL
            // keeps that row in view and repeats it on each page. The elements are created in the
            // document's namespace so that they are read as RDL elements.
            var oGroupsNode = xmlDoc.GetElementsByTagName("TablixRowHierarchy");//Tablix1标识存在ReportItems!Tablix1.Height 加status
            var FixedDataNode = xmlDoc.CreateElement("FixedData", xmlDoc.DocumentElement.NamespaceURI);
            FixedDataNode.InnerText = "true";
            oGroupsNode.Item(0).FirstChild.FirstChild.AppendChild(FixedDataNode);
            FixedDataNode = xmlDoc.CreateElement("RepeatOnNewPage", xmlDoc.DocumentElement.NamespaceURI);
            FixedDataNode.InnerText = "true";
            oGroupsNode.Item(0).FirstChild.FirstChild.AppendChild(FixedDataNode);
            return xmlDoc;
        }
        //修改Rdlc列：　列数据--字段名,列标题--列备注
        private void SetRdlcColumn(XmlDocument xmlDoc, string colName, string colTitle)
        {
            //Fields
            XmlNodeList oFields = xmlDoc.GetElementsByTagName("Fields");
            // Each added part is a deep clone of the template's first field, column, column member
            // and header or body cell, appended after the existing ones.
            XmlNode oCloneField = oFields.Item(0).FirstChild.CloneNode(true);
            // The field name and its first child both become colName, tying the report field to
            // the renamed column.
            oCloneField.Attributes["Name"].Value = colName;
            oCloneField.FirstChild.InnerText = colName;
            oFields.Item(0).AppendChild(oCloneField);
            //TablixColumns --InnerText:2.441085in
            XmlNodeList TablixColumns = xmlDoc.GetElementsByTagName("TablixColumns");
            XmlNode oCloneTablixColumns = TablixColumns.Item(0).FirstChild;
            XmlNode oCloneTablixColumn = oCloneTablixColumns.CloneNode(true);
            TablixColumns.Item(0).AppendChild(oCloneTablixColumn);
            //TablixColumnHierarchy
            XmlNodeList TablixColumnHierarchy = xmlDoc.GetElementsByTagName("TablixColumnHierarchy");
            XmlNode oCloneTablixColumnHierarchy = TablixColumnHierarchy.Item(0).FirstChild.FirstChild;
            XmlNode TablixColumnHierarchyMember = oCloneTablixColumnHierarchy.CloneNode(true);
            TablixColumnHierarchy.Item(0).FirstChild.AppendChild(TablixColumnHierarchyMember);
            //TablixRows--表头列
            XmlNodeList TablixRows = xmlDoc.GetElementsByTagName("TablixRows");
            // The first row is the header and its second child is taken as its cell list.
            XmlNode oTablixRowsHeader = TablixRows.Item(0).FirstChild.ChildNodes[1];
            XmlNode oCloneTablixRowsHeader = oTablixRowsHeader.FirstChild;
            XmlNode oCloneHeaderTablixRow = oCloneTablixRowsHeader.CloneNode(true);

            XmlNode oCloneHeaderTextbox = oCloneHeaderTablixRow.FirstChild.ChildNodes[0];
            // The header textbox is named colName plus T and holds the caption.
            oCloneHeaderTextbox.Attributes["Name"].Value = colName + "T";
            var headerParagraphs = oCloneHeaderTextbox.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "Paragraphs").FirstOrDefault();
            headerParagraphs.FirstChild.FirstChild.FirstChild.FirstChild.InnerText = colTitle;
            string headerReportItemName;
            // Matched by qualified name, so the template must use the rd prefix for this element.
            oCloneHeaderTextbox.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "rd:DefaultName").FirstOrDefault().InnerText = headerReportItemName = colName + "T";
            oTablixRowsHeader.AppendChild(oCloneHeaderTablixRow);
            //Body
            XmlNode oTablixRowsBody = TablixRows.Item(0).ChildNodes[1].ChildNodes[1];
            XmlNode oTablixRowsBodyTablixRow = oTablixRowsBody.FirstChild;
            XmlNode oCloneTablixRowBody = oTablixRowsBodyTablixRow.CloneNode(true);
            //TablixCell Name --字段name
            XmlNode oCloneTablixCellBody = oCloneTablixRowBody.FirstChild.ChildNodes[0];
            oCloneTablixCellBody.Attributes["Name"].Value = colName;
            XmlNode oBodyTextbox = oCloneTablixCellBody.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "Paragraphs").FirstOrDefault();
            // The body cell shows the renamed field's value, with no colour rule added.
            oBodyTextbox.FirstChild.FirstChild.FirstChild.FirstChild.InnerText = string.Format("=Fields!{0}.Value", colName);
            oCloneTablixCellBody.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "rd:DefaultName").FirstOrDefault().InnerText = headerReportItemName = colName;
            oTablixRowsBody.AppendChild(oCloneTablixRowBody);
        }

        /// <summary>
        /// 修改Rdlc配方模板xml返回Stream
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        private Stream GetRdlcStream(XmlDocument xmlDoc)
        {
            // Rewound so that LoadReportDefinition reads from the start; the caller disposes the
            // stream.
            Stream stream = new MemoryStream();
            XmlSerializer serializer = new XmlSerializer(typeof(XmlDocument));
            serializer.Serialize(stream, xmlDoc);
            stream.Position = 0;
            return stream;

        }
        /// <summary>
        /// 获取n个随机字符
        /// </summary>
        /// <param name="codeCount">随机字符个数</param>
        /// <returns></returns>
        private string GetColName(int codeCount)
        {
            string letter = "a,b,c,d,e,f,g,h,i,j,k,l,m,n,o,p,q,r,s,t,u,v,w,x,y,z";
            string[] letterArray = letter.Split(',');
            string RandomCode = "";
            int temp = -1;

            // The first letter comes from the shared generator.
            Random rand = colNameRand;
            for (int i = 0; i < codeCount; i++)
            {
                if (temp != -1)
                {
                    // Reseeds from the previous letter, the index and the form's shared generator,
                    // so successive letters differ from a single Random.
                    rand = new Random(temp * i * colNameRand.Next());
                }

                // Next(25) yields indexes 0 to 24, so the letters come from a through y. The loop
                // below redraws so that no letter repeats its predecessor.
                int t = rand.Next(letterArray.Length - 1);
                while (temp == t)
                {
                    t = rand.Next(letterArray.Length - 1);

                }
                temp = t;
                RandomCode += letterArray[t];

            }
            // A repeated name triggers a recursive redraw. That call records its own result, and
            // the line below records it again.
            if (randNameLsit.Where(w => w == RandomCode).Count() > 0)
            {
                RandomCode = GetColName(codeCount);//重复则跳出重新选择
            }
            randNameLsit.Add(RandomCode);
            return RandomCode;
        }
        private string GetLangName(string controlName, string msg)
        {

            // Returns ControlText from the first row whose ControlName equals controlName, or msg
            // when no row matches.
            DataRow[] dr = dtLang.Select("ControlName='" + controlName + "'");
            if (dr.Length > 0)
            {
                return dr[0]["ControlText"].ToString();
            }
            return msg;
        }
    }
}
