using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Common;

namespace DBDataClear
{
    public partial class DBDataClear : FrmTemp
    {
        #region 变量区
        private B_DBDataClear bm = new B_DBDataClear();
        string DBFilePath = string.Empty;
        /// <summary>
        /// Shared message text, reset at the start of each clear click; DataBaseClear also writes
        /// an exception message into it.
        /// </summary>
        string msg = string.Empty;
        /// <summary>
        /// Parsed from the combo just before DataBaseClear runs and passed on as the month argument
        /// of the data-clear step.
        /// </summary>
        int ClearMonth = 0;
        /// <summary>
        /// Format template taken from lblDate's designer text; it must keep its {0} placeholder for
        /// cmbClearDate_SelectedIndexChanged to work.
        /// </summary>
        string lblClearDateText = string.Empty;
        /// <summary>
        /// Reused result of each dtLang.Select lookup.
        /// </summary>
        DataRow[] dr;
        #endregion

        #region 初始化
        public DBDataClear()
        {
            InitializeComponent();
        }

        public DBDataClear(string language)
        {
            InitializeComponent();
            // The base constructor has already defaulted Language from the current culture; this
            // overrides it before Load localises the form.
            this.Language = language;
        }

        private void DBDataClear_Load(object sender, EventArgs e)
        {
            try
            {
                // Captured before ClearDateBind, whose binding can raise SelectedIndexChanged and
                // overwrite lblDate.Text; capturing later would lose the {0} placeholder.
                lblClearDateText = lblDate.Text;

                ClearDateBind();

                // Rebinding does nothing when the server text is blank.
                dgvClearDataBaseBind();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region 事件
        /// <summary>
        /// 数据库服务名--右键取消只读
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtClearDBIP_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // A right-click unlocks the box; the double-click handler later locks it again.
                txtClearDBIP.ReadOnly = false;
            }
        }

