/*
 * Shows weighing records in a report viewer. It loads a report template, adds one report column
 * for each configured material plus a total column, and binds the record table to it. On load, the
 * form first rewrites each row's EPN value into a list of column captions. It then renames most
 * data columns to random four-letter names and records each column's caption and new name under
 * its original name. ModifyRdlc reads those two maps, so the renaming must run before it.
 * SetRdlcColumn clones the template's first field, column and cells for each added column, and
 * GetRdlcStream serializes the edited document for LocalReport.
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
    public partial class frm_Rpt_RdlcWeighingRecordExport : Form
    {
        /// <summary>
        /// Column configuration. ModifyRdlc reads its MaterialNo values and matches them against
        /// the record table's original column names.
        /// </summary>
        DataTable dtColumn = null;
        DataTable dtWeighing = null;
        /// <summary>
        /// Language table with ControlName and ControlText columns, searched by GetLangName.
        /// </summary>
        DataTable dtLang = null;

        /// <summary>
        /// Holds only the renamed columns; the first five columns and Total never get an entry.
        /// </summary>
        Dictionary<string, string> colNames = new Dictionary<string, string>();//使用给定模板修改后获取的列名称作为键，随机生成其他字母作为值
        /// <summary>
        /// Filled for every column, including those that keep their names.
        /// </summary>
        Dictionary<string, string> colTitle = new Dictionary<string, string>();//模板列名作为键，替换的列名称作为值
        /// <summary>
        /// Every name GetColName has returned, checked so that no two renamed columns share a name.
        /// </summary>
        List<string> randNameLsit = new List<string>();
        /// <summary>
        /// Shared by every GetColName call: it picks each name's first letter and supplies part of
        /// the seed for later letters.
        /// </summary>
        Random colNameRand = new Random();

        public frm_Rpt_RdlcWeighingRecordExport()
        {
            InitializeComponent();
        }
        /// <summary>
        /// pDtColumn：Rdlc列配置,pDtLang:多语言设置,pDtWeighing:称量记录数据
        /// </summary>
        /// <param name="pDtWeighing">称量记录数据</param>
        /// <param name="pDtLang">多语言设置</param>
        /// <param name="pDtColumn">Rdlc列配置</param>
        public frm_Rpt_RdlcWeighingRecordExport(DataTable pDtWeighing,DataTable pDtLang,DataTable pDtColumn)
        {
            // The tables are only stored here and all processing waits for Load. The weighing
            // table object is changed there, so the caller's table ends up with reformatted EPN
            // values and renamed columns.
            InitializeComponent();
            dtWeighing = pDtWeighing;
            dtLang = pDtLang;
            dtColumn = pDtColumn;
        }

        private void frm_Rpt_RdlcWeighingRecordExport_Load(object sender, EventArgs e)
        {
            // Falls back to the given default title when the language table has no row for this
            // form.
            this.Text = GetLangName("frm_Rpt_WeighingRecord", "称量记录查询");
            // Current time as twelve digits, year down to second, appended to the report's display
            // name below.
            string dateFlag = DateTime.Now.ToString("yyMMddHHmmss");//添加新导出Rdlc文件的随机数
            XmlDocument rdlcXmlDoc;

            //显示错误计量点
            for (int i = 0; i < dtWeighing.Rows.Count; i++)
            {
                // A non-empty EPN holds a column name and is replaced by the captions of that
                // column and every column after it. Example: EPN "M2" with columns M1, M2, M3
                // captioned A, B, C gives " B,C,". The leading space lets the report's colour rule
                // find even the first listed caption at an index above zero. This loop must run
                // before renaming because it matches original names.
                if (dtWeighing.Rows[i]["EPN"] != null && !string.IsNullOrWhiteSpace(dtWeighing.Rows[i]["EPN"].ToString()))
                {
                    // Stays 0 when no column name matches, so in that case every column's caption
                    // is listed.
                    int colF = 0;
                    for (int col = 0; col < dtWeighing.Columns.Count; col++)
                    {
                        if (dtWeighing.Columns[col].ColumnName == dtWeighing.Rows[i]["EPN"].ToString())
                        {
                            colF = col;
                            break;
                        }
                    }
                    string eo = " ";
                    for (int c = colF; c < dtWeighing.Columns.Count; c++)
                    {
                        eo = eo + dtWeighing.Columns[c].Caption + ",";
                    }
                    dtWeighing.Rows[i]["EPN"] = eo;
                }
            }

            // The caption is read before the rename because a column without an explicit caption
            // reports its column name as caption. Read afterwards, the title would be the random
            // name.
            for (int i = 0; i < dtWeighing.Columns.Count; i++)
            {
                colTitle.Add(dtWeighing.Columns[i].ColumnName, dtWeighing.Columns[i].Caption);
                if (i < 5 || dtWeighing.Columns[i].ColumnName=="Total")//前五列及“合计”列固定不变
                {
                    continue;
                }
                // Each renamed column gets a fresh name that has not been handed out before on
                // this form.
                string newColName = GetColName(4);
                colNames.Add(dtWeighing.Columns[i].ColumnName, newColName);
                dtWeighing.Columns[i].ColumnName = newColName;
            }

            // This check runs after renaming, so it only finds WeighTime when that column kept its
            // name, that is, when it is among the first five.
            if (dtWeighing.Columns.Contains("WeighTime"))//称量时间 处理格式显示分秒
            {
                for (int i = 0; i < dtWeighing.Rows.Count; i++)
                {
                    DataRow dr = dtWeighing.Rows[i];
                    // Null and empty values are left as they are; any other value becomes text
                    // with the seconds dropped.
                    if (!dr.IsNull("WeighTime") & !string.IsNullOrEmpty(dr["WeighTime"].ToString()))
                        dr["WeighTime"] = Convert.ToDateTime(dr["WeighTime"]).ToString("yyyy-MM-dd HH:mm");
                }
            }
 
            // Needs colTitle and colNames filled by the loop above, because ModifyRdlc looks both
            // up by MaterialNo.
            rdlcXmlDoc = ModifyRdlc(dtColumn);
            // The stream is disposed when the block ends; LoadReportDefinition reads it inside the
            // block.
            using (var newRdlc = GetRdlcStream(rdlcXmlDoc))//rdlcXmlDoc为修改字段之后的rdlc
            {
                //----加载修改之后的Rdlc----
                reportViewer1.LocalReport.DisplayName = this.Text + dateFlag;
                reportViewer1.Messages = new ReportViewMessageClass();
                reportViewer1.LocalReport.LoadReportDefinition(newRdlc);
                reportViewer1.LocalReport.DataSources.Clear();
                // The data source name must equal the dataset name in the template. The table now
                // carries the random column names that ModifyRdlc gave the new report fields.
                var rds = new ReportDataSource("WeighingRecord", dtWeighing);
                reportViewer1.LocalReport.DataSources.Add(rds);
                reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
                reportViewer1.ZoomMode = ZoomMode.PageWidth;
                reportViewer1.ZoomPercent = 100;
                //添加自定义参数
                ReportParameter[] para = new ReportParameter[] {new ReportParameter("PTitle", this.Text),
                                                                                         new ReportParameter("WorkOrderNo",GetLangName("WorkOrderNo","工单编号")),
                                                                                         new ReportParameter("FormulaCode",GetLangName("FormulaCode","配方编号")),
                                                                                         new ReportParameter("Batch", GetLangName("Batch","批次")),
                                                                                         new ReportParameter("WeighTime",GetLangName("WeighTime","称量时间"))};
                // Each parameter name must match a parameter declared in the template.
                reportViewer1.LocalReport.SetParameters(para);
                //刷新
                this.reportViewer1.RefreshReport();
            }
        }

        private string GetLangName(string controlName, string msg)
        {

            // Returns ControlText from the first row whose ControlName equals controlName, or msg
            // when no row matches. The name is placed inside single quotes in the filter
            // expression.
            DataRow[] dr = dtLang.Select("ControlName='" + controlName + "'");
            if (dr.Length > 0)
            {
                return dr[0]["ControlText"].ToString();
            }
            return msg;
        }
        /// <summary>
        /// 返回修改值列名的模板
        /// </summary>
        /// <param name="dt">新的列</param>
        /// <returns></returns>
        private XmlDocument ModifyRdlc(DataTable dt)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Loads the template from the Forms/Reports folder under the application's start path;
            // a missing file throws here.
            xmlDoc.Load(Application.StartupPath + "/Forms/Reports/WeighingRecord.rdlc");

            foreach (DataRow drColumn in dt.Rows)
            {

                // Configuration rows without a material number add no column.
                if (drColumn.IsNull("MaterialNo"))
                {
                    continue;
                }

                // If the material is not a column name, FirstOrDefault yields a default pair whose
                // Value is null, and SetRdlcColumn then receives null.
                string colTitle = this.colTitle.Where(w => w.Key == drColumn["MaterialNo"].ToString()).FirstOrDefault().Value;
                string newColName = this.colNames.Where(w => w.Key == drColumn["MaterialNo"].ToString()).FirstOrDefault().Value;
                // Columns are appended after the template's own columns, in the order of the
                // configuration rows, with Total added last.
                SetRdlcColumn(xmlDoc, newColName, colTitle);
            }
            //合计列需新增
            SetRdlcColumn(xmlDoc, "Total", GetLangName("Total", "合计"));

            //修改Rdlc配比报表宽度
            double newWidth = 0;
            // Sums every width in every TablixColumns element after removing the "cm" text. This
            // includes the columns just cloned in. Example: widths 2.5cm, 2.5cm and 3cm give 8,
            // written back as "8cm".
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

            // XmlNodeList returns null for an index past its end, so textboxes with fewer than six
            // children are skipped. For Textbox7, the sixth child receives the summed width.
            var oTexts = xmlDoc.GetElementsByTagName("Textbox");
            foreach (XmlNode oText in oTexts)
            {
                if (oText.Attributes["Name"].Value == "Textbox7" && oText.ChildNodes[5] != null)
                {
                    oText.ChildNodes[5].InnerText = newWidth.ToString() + "cm";
                }
            }
            // Adds FixedData and RepeatOnNewPage to the first member of the first row hierarchy,
            // which in RDL keeps that row in view while scrolling and repeats it on each page. The
            // elements are created in the document's namespace; otherwise they would be written
            // with an empty namespace and not read as RDL elements.
            var oGroupsNode = xmlDoc.GetElementsByTagName("TablixRowHierarchy");//Tablix1标识存在ReportItems!Tablix1.Height 加status
            var FixedDataNode = xmlDoc.CreateElement("FixedData", xmlDoc.DocumentElement.NamespaceURI);
            FixedDataNode.InnerText = "true";
            oGroupsNode.Item(0).FirstChild.FirstChild.AppendChild(FixedDataNode);
            FixedDataNode = xmlDoc.CreateElement("RepeatOnNewPage", xmlDoc.DocumentElement.NamespaceURI);
            FixedDataNode.InnerText = "true";
            oGroupsNode.Item(0).FirstChild.FirstChild.AppendChild(FixedDataNode);
            return xmlDoc;
        }

        /// <summary>
        /// 修改Rdlc列
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="colName">用随机字符替换后的列名称</param>
        /// <param name="colTitle">要替换的列标题</param>
        private void SetRdlcColumn(XmlDocument xmlDoc, string colName, string colTitle)
        {
            //Fields
            XmlNodeList oFields = xmlDoc.GetElementsByTagName("Fields");
            // Every part is a deep clone of the template's first entry, appended at the end. The
            // template must therefore have at least one field, column, column member and cell in
            // each of its first two rows.
            XmlNode oCloneField = oFields.Item(0).FirstChild.CloneNode(true);
            // The field name and its first child both become colName, tying the report field to
            // the renamed DataTable column.
            oCloneField.Attributes["Name"].Value = colName;
            oCloneField.FirstChild.InnerText = colName;
            oFields.Item(0).AppendChild(oCloneField);
            //TablixColumns --InnerText:2.441085in
            XmlNodeList TablixColumns = xmlDoc.GetElementsByTagName("TablixColumns");
            // The cloned column keeps the first column's width.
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
            // The first TablixRow is taken as the header, and its second child as that row's cell
            // list.
            XmlNode oTablixRowsHeader = TablixRows.Item(0).FirstChild.ChildNodes[1];
            XmlNode oCloneTablixRowsHeader = oTablixRowsHeader.FirstChild;
            XmlNode oCloneHeaderTablixRow = oCloneTablixRowsHeader.CloneNode(true);

            XmlNode oCloneHeaderTextbox = oCloneHeaderTablixRow.FirstChild.ChildNodes[0];
            // The header textbox is named colName plus T; the body colour expression below refers
            // to it by that name.
            oCloneHeaderTextbox.Attributes["Name"].Value = colName + "T";
            var headerParagraphs = oCloneHeaderTextbox.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "Paragraphs").FirstOrDefault();
            // The first child of the first text run in the first paragraph receives the caption.
            headerParagraphs.FirstChild.FirstChild.FirstChild.FirstChild.InnerText = colTitle;
            string headerReportItemName;
            // Matched by qualified name, so the template must write this element with the rd
            // prefix.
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
            // The body cell shows the renamed field's value.
            oBodyTextbox.FirstChild.FirstChild.FirstChild.FirstChild.InnerText = string.Format("=Fields!{0}.Value", colName);
            //增加错误颜色　＝IIf(Fields!EPN.Value.IndexOf(ReportItems!a.Value) > 0, Red, Black)--paragraph后增加node
            XmlElement exNode = xmlDoc.CreateElement("Color", xmlDoc.DocumentElement.NamespaceURI);
            // Red when the header caption occurs in the row's EPN list past its first character.
            // Example: EPN " Salt,Sugar," and header Sugar give IndexOf 6, so the cell is red; a
            // caption not in the list gives -1, so the cell is black.
            exNode.InnerText = string.Format("=IIf(Fields!EPN.Value.IndexOf(ReportItems!{0}.Value) > 0, \"Red\", \"Black\")", colName + "T");
            // Appended to the second child of the text run.
            oBodyTextbox.FirstChild.FirstChild.FirstChild.ChildNodes[1].AppendChild(exNode);

            oCloneTablixCellBody.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "rd:DefaultName").FirstOrDefault().InnerText = headerReportItemName = colName;
            oTablixRowsBody.AppendChild(oCloneTablixRowBody);
        }

        /// <summary>
        /// 根据修改后的Rdlc配方模板xml返回Stream
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        private Stream GetRdlcStream(XmlDocument xmlDoc)
        {
            // Serializes the edited document into memory and rewinds it so LoadReportDefinition
            // reads from the start. The caller owns the stream and disposes it.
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
                    // Reseeds from the previous letter, the index and the form's shared generator.
                    // Because temp is nonzero only from i=1 on, the seed product is never zero by
                    // index.
                    rand = new Random(temp * i * colNameRand.Next());
                }

                // Next(25) yields indexes 0 to 24, so the letters come from a through y.
                int t = rand.Next(letterArray.Length - 1);
                // Redraws until the letter differs from the previous one. A four-letter name
                // therefore has 25 × 24 × 24 × 24 = 345,600 possible values.
                while (temp == t)
                {
                    t = rand.Next(letterArray.Length - 1);

                }
                temp = t;
                RandomCode += letterArray[t];

            }
            // A name already handed out is discarded and a new one drawn recursively. That call
            // records its own result in randNameLsit, and the line below records it again.
            if (randNameLsit.Where(w => w == RandomCode).Count() > 0)
            {
                RandomCode = GetColName(codeCount);//重复则跳出重新选择
            }
            randNameLsit.Add(RandomCode);
            return RandomCode;
        }
    }
}
