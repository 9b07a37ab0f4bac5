/*
 * Lets the user pick a report and switch each of its columns between visible and hidden, with the
 * settings kept in an XML file under the program folder. On load the file is read into one shared
 * data set, holding one table per report. Each table name is looked up in the language word list
 * to get its caption for the combo box. Picking a report rebuilds the grid from that report's
 * table. Clicking a visibility cell flips the row's Y/N flag, writes the whole data set back to
 * the file and rebuilds the grid.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Common;

namespace AutoScale.Forms
{
    public partial class frm_ReportView : frmTemplates.FrmTemp1
    {
        public frm_ReportView()
        {
            InitializeComponent();
            if (!DesignMode)
            {
                showStyle(Controls);
                SetFormSize();
            }
        }

        //构造数据集
        DataSet dsReportColumnDisplay = new DataSet();
        /// <summary>
        /// The data set must be loaded before the combo box is filled, because the fill is skipped
        /// when the data set has no tables. Binding the combo box selects its first item, which
        /// fills the grid.
        /// </summary>
        private void frm_ReportView_Load(object sender, EventArgs e)
        {
            fromInitialize();
            GetReportColumnDisplayDataSet();
            SetcmbReportNames();
        }

        private void GetReportColumnDisplayDataSet()
        {
            try
            {
                // With no file the data set stays empty, and the combo box is left unfilled.
                // beside the program, where FrmTemp reads it
                if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML/ReportColumnDisplay.xml")))
                {
                    dsReportColumnDisplay.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML/ReportColumnDisplay.xml"));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }

        }

        private void SetcmbReportNames()
        {
            try
            {
                if(dsReportColumnDisplay.Tables.Count>0)
                {
                    BLL.B_WordBank bll = new BLL.B_WordBank();
                    // Replaces dtLang with the words for this form's Name, and the report tables
                    // are matched against these by ControlName.
                    dtLang = bll.GetMultiLanguageWords(Name);   //获取词条

                    DataTable dt = new DataTable();
                    dt.Columns.Add("WordCode");
                    dt.Columns.Add("ReportName");
                    foreach (DataTable cdt in dsReportColumnDisplay.Tables)
                    {
                        DataRow dr = dt.NewRow();
                        dr["WordCode"] = cdt.TableName;
                        DataRow[] rows = dtLang.Select("ControlName='" + cdt.TableName + "'");
                        if (rows.Length > 0)
                        {
                            // The first matching word is the caption, and literal
                            // backslash-r-backslash-n text in it becomes a real line break, so
                            // "Daily\r\nWeight" shows on two lines.
                            StringBuilder str = new StringBuilder(rows[0]["ControlText"].ToString());
                            str.Replace(@"\r\n", "\r\n");
                            dr["ReportName"] = str.ToString();
                        }
                        else
                            continue;
                        dt.Rows.Add(dr);
                    }
                    // Display and value members are set before DataSource, so SelectedValue yields
                    // the table name and not the row object.
                    cmbReportNames.DisplayMember = "ReportName";
                    cmbReportNames.ValueMember = "WordCode";
                    cmbReportNames.DataSource = dt;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        private void cmbReportNames_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Ignores changes while the list is empty or has no selection.
                if (cmbReportNames.Items.Count > 0 && cmbReportNames.SelectedIndex >= 0)
                {
                    SetdgvReportColumnVisible();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        private void SetdgvReportColumnVisible()
        {
            try
            {
                string reportName = cmbReportNames.SelectedValue.ToString();
                // An unknown name gives null here, and the grid is then bound to an empty table.
                DataTable dtReportColumnDisplay = dsReportColumnDisplay.Tables[reportName];

                DataTable dt = new DataTable();
                dt.Columns.Add("ColumnName", typeof(string));
                dt.Columns.Add("ColumnCaption", typeof(string));
                dt.Columns.Add("Visible", typeof(bool));
                if (dtReportColumnDisplay != null && dtReportColumnDisplay.Rows.Count > 0)
                {
                    DataRow drInsert;
                    foreach (DataRow dr in dtReportColumnDisplay.Rows)
                    {
                        drInsert = dt.NewRow();
                        drInsert["ColumnName"] = dr["ColumnName"];
                        // A column named after the current language supplies the caption when
                        // present; otherwise the ColumnCaption column is used.
                        if (dtReportColumnDisplay.Columns.Contains(Mtd.Language))
                            drInsert["ColumnCaption"] = dr[Mtd.Language];
                        else
                            drInsert["ColumnCaption"] = dr["ColumnCaption"];

                        // Only the exact text "Y" counts as visible; "N", lower-case "y" or an
                        // empty value give false.
                        drInsert["Visible"] = dr["Visible"] != null ? (dr["Visible"].ToString() == "Y") : false;
                        dt.Rows.Add(drInsert);
                    }
                }
                dgvReportColumnVisible.AutoGenerateColumns = false;
                dgvReportColumnVisible.DataSource = dt;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        private void dgvReportColumnVisible_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Reacts only to data rows in the visibility column. Because the grid is
                // read-only, the click does not tick the box itself; the stored flag is flipped
                // instead.
                if (e.RowIndex >= 0 && dgvReportColumnVisible.Columns[e.ColumnIndex].Name == "ColumnVisible")
                {
                    DataGridViewRow dgvr = dgvReportColumnVisible.Rows[e.RowIndex];
                    DataGridViewCell cell = dgvr.Cells["ColumnName"];

                    string skey = cell.Value.ToString();
                    string ColumnName = dgvReportColumnVisible.Rows[e.RowIndex].Cells["ColumnName"].Value.ToString();
                    bool ColumnVisible = (bool)dgvReportColumnVisible.Rows[e.RowIndex].Cells["ColumnVisible"].Value;

                    string reportName = cmbReportNames.SelectedValue.ToString();
                    DataTable dtReportColumnDisplay = dsReportColumnDisplay.Tables[reportName];
                    // Stores the opposite of what is shown: a ticked row becomes "N" and an
                    // unticked one "Y". Every row with that ColumnName is updated.
                    dtReportColumnDisplay.AsEnumerable().ToList().ForEach(r => { if (r["ColumnName"].ToString() == ColumnName) r["Visible"] = !ColumnVisible ? "Y" : "N"; });

                    // The whole data set is rewritten on each click, then the grid is rebuilt so
                    // it shows the new flag.
                    dsReportColumnDisplay.WriteXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML/ReportColumnDisplay.xml"));  //保存修改
                    SetdgvReportColumnVisible();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
    }
}