        /// <summary>
        /// 数据库服务名双击判断连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtClearDBIP_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Only an unlocked box rebinds, so double-clicking the locked box does nothing.
                if (!txtClearDBIP.ReadOnly)
                {
                    txtClearDBIP.ReadOnly = true;
                    dgvClearDataBaseBind();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 复选择路径取得
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvClearDataBase_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Clicks on a header report -1 for the row or column index and are ignored.
                if (e.RowIndex == -1 || e.ColumnIndex == -1) return;

                if (e.ColumnIndex == 0)
                {
                    DBFilePath = dgvClearDataBase.Rows[e.RowIndex].Cells["DBFileName"].Value.ToString();
                    // Keeps everything before the last backslash, so "C:\Data\a.mdf" gives
                    // "C:\Data". With no backslash, LastIndexOf returns -1, Substring throws, and
                    // the catch shows the message.
                    DBFilePath = DBFilePath.Substring(0, DBFilePath.LastIndexOf("\\"));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 清理月份改变说明显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbClearDate_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Skips the update while no value is selected, for example during data binding.
                if (cmbClearDate.SelectedValue == null) return;

                // The value "06" turns the template into "（06个月之前数据将被清理）".
                lblDate.Text = string.Format(lblClearDateText, cmbClearDate.SelectedValue.ToString());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 数据清理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                msg = string.Empty;

                if (!isLocalSer(txtClearDBIP.Text.Trim()))
                {
                    dr = dtLang.Select("ControlName='W0815'");
                    msg = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "{0},非本地服务名";
                    msg = string.Format(msg,lblClearDBIP.Text);
                    MessageBox.Show(msg);
                    return;
                }

                // Checked before the confirmation prompt, so the user is never asked to confirm an
                // empty selection.
                ArrayList DataBaseNameList = GetDataBaseBackupList();
                if (DataBaseNameList.Count == 0) 
                {
                    dr = dtLang.Select("ControlName='W0895'");
                    msg = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "请选择待清理数据库";
                    MessageBox.Show(msg);
                    return;
                }

                dr = dtLang.Select("ControlName='W0896'");
                msg = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "数据库清理操作不可逆，是否确定清理?";
                if (MessageBox.Show(msg, "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;

                // The combo values are zero-padded strings, so "06" parses to 6.
                ClearMonth = Convert.ToInt32(cmbClearDate.SelectedValue.ToString());

                // The delegate writes DataSucFlag and the result is read after the waiting box is
                // created. Any nonzero code (1, 2, 3 or -1) shows the same generic failure text.
                int DataSucFlag = 0;
                frmWaitingBox frm = new frmWaitingBox(delegate
                {
                    DataSucFlag = DataBaseClear(DataBaseNameList);
                });
                if (DataSucFlag == 0)
                {
                    dr = dtLang.Select("ControlName='M025'");
                    msg = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "执行成功";
                    MessageBox.Show(msg);
                }
                else 
                {
                    dr = dtLang.Select("ControlName='W0172'");
                    msg = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "执行失败";
                    MessageBox.Show(msg);
                
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region 数据绑定
        /// <summary>
        /// Builds 14 string rows: "36", "24", then "12" down to "01". Values below 10 get a leading
        /// zero so that "06" matches the default SelectedValue.
        /// </summary>
        public void ClearDateBind()
        {
            try
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("ClearDate", typeof(string));

                DataRow dr = dt.NewRow();
                dr["ClearDate"] = "36";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr["ClearDate"] = "24";
                dt.Rows.Add(dr);

                for (int i = 12; i >= 1; i--)
                {
                    dr = dt.NewRow();
                    if (i < 10) dr["ClearDate"] = "0"+i.ToString();
                    else dr["ClearDate"] = i.ToString();
                    dt.Rows.Add(dr);
                }

                cmbClearDate.DataSource = dt;
                cmbClearDate.ValueMember = "ClearDate";
                cmbClearDate.DisplayMember = "ClearDate";
                // The value must match a row text exactly; "6" would select nothing.
                cmbClearDate.SelectedValue = "06";
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 数据清理页面数据绑定
        /// </summary>
        private void dgvClearDataBaseBind()
        {
            try
            {
                // A blank name returns early and leaves the previous grid data in place.
                if (string.IsNullOrWhiteSpace(txtClearDBIP.Text.Trim())) return;

                 // The trimmed server text is assigned before GetSysDataBase is called.
                 DB.DBIP=txtClearDBIP.Text.Trim();
                   DataTable dt=bm.GetSysDataBase();
                   // Turning auto-generation off makes only the designer columns appear; they bind
                   // through the DBName and FileName data properties.
                   dgvClearDataBase.AutoGenerateColumns=false;
                   dgvClearDataBase.DataSource=dt;
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region 方法区
        /// <summary>
        /// 判断本地服务器
        /// </summary>
        /// <param name="DBIP"></param>
        /// <returns></returns>
        private bool isLocalSer(string DBIP)
        {
            bool result=false;
            try
            {
                // Matches the address anywhere in the text, not only as the whole value.
                if (DBIP.Contains("127.0.0.1")) 
                {
                    result = true;
                }
                else
                {
                    result=false;
                }
            }
            catch
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// GetDataBaseBackupList
        /// </summary>
        /// <returns></returns>
        private ArrayList GetDataBaseBackupList()
        {
            try
            {
                ArrayList a = new ArrayList();
                foreach (DataGridViewRow dgvr in dgvClearDataBase.Rows)
                {
                    // The checkbox cell stays null until the user toggles it, so null counts as
                    // unticked. A ticked cell's value converts to "True", which Convert.ToBoolean
                    // parses.
                    if (dgvr.Cells["chkChoose"].Value != null
                        && Convert.ToBoolean(dgvr.Cells["chkChoose"].Value.ToString()))
                    {
                        // Names are collected in grid row order.
                        a.Add(dgvr.Cells["DBName"].Value.ToString());
                    }
                }

                return a;
            }
            catch
            {
                throw;
            }
        }
      
        /// <summary>
        /// 数据清理
        /// </summary>
        /// <param name="DataBaseNameList"></param>
        /// <returns></returns>
        private int DataBaseClear(ArrayList DataBaseNameList)
        {
            // Each step runs only if the one before it returned true: backup, then data clear,
            // then file clear. Result codes: 0 for full success or an empty list, 1 for a failed
            // backup, 2 for a failed data clear, 3 for a failed file clear, -1 for an exception.
            int result = 0;
            try
            {
                bool ld_iRet = false;
                bool ld_DataClearFlag = false;
                bool ld_DataFileFlag = false;

                if (DataBaseNameList.Count > 0)
                {
                    string filePath = "D:\\Program Files\\DataAndDebugBackup";
                    // Ensures the fixed backup folder exists and ends with a separator before it
                    // is handed to the backup step.
                    filePath = GetFilePath(filePath);

                    ld_iRet = bm.DBBackup(DataBaseNameList, filePath);
                    if (ld_iRet)
                    {
                        ld_DataClearFlag = bm.DBDataClear(DataBaseNameList, this.ClearMonth);
                        if (ld_DataClearFlag)
                        {
                            ld_DataFileFlag = bm.DBFileClear(DataBaseNameList);
                            if (ld_DataFileFlag)
                            {
                                //a. 全部成功
                            }
                            else
                            {
                                //c. “数据清理成功,文件图片清理失败”
                                result = 3;
                            }
                        }
                        else
                        {
                            //b. “数据清理失败”
                            result = 2;
                        }
                    }
                    else
                    {
                        //d.数据库备份失败
                        result = 1;
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // The exception text is kept in msg, and -1 tells the caller that something threw.
                this.msg = ex.Message;

                result = -1;

                return result;
            }
        }
       
        /// <summary>
        /// GetFilePath
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private string GetFilePath(string filePath)
        {
            // Creates the folder when it is missing, then appends a separator if needed:
            // "D:\Program Files\DataAndDebugBackup" becomes "D:\Program
            // Files\DataAndDebugBackup\".
            string returnFilePath = filePath;

            try
            {
                if (!Directory.Exists(returnFilePath)) Directory.CreateDirectory(returnFilePath);

                if (returnFilePath[returnFilePath.Length - 1] != Path.DirectorySeparatorChar)
                {
                    returnFilePath += Path.DirectorySeparatorChar;
                }
            }
            catch
            {
                throw;
            }

            return returnFilePath;
        }
        #endregion
    }
}
