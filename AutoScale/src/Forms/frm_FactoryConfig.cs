/*
 * Reads and writes settings on a Fatek PLC and in the database: the conveyor type of each scale
 * bucket, the machine model, two test flags, menu permission levels, and a selective database
 * reset. On load, the form picks the device entry and hides model radio buttons that have no
 * matching device. It then loads the SCREW_USE table, gathers the IO addresses of its rows and of
 * the visible radio buttons, and issues one asynchronous PLC read. Each FatekProtocol completion
 * callback applies its results on the UI thread through Invoke. The callbacks and save handlers
 * share ds, dtScrewUse and IOCount, so bindDgv must run before LoadPLCValue, and IOCount must be
 * counted at load before tsmiSave2 sizes its write array.
 */
using DeviceService;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Common;
using AutoScale.Email;

namespace AutoScale.Forms
{
    public partial class frm_FactoryConfig : AutoScale.Forms.frmTemplates.FrmTemp1
    {
        /// <summary>
        /// Replaced by each bindDgv call. The read callback writes IOValue into its rows, and
        /// tsmiSave_Click reads their row states.
        /// </summary>
        DataTable dtScrewUse = new DataTable();
        /// <summary>
        /// Kept in fields so each protocol object and its completion handler stay referenced until
        /// the callback arrives, which may be on a non-UI thread since the callbacks use Invoke.
        /// </summary>
        FatekProtocol fpLoad, fpWrite;
        FatekProtocol fpEmptyBarrelLoad, fpEmptyBarrelWrite;
        FatekProtocol fpLastScaleNoUseLoad, fpLastScaleNoUseWrite;
        /// <summary>
        /// Device entry found by name; FirstOrDefault yields null when no entry has that name, and
        /// frm_FactoryConfig_Load may replace it before any PLC access.
        /// </summary>
        global::AutoScale.Business.Common.SystemClass.DeviceService ds = global::AutoScale.Business.Common.SystemClass.LoadDeviceXml.listDeviceServices.Where(g => g.Name == "MMicroScale01").FirstOrDefault();
        /// <summary>
        /// Number of model radio buttons that have a matching ManualMode device. It is counted once
        /// at load and is the row count of the write array in tsmiSave2_Click.
        /// </summary>
        int IOCount = 0;
        DataTable dtMenuLevels = new DataTable();
        public frm_FactoryConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Signature for ModifyFactoryConfig, which takes no arguments.
        /// </summary>
        public delegate void ParamEventArgs();

        /// <summary>
        /// Raised only after a successful conveyor-type write in fpWrite_WriteMixedDataComplete.
        /// </summary>
        public event ParamEventArgs ModifyFactoryConfig;

