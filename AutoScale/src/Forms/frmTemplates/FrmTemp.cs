/*
 * Base Windows Forms window that other forms derive from to get shared start-up behaviour. On Load
 * it moves its A+/A- toolbar to the top, translates control texts from a word table fetched by
 * form Name, applies per-column grid visibility from an XML file, and hides context-menu items
 * that listAuthModel does not grant. The font size limits and each form's size and window state
 * live in Setting.ini, which the font buttons, FontSizeChange, SetFormSize and WndProc read or
 * write through INIHelper. AddtOperationLog compares an old and a new DataTable snapshot and hands
 * the per-field differences to the operation log business layer. FrmTemp1 and FrmTemp2 are two
 * preset window styles built on the same base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using UserAuthority.Model;
using UserAuthority.Common;
using Common;
using AutoScale.Model;
using System.Drawing;

namespace AutoScale.Forms.frmTemplates
{
    /// <summary>
    /// Derived forms get all of this through the base constructor and the Load handler. A form
    /// whose Name stays FrmTemp is skipped by the size persistence.
    /// </summary>
    public class FrmTemp : Form
    {
        /// <summary>
        /// Signature of doDelegCommon. The meaning of the string array is up to the subscriber;
        /// this class only forwards it.
        /// </summary>
        public delegate void DelegCommon(string[] p);

        /// <summary>
        /// Shared by every form instance. The Form section holds FontSize, MinSize and MaxSize, and
        /// a section named after each form's Name holds its Heigth, Width and WindowState.
        /// </summary>
        public static string path = System.AppDomain.CurrentDomain.BaseDirectory + "Setting.ini";
        private ToolStrip toolStrip1;
        private ToolStripLabel toolStripAdd;
        private ToolStripLabel toolStripDel;
        public Dictionary<string, string> systemConfig = new Dictionary<string, string>();
        /// <summary>
        /// 各窗体多语言翻译
        /// </summary>
        protected DataTable dtLang = new DataTable();
        /// <summary>
        /// Filled from XML/ReportColumnDisplay.xml by GetReportColumnDisplayDataSet, with one table
        /// per form-and-grid pair, which SetReportColumnDisplay looks up by name.
        /// </summary>
        DataSet dsReportColumnDisplay = new DataSet();
        //权限
        public List<AuthModel> listAuthModel = null;
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// The Load handler is attached here, so translation and authority run after the derived
        /// form's constructor has finished and before the form is first shown.
        /// </summary>
        public FrmTemp()
        {
            InitializeComponent();
            this.Load += new EventHandler(AfterLoad);
        }

        #region 自定义事件

        /// <summary>
        /// Only applies the stored font size. A failure is logged rather than shown, so callers
        /// never see an exception.
        /// </summary>
        public void fromInitialize()
        {
            try
            {
                FontSizeChange(this);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FromSystem);
            }
        }

        #endregion

        #region 公共事件

        /// <summary>
        /// 用于各窗口调用主窗口相关方法
        /// </summary>
        public event DelegCommon doDelegCommon;

        /// <summary>
        /// 公共接口
        /// </summary>
        /// <param name="p"></param>
        public void DoDelegCommon(string[] p)
        {
            try
            {
                // With no subscriber the call does nothing. An exception from a handler is
                // rethrown unchanged to the caller.
                if (doDelegCommon != null)
                {
                    doDelegCommon(p);
                }
            }
            catch
            {
                throw;
            }
        }

        private void AfterLoad(object sender, EventArgs e)
        {
            // The A+ A- toolbar docks first, at the very top, whatever order the derived form added its docked controls in
            toolStrip1.SendToBack();
            // SetLanguage runs before SetAuth, so a menu item is translated first and may then be
            // hidden.
            SetLanguage();
            SetAuth();
        }
        #endregion
        #region 语言翻译
        /// <summary>
        /// 语言翻译
        /// </summary>
        protected void SetLanguage()
        {
            try
            {
                // This must come first, because ChgLang applies grid column visibility from the
                // dataset this fills.
                GetReportColumnDisplayDataSet();
                AutoScale.BLL.B_WordBank wordBank = new AutoScale.BLL.B_WordBank();
                // The word table is keyed by this.Name, so a derived form that keeps the name
                // FrmTemp gets the base form's words. The table is kept in dtLang, where
                // AddtOperationLog also reads field labels.
                dtLang = wordBank.GetMultiLanguageWords(this.Name);
                if (dtLang != null && dtLang.Rows.Count > 0)
                {
                    ChgLang(this, dtLang);
                    ChgLang2(dtLang);
                }
            }
            catch (Exception ex)
            {
                // Any failure in loading or translating is shown to the user but not logged, and
                // Load then continues to SetAuth.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 递归替换各控件名称
        /// </summary>
        /// <param name="ctl"></param>
        /// <param name="dt"></param>
        private void ChgLang(Control ctl, DataTable dt)
        {
            string strCtlName = string.Empty;
            strCtlName = ctl.Name;
            // Only the first row matching the control's Name is used. The literal backslash-r
            // backslash-n sequence in the stored text becomes a real line break.
            DataRow[] drs = dt.Select("ControlName='" + strCtlName + "'");
            if (drs.Length > 0)
                ctl.Text = drs[0]["ControlText"].ToString().Replace("\\r\\n", "\r\n");
            // The walk is depth-first: each child is handled here, then ChgLang recurses into it,
            // where the child's own Text is looked up again by name.
            foreach (Control cl in ctl.Controls)
            {
                // Types are compared exactly, so a class derived from Label, Button or
                // DataGridView skips these branches. A derived grid therefore gets neither column
                // visibility nor translated headers.
                if (cl.GetType() == typeof(Label))
                {
                    strCtlName = ((Label)cl).Name;
                    drs = dt.Select("ControlName='" + strCtlName + "'");
                    if (drs.Length > 0)
                    {
                        StringBuilder sb = new StringBuilder(drs[0]["ControlText"].ToString());
                        sb.Replace("\\r\\n", "\r\n");
                        ((Label)cl).Text = sb.ToString();
                    }
                }
                else
                    if (cl.GetType() == typeof(Button))
                    {
                        strCtlName = ((Button)cl).Name;
                        drs = dt.Select("ControlName='" + strCtlName + "'");
                        if (drs.Length > 0)
                        {
                            StringBuilder sb = new StringBuilder(drs[0]["ControlText"].ToString());
                            sb.Replace("\\r\\n", "\r\n");
                            ((Button)cl).Text = sb.ToString();
                        }
                    }
                    else
                        if (cl.GetType() == typeof(DataGridView))
                        {
                            // Visibility is applied before the headers. Both are keyed by the
                            // column Name, not by HeaderText.
                            SetReportColumnDisplay((DataGridView)cl);
                            foreach (DataGridViewColumn dcol in ((DataGridView)cl).Columns)
                            {
                                strCtlName = dcol.Name;
                                drs = dt.Select("ControlName='" + strCtlName + "'");
                                if (drs.Length > 0)
                                {
                                    StringBuilder sb = new StringBuilder(drs[0]["ControlText"].ToString());
                                    sb.Replace("\\r\\n", "\r\n");
                                    dcol.HeaderText = sb.ToString();
                                }
                            }
                        }
                ChgLang(cl, dt);
            }
        }

        private void ChgLang2(DataTable dt)
        {
            // Context menus and status strips are not in the Controls tree, so they are reached
            // through fields by reflection. The fields are the runtime type's own non-public
            // fields plus non-private fields of its base types.
            System.Reflection.FieldInfo[] fieldinfo = this.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            for (int i = 0; i < fieldinfo.Length; i++)
            {
                // Dispatch is by the field type's simple name, so only fields declared exactly as
                // ContextMenuStrip or StatusStrip are touched.
                switch (fieldinfo[i].FieldType.Name)
                {
                    case "ContextMenuStrip":
                        ContextMenuStrip cms = (ContextMenuStrip)fieldinfo[i].GetValue(this);
                        // Only top-level ToolStripMenuItem items are translated; separators and
                        // other item types are skipped. Sub-menu items are not translated.
                        foreach (ToolStripMenuItem tsmi in cms.Items.OfType<ToolStripMenuItem>())
                        {
                            DataRow[] drs = dt.Select("ControlName='" + tsmi.Name + "'");
                            if (drs.Length > 0)
                            {
                                StringBuilder sb = new StringBuilder(drs[0]["ControlText"].ToString());
                                sb.Replace("\\r\\n", "\r\n");
                                tsmi.Text = sb.ToString();
                            }
                        }
                        break;
                    case "StatusStrip":
                        StatusStrip status = (StatusStrip)fieldinfo[i].GetValue(this);
                        // Status labels get the stored text as is, without the line-break
                        // replacement. Only items whose exact type is ToolStripStatusLabel are
                        // translated.
                        foreach (Object item in status.Items)
                        {
                            if (item.GetType() == typeof(ToolStripStatusLabel))
                            {
                                ToolStripStatusLabel label = (ToolStripStatusLabel)item;
                                DataRow[] drs = dt.Select("ControlName='" + label.Name + "'");
                                if (drs.Length > 0)
                                    label.Text = drs[0]["ControlText"].ToString();
                            }
                        }
                        break;

                }
            }

        }
        #endregion
        #region 权限
        /// <summary>
        /// 设置权限
        /// </summary>
        protected void SetAuth()
        {
            try
            {
                // Nothing changes while listAuthModel is null. Exceptions pass on to whoever
                // raised Load.
                if (listAuthModel != null)
                {
                    _SetAuth();
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 设置权限
        /// </summary>
        private void _SetAuth()
        {
            try
            {
                // This uses the same field reflection as ChgLang2. Only context menus carry
                // authority, through each top-level menu item's Tag.
                System.Reflection.FieldInfo[] fieldinfo = this.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                for (int i = 0; i < fieldinfo.Length; i++)
                {
                    switch (fieldinfo[i].FieldType.Name)
                    {
                        case "ContextMenuStrip":
                            ContextMenuStrip cms = (ContextMenuStrip)fieldinfo[i].GetValue(this);
                            foreach (ToolStripMenuItem tsmi in cms.Items.OfType<ToolStripMenuItem>())
                            {
                                // Items with no Tag or a blank Tag are left alone. A tagged item
                                // is shown only if some AuthModel's AuthNo equals the Tag after
                                // both are trimmed; for example, Tag ' A01 ' matches AuthNo 'A01'.
                                if (tsmi.Tag != null && tsmi.Tag.ToString().Trim() != "")
                                {
                                    bool flag = false;
                                    foreach (AuthModel authModel in listAuthModel)
                                    {
                                        if (authModel.AuthNo.Trim() == tsmi.Tag.ToString().Trim())
                                        {
                                            flag = true;
                                            break;
                                        }
                                    }
                                    // Visible is set to true on a match, so an item hidden in the
                                    // designer becomes visible when authorised.
                                    tsmi.Visible = flag;
                                }
                            }
                            break;
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region 列相关设置
        /// <summary>
        /// 获取各列是否显示
        /// </summary>
        private void GetReportColumnDisplayDataSet()
        {
            try
            {
                // beside the program (as Setting.ini): Application.StartupPath is the folder of whatever exe hosts the forms
                if (System.IO.File.Exists(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML/ReportColumnDisplay.xml")))
                {
                    // ReadXml runs on each SetLanguage call. When the file is absent the dataset
                    // stays empty and no grid column visibility changes.
                    dsReportColumnDisplay.ReadXml(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML/ReportColumnDisplay.xml"));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FromSystem);
            }
        }

        /// <summary>
        /// 设置Datagridview 某列是否显示
        /// </summary>
        /// <param name="c"></param>
        private void SetReportColumnDisplay(DataGridView c)
        {
            try
            {
                // The table name is the form Name followed by the grid Name; for example, form
                // FrmOrder with grid dgvList looks for table FrmOrderdgvList. Grids with no such
                // table keep their designed visibility.
                if (dsReportColumnDisplay.Tables.Count > 0 && dsReportColumnDisplay.Tables.Contains(this.Name + c.Name))
                {
                    SetDataGridViewColumnDisplay(dsReportColumnDisplay.Tables[this.Name + c.Name], c);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FromSystem);
            }
        }

        /// <summary>
        /// 设置某个Datagridview 某列是否显示
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="dgv"></param>
        private void SetDataGridViewColumnDisplay(DataTable dt, DataGridView dgv)
        {
            try
            {
                string strCol = "";
                // Rows naming a column the grid lacks are ignored. Visible must be exactly Y to
                // show a column; any other value, such as y, N or blank, hides it. Grid columns
                // with no row are untouched.
                foreach (DataRow dr in dt.Rows)
                {
                    strCol = dr["ColumnName"].ToString();
                    if (dgv.Columns.Contains(strCol))
                    {
                        dgv.Columns[strCol].Visible = (dr["Visible"].ToString() == "Y" ? true : false);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FromSystem);
            }
        }
        #endregion

        #region 操作日志
        /// <summary>
        /// 操作记录
        /// </summary>
        /// <param name="olddt"></param>
        /// <param name="dt"></param>
        /// <param name="dgv"></param>
        /// <param name="OpFormCode"></param>
        /// <param name="OpObjiect"></param>  
        public void AddtOperationLog(DataTable olddt, DataTable dt, DataGridView dgv, string OpFormCode, string OpObjiect, string Value = null, string ValueCode = null)
        {
            // Only the rows of olddt are walked, keyed by the OpObjiect column. A matching row in
            // dt is logged as a change, a missing one as a deletion, and rows present only in dt
            // are never logged. Values are compared by index, so both tables need the same column
            // order.
            try
            {
                // One list is reused for every old row and cleared after each save, so each
                // AddOperationLogs call carries only that row's entries.
                List<OperationLog> listLog = new List<OperationLog>();
                foreach (DataRow drr in olddt.Rows)
                {
                    Boolean refVal = true;
                    // olog is the header passed with each save: operator nickname, form code, the
                    // row's key value and the current time. OperatingType is set below.
                    OperationLog olog = new OperationLog();
                    olog.Operator = UserAuthority.Common.Mtd.UserNickName;
                    olog.OperatingForm = OpFormCode;
                    olog.OperatingObject = drr[OpObjiect].ToString();
                    olog.OperatingTime = DateTime.Now;
                    // Single quotes in the key are doubled so the filter expression stays valid;
                    // for example, AB'C becomes 'AB''C'.
                    DataRow[] drs = dt.Select(dt.Columns[OpObjiect].ColumnName + "= '" + drr[OpObjiect].ToString().Replace("'", "''") + "'");
                    if (drs.Count() > 0)
                    {
                        olog.OperatingType = "W1191";//修改
                        foreach (DataRow dr in drs)
                        {
                            for (int i = 0; i < dr.ItemArray.Count(); i++)
                            {
                                // Only columns shown in the grid and editable there are compared.
                                // Values are compared as strings, so 1 and 1.0 count as different.
                                if (dgv.Columns.Contains(dt.Columns[i].ColumnName))
                                {
                                    if (!(dgv.Columns[dt.Columns[i].ColumnName].ReadOnly))
                                    {
                                        if (drr[i].ToString() != dr[i].ToString())
                                        {
                                            OperationLog ololog = new OperationLog();
                                            DataRow[] vdr;
                                            // refVal makes the optional Value/ValueCode entry and
                                            // the key entry appear once per old row, just before
                                            // its first changed field.
                                            if (refVal)
                                            {
                                                if (Value != null)
                                                {
                                                    ololog.Field = ValueCode;
                                                    ololog.NewValue = Value;
                                                    listLog.Add(ololog);
                                                }

                                                ololog = new OperationLog();
                                                DataRow[] dr1 = dtLang.Select(string.Format("ControlName = '{0}'", dt.Columns[OpObjiect].ColumnName));
                                                // The label comes from the third column of the first
                                                // dtLang row whose ControlName is the column name,
                                                // falling back to the raw column name.
                                                ololog.Field = dr1.Length > 0 ? dr1[0][2].ToString() : dt.Columns[OpObjiect].ColumnName;
                                                ololog.NewValue = drr[OpObjiect].ToString();
                                                listLog.Add(ololog);
                                                refVal = false;
                                            }
                                            ololog = new OperationLog();
                                            vdr = dtLang.Select(string.Format("ControlName = '{0}'", dt.Columns[i].ColumnName));
                                            ololog.Field = vdr.Length > 0 ? vdr[0][2].ToString() : dgv.Columns[dt.Columns[i].ColumnName].HeaderText;
                                            // Numbers that Common's isFloat accepts are formatted
                                            // with at most one decimal: 12.50 gives 12.5, 3.00
                                            // gives 3 and 12.46 gives 12.5. An empty value is
                                            // logged as 0, and anything else as it stands.
                                            ololog.OldValve = (new global::Common.Mtd().isFloat(drr[i].ToString()) ? Convert.ToDecimal(drr[i].ToString()).ToString("0.#") : (drr[i].ToString() != "") ? drr[i].ToString() : "0");
                                            ololog.NewValue = (new global::Common.Mtd().isFloat(dr[i].ToString()) ? Convert.ToDecimal(dr[i].ToString()).ToString("0.#") : (dr[i].ToString() != "") ? dr[i].ToString() : "0");
                                            listLog.Add(ololog);
                                        }
                                    }
                                }
                            }
                        }
                        // This save runs for every matched old row, even when no field differed,
                        // in which case an empty list is passed with the header.
                        new AutoScale.BLL.Forms.B_OperationLog().AddOperationLogs(listLog, olog);
                        listLog.Clear();
                    }
                    else
                    {
                        // For a missing row only the key field and its value are recorded, under
                        // type W1190.
                        OperationLog ololog = new OperationLog();
                        DataRow[] dr1 = dtLang.Select(string.Format("ControlName = '{0}'", dt.Columns[OpObjiect].ColumnName));
                        ololog.Field = dr1.Length > 0 ? dr1[0][2].ToString() : dt.Columns[OpObjiect].ColumnName;
                        ololog.NewValue = drr[OpObjiect].ToString();
                        listLog.Add(ololog);
                        olog.OperatingType = "W1190";//删除
                        new AutoScale.BLL.Forms.B_OperationLog().AddOperationLogs(listLog, olog);
                        listLog.Clear();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region 控件改变字体大小

        /// <summary>
        /// 选择字号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripAdd_Click(object sender, EventArgs e)
        {
            // Each click moves the stored size by one point and restyles this form. The new value
            // persists for any form that later calls FontSizeChange.
            addAndDelChar(this.Controls, "add");
        }

        /// <summary>
        /// 选择字号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripDel_Click(object sender, EventArgs e)
        {
            addAndDelChar(this.Controls, "del");
        }

        private void addAndDelChar(Control.ControlCollection controls, string status)
        {
            try
            {
                // Missing or non-numeric settings fall back to 12 for MinSize and FontSize, and to
                // 25 for MaxSize.
                string minSize = INIHelper.Read("Form", "MinSize", path);
                string maxSize = INIHelper.Read("Form", "MaxSize", path);
                string fontSize = INIHelper.Read("Form", "FontSize", path);
                float min;
                if (!float.TryParse(minSize, out min))
                {
                    min = 12;
                }
                float max;
                if (!float.TryParse(maxSize, out max))
                {
                    max = 25;
                }
                float FSize;
                if (!float.TryParse(fontSize, out FSize))
                {
                    FSize = 12;
                }

                // Any status other than add decreases the size. The bound check uses the size
                // before the step. With an empty Setting.ini, add turns 12 into 13, writes
                // FontSize=13, and also writes the defaults MinSize 12 and MaxSize 25.
                if (status == "add")
                {
                    if (FSize <= max)
                    {
                        FSize++;
                    }
                }
                else
                {
                    if (FSize >= min)
                    {
                        FSize--;
                    }
                }
                INIHelper.Write("Form", "FontSize", FSize.ToString(), path);
                // Defaults are written only when a key was blank, not when it held a value that
                // failed to parse.
                if (string.IsNullOrWhiteSpace(minSize))
                {
                    INIHelper.Write("Form", "MinSize", "12", path);
                }
                if (string.IsNullOrWhiteSpace(maxSize))
                {
                    INIHelper.Write("Form", "MaxSize", "25", path);
                }
                FontSizeChange(this);

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FromSystem);
            }
        }

        protected void FontSizeChange(Control control)
        {
            try
            {
                // A missing or non-numeric FontSize falls back to the form's current font size, so
                // the call then re-applies that size.
                string font = INIHelper.Read("Form", "FontSize", path);

                float fontSize;
                if (!float.TryParse(font, out fontSize))
                {
                    fontSize = this.Font.Size;
                }
                // Context menus and status strips are reached through the control's non-public
                // fields because they are not children in Controls.
                System.Reflection.FieldInfo[] fieldinfo = control.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

                if (fieldinfo.Length != 0)
                {
                    for (int i = 0; i < fieldinfo.Length; i++)
                    {
                        switch (fieldinfo[i].FieldType.Name)
                        {
                            case "ContextMenuStrip":
                                ContextMenuStrip contextMenuStrip1 = (ContextMenuStrip)fieldinfo[i].GetValue(control);
                                // The new font is built from the family name and size only, so its
                                // style is Regular and any bold or italic set in the designer is
                                // dropped.
                                contextMenuStrip1.Font = new Font(control.Font.Name, fontSize);
                                break;
                            case "StatusStrip":
                                StatusStrip statusStrip = (StatusStrip)fieldinfo[i].GetValue(control);
                                statusStrip.Font = new Font(control.Font.Name, fontSize);
                                break;

                        }
                    }
                }

                if (control.Controls.Count > 0)
                {
                    foreach (Control c in control.Controls)
                    {
                        int i = c.Controls.Count;
                        // Depth-first: a child's descendants are resized before its own font is
                        // replaced. The form's own Font is not changed here.
                        FontSizeChange(c);
                        c.Font = new Font(c.Font.Name, fontSize);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the rest of this level and is only logged, so later siblings
                // keep their previous size.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FromSystem);
            }
        }

        public void showStyle(Control.ControlCollection controls)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FromSystem);
            }
        }
        #endregion

        #region 设置界面大小相关
        /// <summary>
        /// 设置窗体大小
        /// </summary>
        protected void SetFormSize()
        {
            try
            {
                string name = this.Name;
                // The base name FrmTemp is skipped so that forms which were not renamed do not
                // share one stored size. Each form reads the section named after it, and the key
                // spelling Heigth must match what WndProc writes.
                if (name != "FrmTemp")
                {
                    string wHeigth = INIHelper.Read(name, "Heigth", path);
                    string wWidth = INIHelper.Read(name, "Width", path);
                    string wWindowState = INIHelper.Read(name, "WindowState", path);
                    int nWHeigth;
                    int nWWidth;
                    // Size is applied only when both Heigth and Width parse. WindowState is
                    // applied on its own, as the stored integer cast to FormWindowState.
                    if (int.TryParse(wHeigth, out nWHeigth) && int.TryParse(wWidth, out nWWidth))
                    {
                        this.Size = new Size(nWWidth, nWHeigth);
                    }

                    int nwWindowState;
                    if (int.TryParse(wWindowState, out nwWindowState))
                    {
                        this.WindowState = (FormWindowState)nwWindowState;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FromSystem);
            }
        }
        protected override void WndProc(ref Message m)
        {
            try
            {
                // On either of these two messages the current size and window state are written to
                // the form's section, which SetFormSize reads back. The write happens on every
                // such message, not only on close.
                if (m.Msg == 112
                    || m.Msg == 0x0005)
                {
                    string name = this.Name;
                    if (name != "FrmTemp")
                    {
                        int wHeigth = this.Size.Height;
                        int wWidth = this.Size.Width;
                        INIHelper.Write(name, "Heigth", wHeigth.ToString(), path);
                        INIHelper.Write(name, "Width", wWidth.ToString(), path);
                        INIHelper.Write(name, "WindowState", ((int)this.WindowState).ToString(), path);
                    }
                }
                else if (m.Msg == 70)
                {
                    // On message 70 a minimized form is put back to Normal.
                    if (this.WindowState == FormWindowState.Minimized)
                    {
                        this.WindowState = System.Windows.Forms.FormWindowState.Normal;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.FromSystem);
            }
            // Default processing runs after the try block, so a failed write does not stop the
            // message from being handled.
            base.WndProc(ref m);
        }
        #endregion

        /// <summary>
        /// Releases the designer components and then the base Form. Each derived form has its own
        /// components field and disposes it before calling this.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a 25-pixel-high toolbar holding the A+ and A- labels, whose clicks go
        /// to toolStripAdd_Click and toolStripDel_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripAdd = new System.Windows.Forms.ToolStripLabel();
            this.toolStripDel = new System.Windows.Forms.ToolStripLabel();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripAdd,
            this.toolStripDel});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(284, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripAdd
            // 
            this.toolStripAdd.Name = "toolStripAdd";
            this.toolStripAdd.Size = new System.Drawing.Size(25, 22);
            this.toolStripAdd.Text = "A+";
            this.toolStripAdd.Click += new System.EventHandler(this.toolStripAdd_Click);
            // 
            // toolStripDel
            // 
            this.toolStripDel.Name = "toolStripDel";
            this.toolStripDel.Size = new System.Drawing.Size(21, 22);
            this.toolStripDel.Text = "A-";
            this.toolStripDel.Click += new System.EventHandler(this.toolStripDel_Click);
            // 
            // FrmTemp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this.toolStrip1);
            this.Name = "FrmTemp";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
    /// <summary>
    /// 
    /// </summary>
    public class FrmTemp1 : FrmTemp
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The base constructor has already built the toolbar and hooked Load before this runs.
        /// </summary>
        public FrmTemp1()
        {
            InitializeComponent();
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
        /// A fixed 840 by 649 tool window, centred on screen, with no minimize or maximize box. Its
        /// Name FrmTemp1 becomes the Setting.ini section unless a derived form renames it.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FrmTemp1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(840, 649);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmTemp1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
    /// <summary>
    /// 
    /// </summary>
    public class FrmTemp2 : FrmTemp
    {
        private System.ComponentModel.IContainer components = null;

        public FrmTemp2()
        {
            InitializeComponent();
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
        /// A resizable 611 by 485 tool window, centred on screen. Unlike FrmTemp1, it keeps its
        /// sizing border and the default minimize and maximize flags.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FrmTemp2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(611, 485);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "FrmTemp2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
