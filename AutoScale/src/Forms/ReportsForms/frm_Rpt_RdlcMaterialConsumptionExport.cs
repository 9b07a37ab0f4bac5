/*
 * Builds a material consumption report whose columns follow the caller's table instead of a fixed
 * layout. On Load, ModifyRdlc reads the MaterialConsumption.rdlc template and gives every data
 * column a fresh random four-letter name. Through SetRdlcColumn it clones the template's first
 * field, column, header cell and data cell for each of them, then totals the widths, hides the
 * template column and freezes the header row. GetRdlcStream turns the edited XML into a stream for
 * the viewer to load, and the renamed table is bound as MaterialConsumptionE. ModifyRdlc therefore
 * has to run before the definition is loaded.
 */
using AutoScale.BLL;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace AutoScale.Forms.ReportsForms
{
    /// <summary>
    /// 工单用料统计窗口
    /// </summary>
    public class frm_Rpt_RdlcMaterialConsumptionExport : Form
    {
        private Microsoft.Reporting.WinForms.ReportViewer reportViewer1;

        /// <summary>
        /// 工单用料统计数据表
        /// </summary>
        private DataTable dtOrderCost = null;

        /// <summary>
        /// 语言表
        /// </summary>
        private DataTable dtLang = null;

        /// <summary>
        /// 随机列表
        /// </summary>
        private List<string> randNameLsit = new List<string>();
        /// <summary>
        /// Shared generator for column names; GetColName also draws seeds from it when reseeding,
        /// while randNameLsit records every name handed out so that none repeats within this form.
        /// </summary>
        private Random colNameRand = new Random();

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public frm_Rpt_RdlcMaterialConsumptionExport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 工单用料统计
        /// </summary>
        /// <param name="pDtOrderCost"></param>
        public frm_Rpt_RdlcMaterialConsumptionExport(DataTable pDtOrderCost, DataTable pDtLang)
        {
            // Only references are stored; ModifyRdlc later renames the columns of this same table,
            // so the caller sees the random names afterwards. Without a table, Load fails on a
            // null reference.
            InitializeComponent();
            this.dtOrderCost = pDtOrderCost;
            this.dtLang = pDtLang;
        }

        /// <summary>
        /// 窗口加载事件
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void frm_Rpt_RdlcMaterialConsumptionExport_Load(object sender, EventArgs e)
        {
            this.Text = this.GetLangName("frm_Rpt_MaterialConsumption", "原料耗用查询");

            string tempTime = DateTime.Now.ToString("yyMMddHHmmss");

            // 工单用料查询   
            // Create an XMLDocument and load the report definition.
            XmlDocument xmlDoc = ModifyRdlc(dtOrderCost);
            // LoadReportDefinition reads the stream inside this block, and the stream is disposed
            // once RefreshReport has been called and the block ends.
            using (System.IO.Stream rdlcStream = GetRdlcStream(xmlDoc))
            {
                this.reportViewer1.LocalReport.DisplayName = this.Text + tempTime;

                reportViewer1.Messages = new ReportViewMessageClass();
                reportViewer1.LocalReport.LoadReportDefinition(rdlcStream);
                this.reportViewer1.LocalReport.DataSources.Clear();
                this.reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("MaterialConsumptionE", dtOrderCost));

                reportViewer1.SetDisplayMode(Microsoft.Reporting.WinForms.DisplayMode.Normal);
                reportViewer1.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.PageWidth;
                reportViewer1.ZoomPercent = 100;

                // Only the title is passed as a parameter here; the column headers were already
                // written into the definition from the column captions.
                ReportParameter[] p1 = new ReportParameter[]
                {
                new ReportParameter("PTitle", this.Text),
                };
                this.reportViewer1.LocalReport.SetParameters(p1);
                this.reportViewer1.RefreshReport();
            }
        }

        // 解析RDLC文件
        private XmlDocument ModifyRdlc(DataTable dt)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(System.Windows.Forms.Application.StartupPath
                + "/Forms/Reports/MaterialConsumption.rdlc");
            // Caption is read before ColumnName changes, because an unset Caption falls back to
            // ColumnName and would otherwise return the random name. For example, a column
            // captioned Qty and renamed qwer gives a field qwer with the header Qty.
            foreach (DataColumn dc in dt.Columns)
            {
                #region 循环增加列
                string colTitle = dc.Caption;
                dc.ColumnName = GetColName(4);
                string newColName = dc.ColumnName;
                SetRdlcColumn(xmlDoc, newColName, colTitle);
                #endregion
            }

            #region 重新统计列宽
            //重新统计列宽
            double colWithSum = 0;
            XmlNodeList nodesColWith = xmlDoc.GetElementsByTagName("TablixColumns");
            // Sums the widths of every TablixColumn except the first, which is the template column
            // hidden below. Each child's inner text is its width, such as 2.5cm, so three added
            // 2.5cm columns give 7.5, written back as 7.5cm.
            for (int i = 0; i < nodesColWith.Count; i++)
            {
                XmlNode thisNode = nodesColWith[i];
                for (int child = 1; child < thisNode.ChildNodes.Count; child++)
                {
                    string colWith = thisNode.ChildNodes[child].InnerText;
                    if (!string.IsNullOrEmpty(colWith))
                        colWithSum = colWithSum + Convert.ToDouble(colWith.Replace("cm", ""));
                }
            }

            XmlNodeList nodesTextbox = xmlDoc.GetElementsByTagName("Textbox");
            // Only the Textbox named Textbox11 receives the total, written into its sixth child
            // node; the null check skips that write when the template gives the textbox fewer
            // children.
            foreach (XmlNode node in nodesTextbox)
            {
                if (node.Attributes["Name"].Value == "Textbox11" && node.ChildNodes[5] != null)//工单用料统计
                {
                    node.ChildNodes[5].InnerText = colWithSum.ToString() + "cm";
                }
            }
            #endregion

            XmlNodeList tablixColumnHierarchyListForCloning = xmlDoc.GetElementsByTagName("TablixColumnHierarchy");

            //隐藏首列
            XmlNode firstColumnMember = tablixColumnHierarchyListForCloning.Item(0).FirstChild.FirstChild;
            // The template's first column member must start with no children, since Hidden is
            // appended to its FirstChild on the assumption that this is the Visibility element
            // just added. The elements are created in the document's namespace so that they stay
            // part of the report definition schema.
            XmlElement XeItemWidth = xmlDoc.CreateElement("Visibility", xmlDoc.DocumentElement.NamespaceURI);
            firstColumnMember.AppendChild(XeItemWidth);
            XmlElement XeItemWidth1 = xmlDoc.CreateElement("Hidden", xmlDoc.DocumentElement.NamespaceURI);
            firstColumnMember.FirstChild.AppendChild(XeItemWidth1);
            firstColumnMember.FirstChild.FirstChild.InnerText = "true";

            //固定标头并重复标头
            XmlNodeList tablixRowHierarchyListForCloning = xmlDoc.GetElementsByTagName("TablixRowHierarchy");
            // FixedData and RepeatOnNewPage are placed on the first row member so the header row
            // stays in view while scrolling and repeats on each rendered page.
            XmlElement XeItemWidth2 = xmlDoc.CreateElement("FixedData", xmlDoc.DocumentElement.NamespaceURI);
            XeItemWidth2.InnerText = "true";
            tablixRowHierarchyListForCloning.Item(0).FirstChild.FirstChild.AppendChild(XeItemWidth2);

            XmlElement XeItemWidth3 = xmlDoc.CreateElement("RepeatOnNewPage", xmlDoc.DocumentElement.NamespaceURI);
            XeItemWidth3.InnerText = "true";
            tablixRowHierarchyListForCloning.Item(0).FirstChild.FirstChild.AppendChild(XeItemWidth3);


            return xmlDoc;
        }

        // 增加一个列
        private void SetRdlcColumn(XmlDocument xmlDoc, string colName, string colTitle)
        {
            #region 生成字段和列
            //生成字段
            XmlNodeList noteColYear = xmlDoc.GetElementsByTagName("Fields");
            // Every new part is cloned from the first element of its parent, the template column,
            // so it inherits all of that element's settings; here both the Name attribute and the
            // first child's text become the new column name.
            XmlNode noteYear = noteColYear.Item(0).FirstChild.CloneNode(true);
            noteYear.Attributes["Name"].Value = colName;
            noteYear.FirstChild.InnerText = colName;
            noteColYear.Item(0).AppendChild(noteYear);

            //生成列
            XmlNodeList tablixColumnsListForCloning = xmlDoc.GetElementsByTagName("TablixColumns");
            XmlNode itemWidthForCloning = tablixColumnsListForCloning.Item(0).FirstChild;
            XmlNode itemWidthForCloning1 = itemWidthForCloning.CloneNode(true);
            tablixColumnsListForCloning.Item(0).AppendChild(itemWidthForCloning1);

            XmlNodeList tablixColumnHierarchyListForCloning = xmlDoc.GetElementsByTagName("TablixColumnHierarchy");
            XmlNode itemWidthForCloning3 = tablixColumnHierarchyListForCloning.Item(0).FirstChild.FirstChild;
            XmlNode itemWidthForCloning4 = itemWidthForCloning3.CloneNode(true);
            tablixColumnHierarchyListForCloning.Item(0).FirstChild.AppendChild(itemWidthForCloning4);
            #endregion

            //生成数据行
            //为表格中的一行信息重新配置节点
            XmlNodeList tablixRowsListForCloning = xmlDoc.GetElementsByTagName("TablixRows");
            // Relies on the template's row layout: the first TablixRow is the header row and its
            // second child holds the cells, and the first cell's CellContents starts with the
            // Textbox whose Paragraphs path leads down to the Value that receives the caption.
            XmlNode rowsForCloning = tablixRowsListForCloning.Item(0).FirstChild.ChildNodes[1];
            XmlNode cellsForCloning = rowsForCloning.FirstChild;
            XmlNode cellsForCloning1 = cellsForCloning.CloneNode(true);

            XmlNode item1ForCloning = cellsForCloning1.FirstChild.ChildNodes[0];
            // Header textboxes take the column name plus T and data textboxes take the plain name,
            // which keeps textbox names unique across the report.
            item1ForCloning.Attributes["Name"].Value = colName + "T";

            XmlNode itemChild1 = item1ForCloning.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "Paragraphs").FirstOrDefault();
            itemChild1.FirstChild.FirstChild.FirstChild.FirstChild.InnerText = colTitle;
            string colT = item1ForCloning.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "rd:DefaultName").FirstOrDefault().InnerText = colName + "T";

            rowsForCloning.AppendChild(cellsForCloning1);



            //为表格中的一行信息重新配置节点
            XmlNodeList tablixRowsListForCloning1 = xmlDoc.GetElementsByTagName("TablixRows");
            // The second TablixRow is the data row; its cloned cell gets an expression such as
            // =Fields!qwer.Value for column qwer, which ties the cell to the renamed DataTable
            // column.
            XmlNode rowsForCloning1 = tablixRowsListForCloning1.Item(0).ChildNodes[1].ChildNodes[1];
            XmlNode cellsForCloning2 = rowsForCloning1.FirstChild;
            XmlNode cellsForCloning12 = cellsForCloning2.CloneNode(true);

            XmlNode item1ForCloning1 = cellsForCloning12.FirstChild.ChildNodes[0];
            item1ForCloning1.Attributes["Name"].Value = colName;

            XmlNode itemChild = item1ForCloning1.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "Paragraphs").FirstOrDefault();
            itemChild.FirstChild.FirstChild.FirstChild.FirstChild.InnerText = "=Fields!" + colName + ".Value";
            item1ForCloning1.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "rd:DefaultName").FirstOrDefault().InnerText = colName;

            rowsForCloning1.AppendChild(cellsForCloning12);
        }

        private Stream GetRdlcStream(XmlDocument xmlDoc)
        {
            // XmlSerializer writes the document as XML text, and Position is reset to 0 so that
            // LoadReportDefinition reads from the start rather than from the end of what was
            // written.
            System.IO.Stream stream = new MemoryStream();
            XmlSerializer serializer = new XmlSerializer(typeof(XmlDocument));
            serializer.Serialize(stream, xmlDoc);
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// 获取列名
        /// </summary>
        /// <param name="codeCount">代码</param>
        /// <returns></returns>
        private string GetColName(int codeCount)
        {
            // Builds a name of codeCount letters in which no letter equals the one before it,
            // because the while loop draws again whenever the index repeats.
            string str = "a,b,c,d,e,f,g,h,i,j,k,l,m,n,o,p,q,r,s,t,u,v,w,x,y,z";
            string[] arr = str.Split(',');
            string RandomCode = "";
            int temp = -1;
            Random rand = colNameRand;
            for (int i = 0; i < codeCount; i++)
            {
                if (temp != -1)
                {
                    // From the second letter on, the generator is reseeded from the previous
                    // index, the position and the form's shared generator.
                    rand = new Random(temp * i * colNameRand.Next());
                }
                int t = rand.Next(arr.Length - 1);
                while (temp == t)
                {
                    t = rand.Next(arr.Length - 1);
                }
                temp = t;
                RandomCode += arr[t];
            }
            // If this form has already issued the name, GetColName calls itself until it finds an
            // unused one; only the returned name is recorded.
            if (randNameLsit.Where(w => w == RandomCode).Count() > 0)
            {
                RandomCode = GetColName(codeCount);
            }
            randNameLsit.Add(RandomCode);
            return RandomCode;
        }

        /// <summary>
        /// 获取中文
        /// </summary>
        /// <param name="controlName">控件名</param>
        /// <param name="msg">信息</param>
        /// <returns></returns>
        private string GetLangName(string controlName, string msg)
        {
            // The first matching ControlName wins; otherwise the default passed in is returned,
            // such as 原料耗用查询 for the title.
            DataRow[] drControlName = dtLang.Select("ControlName='" + controlName + "'");
            if (drControlName.Length > 0)
            {
                msg = drControlName[0]["ControlText"].ToString();
            }
            return msg;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the viewer docked to fill a maximized, centered window and wires Load, which
        /// builds the report when the form is first shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.reportViewer1 = new Microsoft.Reporting.WinForms.ReportViewer();
            this.SuspendLayout();
            // 
            // reportViewer1
            // 
            this.reportViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportViewer1.Location = new System.Drawing.Point(0, 0);
            this.reportViewer1.Name = "reportViewer1";
            this.reportViewer1.Size = new System.Drawing.Size(858, 558);
            this.reportViewer1.TabIndex = 0;
            // 
            // frm_Rpt_RdlcMaterialConsumptionExport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(858, 558);
            this.Controls.Add(this.reportViewer1);
            this.Name = "frm_Rpt_RdlcMaterialConsumptionExport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "原料耗用查询";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.frm_Rpt_RdlcMaterialConsumptionExport_Load);
            this.ResumeLayout(false);
        }
    }
}