        private void frm_FactoryConfig_Load(object sender, EventArgs e)
        {
            try
            {
                #region 获取设备连接信息

                // Runs before any other step reads ds, so every later PLC call and device lookup
                // uses the switched entry.
                if (Mtd.FunctionType == 1)
                {
                    ds = global::AutoScale.Business.Common.SystemClass.LoadDeviceXml.listDeviceServices.Where(g => g.Name == "SMicroScale01").FirstOrDefault();
                }

                #endregion
                // Hides radio buttons without a device before the address loop below, which
                // applies the same Name-to-Title match.
                RadioButtonInitialize();


                bindDgv();
                List<string> ltIO = new List<string>();
                // Conveyor row addresses go first and radio addresses after, so a single read
                // covers both tabs.
                foreach (DataRow dr in dtScrewUse.Rows)
                {
                    ltIO.Add(dr["IOAddress"].ToString());
                }
                var group = ds.listGroups.Where(d => d.Name == "ManualMode").FirstOrDefault();
                foreach (Control ctl in tabPage2.Controls)
                {
                    if (ctl.GetType() == typeof(RadioButton))
                    {
                        // A control matches when its Name equals a device Title, e.g. radio MT0804
                        // matches the device titled "MT0804".
                        var _ctl = group.listDevices.Where(p => p.Title == ctl.Name.ToString()).FirstOrDefault();
                        if (_ctl != null)
                        {
                            ltIO.Add(group.listDevices.Where(p => p.Title == ctl.Name.ToString()).FirstOrDefault().IO_Address);
                            // Counts exactly the buttons RadioButtonInitialize left visible, since
                            // both use the same match.
                            IOCount++;
                        }
                    }
                }
                // Returns before data arrives; the grid and radio buttons are filled in
                // fpLoad_ReadMixedDataComplete.
                LoadPLCValue(ltIO);

                LoadMenuLevels();

                LoadEmptyBarrelPLCValue();
                LoadLastScaleNoUsePLCValue();

                // Expiry text is shown in the label at the bottom of the factory-reset tab.
                var edm = new global::AutoScale.EncryptDogMtd();
                lblDogExpiryDate.Text = edm.GetExpiryDate();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// RadioButton初始化显示
        /// </summary>
        private void RadioButtonInitialize()
        {
            try
            {
                // Every radio button on tabPage2 with no device of the same Title in the
                // ManualMode group is hidden, and the other handlers never read or write it.
                foreach (Control ctl in tabPage2.Controls)
                {
                    if (ctl.GetType() == typeof(RadioButton))
                    {
                        // If the ManualMode group is missing, the chained call throws; the
                        // exception is rethrown to frm_FactoryConfig_Load, which shows its
                        // message.
                        var _ctl = ds.listGroups.Where(d => d.Name == "ManualMode").FirstOrDefault().listDevices.Where(p => p.Title == ctl.Name.ToString()).FirstOrDefault();
                        if (_ctl == null)
                        {
                            RadioButton rb = (RadioButton)ctl;
                            rb.Visible = false;
                        }
                    }

                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 查询DataBinding
        /// </summary>
        private void bindDgv()
        {
            try
            {
                AutoScale.BLL.Forms.B_SystemConfig Fct = new AutoScale.BLL.Forms.B_SystemConfig();
                // Only loads the table; the grid is bound to it later in the read callback, after
                // IOValue has been filled from the PLC.
                dtScrewUse = Fct.GetFactoryConfig("SCREW_USE");
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 载入PLC当前设置
        /// </summary>
        /// <param name="ltIO"></param>
        private void LoadPLCValue(List<string> ltIO)
        {
            try
            {
                // Every read in this form uses CommandCode._0x30 and every write uses _0x31, all
                // addressed by ds.IP, ds.Port and ds.StationNo.
                string[] ltTemp = ltIO.ToArray();
                fpLoad = new FatekProtocol();
                fpLoad.ReadMixedDataComplete += fpLoad_ReadMixedDataComplete;
                fpLoad.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode._0x30, ltTemp);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Maps each row's PLC value: "0" becomes false, any other string true, and a row whose
        /// address is missing from the result becomes false. Example: result {"A1":"1"} sets the
        /// row with IOAddress A1 to true and all other rows to false.
        /// </summary>
        private void fpLoad_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                foreach (DataRow dr in dtScrewUse.Rows)
                {
                    if (pointValue.Keys.Contains(dr["IOAddress"].ToString()))
                    {
                        dr["IOValue"] = pointValue[dr["IOAddress"].ToString()] == "0" ? false : true;
                    }
                    else
                    {
                        dr["IOValue"] = false;
                    }
                }

                // Invoke moves the grid and radio updates onto the UI thread, since this callback
                // may arrive on another thread.
                tabControl1.Invoke(new Action(() =>
                {
                    dgvScrewUse.AutoGenerateColumns = false;
                    // Bound after IOValue is set; with AutoGenerateColumns off, only the designer
                    // columns show, matched by DataPropertyName.
                    dgvScrewUse.DataSource = dtScrewUse;
                    var group = ds.listGroups.Where(d => d.Name == "ManualMode").FirstOrDefault();
                    foreach (Control ctl in tabPage2.Controls)
                    {
                        if (ctl.GetType() == typeof(RadioButton))
                        {
                            var _ctl = group.listDevices.Where(p => p.Title == ctl.Name.ToString()).FirstOrDefault();
                            if (_ctl != null)
                            {
                                var ioAddress = group.listDevices.Where(p => p.Title == ctl.Name.ToString()).FirstOrDefault().IO_Address;

                                RadioButton rb = (RadioButton)ctl;

                                if (pointValue.Keys.Contains(ioAddress))
                                {
                                    // Setting a radio button's Checked to true unchecks its
                                    // siblings in the same container, so if several model bits are
                                    // set, the one processed last in Controls order stays checked.
                                    rb.Checked = pointValue[ioAddress] != "0" ? true : false;
                                }
                                else
                                {
                                    rb.Checked = false;
                                }
                            }

                        }
                    }
                }
));
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.PLC);
                throw;
            }
        }

        /// <summary>
        /// DataGridView单元格值改变事件
        /// </summary>
        private void dgvScrewUse_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 执行写入
        /// </summary>
        private void tsmiSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits a pending cell edit into the DataTable so the row is already marked
                // Modified before the filter below runs.
                this.Validate();
                List<AutoScale.Model.IOConfigModel> ltIO = new List<AutoScale.Model.IOConfigModel>();
                List<AutoScale.Model.MachineParametersModel> ltMp = new List<AutoScale.Model.MachineParametersModel>();

                DataView dv = new DataView(dtScrewUse);
                // Keeps only rows changed since the table was loaded; toggling one checkbox
                // produces one IOConfigModel.
                dv.RowStateFilter = DataViewRowState.ModifiedCurrent;
                foreach (DataRowView drv in dv)
                {
                    AutoScale.Model.IOConfigModel ioc = new AutoScale.Model.IOConfigModel();
                    ioc.id = int.Parse(drv["id"].ToString());
                    ioc.IOValue = bool.Parse(drv["IOValue"].ToString());
                    // A blank or null UpdateTime is replaced by the current time; otherwise the
                    // text is parsed, which throws on an unparseable value.
                    ioc.UpdateTime = drv["UpdateTime"] == null || drv["UpdateTime"].ToString().Trim() == "" ? DateTime.Now : DateTime.Parse(drv["UpdateTime"].ToString());
                    ltIO.Add(ioc);
                }
                AutoScale.BLL.Forms.B_SystemConfig Fct = new AutoScale.BLL.Forms.B_SystemConfig();
                // The machine-parameter list is passed empty; only the collected IO rows are
                // saved.
                Fct.SaveFactoryConfig(ltIO, ltMp);
                // Reloads from the database, then writes every row's IOValue to the PLC, not just
                // the modified ones.
                bindDgv();
                WriteIOValue(dtScrewUse);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void WriteIOValue(DataTable dt)
        {
            try
            {
                // One row per table row: column 0 holds the address and column 1 holds "0" or "1".
                string[,] ltTemp = new string[dt.Rows.Count, 2];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ltTemp[i, 0] = dt.Rows[i]["IOAddress"].ToString();
                    // Null, empty (DBNull renders as empty) or "false" in any case gives "0";
                    // anything else gives "1".
                    var _value = dt.Rows[i]["IOValue"] == null || string.IsNullOrEmpty(dt.Rows[i]["IOValue"].ToString()) || dt.Rows[i]["IOValue"].ToString().ToUpper() == "FALSE" ? "0" : "1";
                    ltTemp[i, 1] = _value;
                }
                fpWrite = new FatekProtocol();
                fpWrite.WriteMixedDataComplete += fpWrite_WriteMixedDataComplete;
                fpWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode._0x31, ltTemp);
            }
            catch
            {
                throw;
            }
        }

        private void fpWrite_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Success is judged only by the first entry of the result equalling "0"; an empty
                // result throws from First and is rethrown.
                if (pointValue[pointValue.Keys.First()] == "0")
                {
                    // Rebuilds the same address list as frm_FactoryConfig_Load and rereads it, so
                    // the grid and radio buttons show what the PLC now holds.
                    List<string> ltIO = new List<string>();
                    foreach (DataRow dr in dtScrewUse.Rows)
                    {
                        ltIO.Add(dr["IOAddress"].ToString());
                    }
                    var group = ds.listGroups.Where(d => d.Name == "ManualMode").FirstOrDefault();
                    foreach (Control ctl in tabPage2.Controls)
                    {
                        if (ctl.GetType() == typeof(RadioButton))
                        {
                            var _ctl = group.listDevices.Where(p => p.Title == ctl.Name.ToString()).FirstOrDefault();
                            if (_ctl != null)
                            {
                                ltIO.Add(group.listDevices.Where(p => p.Title == ctl.Name.ToString()).FirstOrDefault().IO_Address);
                            }
                        }
                    }
                    LoadPLCValue(ltIO);

                    MessageBox.Show("执行成功");
                    ModifyFactoryConfig?.Invoke();
                    DoDelegCommon(null);
                }
                else
                {
                    MessageBox.Show("执行失败");
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        private void dgvScrewUse_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    // Tag marks which grid opened the menu; MousePosition is in screen
                    // coordinates, which Show(int, int) expects.
                    cms1.Tag = "ScrewUse";
                    cms1.Show(MousePosition.X, MousePosition.Y);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 执行写入
        /// </summary>
        private void tsmiSave2_Click(object sender, EventArgs e)
        {
            try
            {
                // Sized by IOCount, and filled in the same Controls order with the same match, so
                // cCount ends at IOCount.
                string[,] ltTemp = new string[IOCount, 2];
                int cCount = 0;
                var group = ds.listGroups.Where(d => d.Name == "ManualMode").FirstOrDefault();
                foreach (Control ctl in tabPage2.Controls)
                {
                    if (ctl.GetType() == typeof(RadioButton))
                    {
                        var _ctl = group.listDevices.Where(p => p.Title == ctl.Name.ToString()).FirstOrDefault();
                        if (_ctl != null)
                        {
                            var ioAddress = group.listDevices.Where(p => p.Title == ctl.Name.ToString()).FirstOrDefault().IO_Address;
                            ltTemp[cCount, 0] = ioAddress;

                            RadioButton rb = (RadioButton)ctl;

                            // Every visible model button is written: the checked one as "1", all
                            // others as "0".
                            ltTemp[cCount, 1] = rb.Checked ? "1" : "0";
                            cCount++;
                        }
                    }
                }
                fpWrite = new FatekProtocol();
                fpWrite.WriteMixedDataComplete += fpWrite_WriteMixedDataComplete2;
                fpWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode._0x31, ltTemp);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void fpWrite_WriteMixedDataComplete2(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Uses the same first-entry "0" success test as the conveyor write, but does not
                // reread or raise events.
                if (pointValue[pointValue.Keys.First()] == "0")
                {
                    MessageBox.Show("执行成功");
                }
                else
                {
                    MessageBox.Show("执行失败");
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        private void btnClearDatabase_Click(object sender, EventArgs e)
        {
            try
            {
                // Choosing No aborts before anything is cleared; the prompt shows Mtd.MachineID so
                // the operator can confirm the machine.
                if (MessageBox.Show($"该操作将清除您选中的所有类型数据,请慎重考虑.\r\n确定执行此操作?(配置中的机台编号为【 {Mtd.MachineID} 】)", "数据库初始化", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) return;

                List<string> clearSigns = new List<string>();
                // Collects the Tag of each checked box in Controls order, e.g. with only Buckets
                // and Other checked the list is ["Other", "Buckets"], because cbOther was added to
                // tabPage3 first.
                foreach (Control ctl in tabPage3.Controls)
                {
                    if (ctl.GetType() == typeof(CheckBox))
                    {
                        CheckBox cb = (CheckBox)ctl;
                        if(cb.Checked)  clearSigns.Add(cb.Tag.ToString());
                    }
                }
                var blc = new AutoScale.BLL.Forms.B_SystemConfig();
                blc.ClearDatabase(clearSigns);

                MessageBox.Show("执行成功!");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Replaces dtMenuLevels and rebinds the permission grid; errors are shown in a message
        /// box, not rethrown.
        /// </summary>
        private void LoadMenuLevels()
        {
            try
            {
                #region 运行参数载入

                AutoScale.BLL.Forms.B_SystemConfig Fct = new AutoScale.BLL.Forms.B_SystemConfig();
                dtMenuLevels = Fct.GetMenuLevels();

                dgvMenuLevel.AutoGenerateColumns = false;
                dgvMenuLevel.DataSource = dtMenuLevels;
                #endregion

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// 按键事件
        /// </summary>
        private void dgvMenuLevel_KeyDown(object sender, KeyEventArgs e)
        {
            // F6 opens the sub-form modally, and its FinishModified event reloads the permission
            // grid.
            if (e.KeyCode.ToString() == "F6")
            {
                frm_FactoryConfigSub frm = new frm_FactoryConfigSub();
                frm.FinishModified += () => { LoadMenuLevels(); };
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// 单元格出错事件
        /// </summary>
        private void dgvMenuLevel_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Shows the grid's data error message whenever a cell value fails to commit.
            MessageBox.Show(e.Exception.Message);
        }

        /// <summary>
        /// 执行存档
        /// </summary>
        private void tsmiSave3_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits the pending cell edit first; SaveMenuLevels receives both the table and
                // the grid, and the reload that follows shows the saved state.
                this.Validate();
                var bll = new AutoScale.BLL.Forms.B_SystemConfig();
                bll.SaveMenuLevels(dtMenuLevels, dgvMenuLevel);
                LoadMenuLevels();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 空桶试机

        /// <summary>
        /// 载入空桶试机当前PLC设置
        /// </summary>
        private void LoadEmptyBarrelPLCValue()
        {
            // Reads the single address of the device titled "EmptyBarrelTest"; a missing group or
            // device throws and is rethrown.
            try
            {
                var group = ds.listGroups.Where(d => d.Name == "ManualMode").FirstOrDefault();

                var ioAddress = group.listDevices.Where(p => p.Title == "EmptyBarrelTest").FirstOrDefault().IO_Address;

                string[] ltTemp = { ioAddress };
                fpEmptyBarrelLoad = new FatekProtocol();
                fpEmptyBarrelLoad.ReadMixedDataComplete += fpLoadEmptyBarrel_ReadMixedDataComplete;
                fpEmptyBarrelLoad.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode._0x30, ltTemp);
            }
            catch
            {
                throw;
            }
        }

        private void fpLoadEmptyBarrel_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                tabControl1.Invoke(new Action(() =>
                {
                    var group = ds.listGroups.Where(d => d.Name == "ManualMode").FirstOrDefault();

                    var ioAddress = group.listDevices.Where(p => p.Title == "EmptyBarrelTest").FirstOrDefault().IO_Address;
                    // If the address is absent from the result, the checkbox keeps its current
                    // state.
                    if (pointValue.Keys.Contains(ioAddress))
                    {
                        // A change to Checked raises EmptyBarrelcheckBox_CheckedChanged, which
                        // writes the same value back to the PLC.
                        EmptyBarrelcheckBox.Checked = pointValue[ioAddress] != "0" ? true : false;
                    }
                })); 
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.PLC);
                throw;
            }
        }

        /// <summary>
        /// 选择空桶试机
        /// </summary>
        private void EmptyBarrelcheckBox_CheckedChanged(object sender, EventArgs e)
        {
            var group = ds.listGroups.Where(d => d.Name == "ManualMode").FirstOrDefault();

            var ioAddress = group.listDevices.Where(p => p.Title == "EmptyBarrelTest").FirstOrDefault().IO_Address;
            // Starts at "0" and becomes "1" only when the box is checked; the write is sent on
            // every change, including changes made by the load callback.
            string[,] ltTemp = new string[,] { { ioAddress, "0" } };

            if (EmptyBarrelcheckBox.Checked)
            {
                ltTemp[0, 1] = "1";
            }
            fpEmptyBarrelWrite = new FatekProtocol();
            fpEmptyBarrelWrite.WriteMixedDataComplete += fpWriteEmptyBarrel_WriteMixedDataComplete;
            fpEmptyBarrelWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode._0x31, ltTemp);
        }

        /// <summary>
        /// Write completion takes no action, so the checkbox is not refreshed from the PLC
        /// afterwards.
        /// </summary>
        private void fpWriteEmptyBarrel_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.PLC);
                throw;
            }
        }

        #endregion


        #region 最后一个秤位不使用

        /// <summary>
        /// 载入最后一个秤位不使用当前PLC设置
        /// </summary>
        private void LoadLastScaleNoUsePLCValue()
        {
            try
            {
                var group = ds.listGroups.Where(d => d.Name == "ManualMode").FirstOrDefault();

                var ioAddress = group.listDevices.Where(p => p.Title == "LastScaleNoUse").FirstOrDefault().IO_Address;

                string[] ltTemp = { ioAddress };
                fpLastScaleNoUseLoad = new FatekProtocol();
                fpLastScaleNoUseLoad.ReadMixedDataComplete += fpLastScaleNoUseLoad_ReadMixedDataComplete;
                fpLastScaleNoUseLoad.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode._0x30, ltTemp);
            }
            catch (Exception ex)
            {
                // Unlike the empty-barrel load, failures here are logged and shown rather than
                // rethrown to the caller.
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.PLC);
                MessageBox.Show(ex.Message);
            }
        }

        private void fpLastScaleNoUseLoad_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                tabControl1.Invoke(new Action(() =>
                {
                    var group = ds.listGroups.Where(d => d.Name == "ManualMode").FirstOrDefault();

                    var ioAddress = group.listDevices.Where(p => p.Title == "LastScaleNoUse").FirstOrDefault().IO_Address;
                    if (pointValue.Keys.Contains(ioAddress))
                    {
                        // The value only changes when it differs from the current state, so a
                        // reread after a write does not raise another write.
                        LastScaleNoUse.Checked = pointValue[ioAddress] != "0" ? true : false;
                    }
                })); 
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.PLC);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 选择是否最后一个秤位不使用
        /// </summary>
        private void LastScaleNoUse_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                var group = ds.listGroups.Where(d => d.Name == "ManualMode").FirstOrDefault();

                var ioAddress = group.listDevices.Where(p => p.Title == "LastScaleNoUse").FirstOrDefault().IO_Address;
                string[,] ltTemp = new string[,] { { ioAddress, "0" } };

                if (LastScaleNoUse.Checked)
                {
                    ltTemp[0, 1] = "1";
                }

                // The same field holds the write object; its completion handler rereads the flag
                // from the PLC.
                fpLastScaleNoUseLoad = new FatekProtocol();
                fpLastScaleNoUseLoad.WriteMixedDataComplete += fpLastScaleNoUseLoad_WriteMixedDataComplete;
                fpLastScaleNoUseLoad.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode._0x31, ltTemp);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.PLC);
                MessageBox.Show(ex.Message);
            }
        }

        private void fpLastScaleNoUseLoad_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Rereads the flag after every write so the checkbox reflects the value the PLC
                // actually holds.
                LoadLastScaleNoUsePLCValue();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.PLC);
                MessageBox.Show(ex.Message);
            }
        }

        #endregion


        /// <summary>
        /// 显示系统配置-程序配置文件
        /// </summary>
        private void btnAppConfig_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the application configuration dialog modally; the form waits until it
                // closes.
                Common.AppConfig info = new Common.AppConfig();
                info.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnEmailConfig_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the email notification settings dialog modally.
                frmEmailConfig frm = new frmEmailConfig();
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Builds mail parameters with only TankNo set to "2" and sends them through SendMail;
            // exceptions are not caught here.
            MailParameters mp = new MailParameters();
            mp.TankNo = "2";
            SendMail sm = new SendMail();
            sm.Send(mp);
        }
    }
}
