/*
 * Lets an operator view and change the scale line's PLC parameters, grouped on tabs as vibration
 * on time, vibration off time, timeout, station cancel bits and other values, plus a manual-scale
 * page kept in XML. On load it picks the device entry from function and machine type, builds one
 * string-column DataTable per group from that entry's group list, and starts one PLC read per
 * group. Each reply converts the raw values to display units, binds the group's grid through
 * Invoke and, when the reply is not empty, stores that group's XML backup. A right-click on a grid
 * puts a group key in the context menu's Tag. Save and Reset copy that key into IOGroup and write
 * the table to the PLC, and a successful write reply re-reads that group through LoadPLCValue so
 * the grid shows what the PLC now holds. The manual-scale page does not talk to the PLC: it loads
 * and saves XML nodes and raises ModifySystemConfig after a valid save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DeviceService;
using AutoScale.BLL.Forms;
using AutoScale.Business.Common.SystemClass;
using Common;
using AutoScale.Forms.frmTemplates;

namespace AutoScale.Forms
{
    public partial class frm_SystemConfig : FrmTemp1
    {
        /// <summary>
        /// Reader used only by LoadPLCValue after a successful write. A new instance replaces it on
        /// every call, and its reply is routed to bindPLCValues by the current IOGroup, so IOGroup
        /// must not change between the write and the re-read.
        /// </summary>
        private FatekProtocol fpLoad = null;
        /// <summary>
        /// Writer for Save and Reset. A new instance is created for each write, and its completion
        /// handler re-reads the group that IOGroup names at the moment the reply arrives.
        /// </summary>
        private FatekProtocol fpWrite = null;

        /// <summary>
        /// bindDgv replaces each of these tables with a fresh one from GetIO_Config, and
        /// tsmiReset_Click can replace them too. Code that binds or saves a group must therefore
        /// read the field at that moment rather than a reference taken earlier.
        /// </summary>
        private DataTable dtInchOn = new DataTable();//自动气锤任务参数设置
        private DataTable dtInchOff = new DataTable();//自动气锤任务结束参数
        private DataTable dtSOT = new DataTable();//发送任务参数
        private DataTable dtCL = new DataTable();  //获取秤位取消使用的参数
        private DataTable dtOther = new DataTable();//其他参数

        /// <summary>
        /// This is only the default. frm_SystemConfig_Load reassigns it before any table is built
        /// or any PLC call is made. FirstOrDefault leaves it null when no entry has the name, and
        /// each later use of ds (group lookup, IP, Port, StationNo) then throws.
        /// </summary>
        private AutoScale.Business.Common.SystemClass.DeviceService ds = LoadDeviceXml.listDeviceServices.Where(g => g.Name == "MMicroScale01").FirstOrDefault();//获取设备列表类型
        /// <summary>
        /// Holds one of "ALL", "InchOn", "InchOff", "SOT", "CL", "Other" or "ManualScale". bindDgv,
        /// fpLoad_ReadMixedDataComplete and fpWrite_WriteMixedDataComplete all branch on it, and
        /// Save and Reset set it from cms1.Tag before writing.
        /// </summary>
        private string IOGroup = string.Empty;//I/O类型

        /// <summary>
        /// There is one reader per group, so the five reads started at load run on separate
        /// instances. Each completion handler binds only its own group, whatever IOGroup holds.
        /// </summary>
        private FatekProtocol fpLoad_InchOn = null;
        private FatekProtocol fpLoad_InchOff = null;
        private FatekProtocol fpLoad_SOT = null;
        private FatekProtocol fpLoad_CL = null;
        private FatekProtocol fpLoad_Other = null;

        /// <summary>
        /// Raised only by SaveManualParam, after the manual-scale values pass validation and have
        /// been written to XML.
        /// </summary>
        public event delModifyFactoryConfig ModifySystemConfig;
        public delegate void delModifyFactoryConfig();
        private delegate void dgvDelegate(Dictionary<string, string> IOValues, string strGroup);

        public frm_SystemConfig()
        {
            InitializeComponent();
            if (!this.DesignMode)
            {
                showStyle(this.Controls);
                SetFormSize();
            }
        }


        /// <summary>
        /// The steps run in this order: tab visibility and manual parameters, device entry,
        /// language, table build, then the five PLC reads. Any exception here stops every step
        /// after it and only shows its message.
        /// </summary>
        private void frm_SystemConfig_Load(object sender, EventArgs e)
        {
            try
            {
                fromInitialize();

                // Only the manual-scale tab stays visible. The device selection, table build and
                // PLC reads below still run for the detached grids.
                if (Mtd.MachineType == 99 && Mtd.FunctionType == 3)//手工磅界面
                {
                    #region 加载手工称界面参数

                    // tsmiReset_Click has no ManualScale case, so the Reset item would do nothing
                    // on this screen.
                    tsmiReset.Visible = false;
                    //去除其他标签页
                    tabPage1.Parent = null;
                    // Setting Parent to null takes each page out of tabControl1 without disposing
                    // it. Its grid and fields stay alive for the load code that follows.
                    tabPage2.Parent = null;
                    tabPage3.Parent = null;
                    tabPage4.Parent = null;
                    tabPage5.Parent = null;
                    //非排吸料控制不显示自动关闭气动阀时间
                    if (!Common.Mtd.MSBucket)
                    {
                        // label2 is the "(s)" unit label beside the bucket close-time box, so the
                        // caption, the box and the unit are hidden together.
                        lbBucketAutoCloseTime.Visible = false;
                        tbBucketAutoCloseTime.Visible = false;
                        label2.Visible = false;
                    }
                    //联机光学去皮显示按钮
                    if (Common.Mtd.MSCommunicationType == 1)//1代表WIF通讯（即为光學天程進入聯機模式）

                        ManualTareCheckBox.Visible = false;
                    //获取手工称界面参数
                    GetManualParam();

                    #endregion
                }
                else
                {
                    // The designer adds the tabs in the order tabPage1, tabPage2, tabPage3,
                    // tabPage5, tabPage4, tabManualScale, so index 5 is the manual-scale tab. This
                    // index must change if tabs are added or reordered.
                    // Values below 2 show no manual parameters, so the manual-scale tab is removed.
                    if (Common.Mtd.OnLineManualScaleType < 2)//管理信息系统类型为手工磅，不显示手工称参数设置界面
                    {
                        tabControl1.TabPages.RemoveAt(5);
                    }
                    else
                    {
                        //非排吸料控制不显示自动关闭气动阀时间
                        if (!Common.Mtd.MSBucket)
                        {
                            // These are the same three bucket close-time controls as in the
                            // manual-only branch, hidden when MSBucket is off.
                            lbBucketAutoCloseTime.Visible = false;
                            tbBucketAutoCloseTime.Visible = false;
                            label2.Visible = false;
                        }
                        //获取手工称界面参数
                        GetManualParam();
                    }
                }
                // FunctionType 1 selects SMicroScale01. FunctionType 0 with MachineType 24 selects
                // MMicroScale2412. Any other pair selects MMicroScale01, the field's default.
                // Every later group lookup and PLC call goes through this entry.
                if (Mtd.FunctionType == 1)//自动称加载模式
                {
                    ds = LoadDeviceXml.listDeviceServices.Where(g => g.Name == "SMicroScale01").FirstOrDefault();//获取设备列表类型
                }
                else if (Mtd.FunctionType == 0 && Mtd.MachineType == 24)
                {
                    ds = LoadDeviceXml.listDeviceServices.Where(g => g.Name == "MMicroScale2412").FirstOrDefault();//获取设备列表类型
                }
                else
                {
                    ds = LoadDeviceXml.listDeviceServices.Where(g => g.Name == "MMicroScale01").FirstOrDefault();//获取设备列表类型
                }

                // Runs before bindDgv. GetIO_Config takes each row's display name from dtLang and
                // falls back to the device's Description when no row matches the LanguageCode.
                SetLanguage();

                List<string> ltIO = new List<string>();
                // "ALL" makes bindDgv rebuild all five tables. The per-group read handlers ignore
                // IOGroup, so it stays "ALL" until Save or Reset sets a single group.
                IOGroup = "ALL";

                bindDgv();

                // Each group gets its own address list and reader, so the five requests are
                // independent of each other. The list is rebuilt as a new List before each group,
                // so the readers never share addresses.
                foreach (DataRow dr in dtInchOn.Rows)
                {
                    ltIO.Add(dr["IOAddress"].ToString());
                }
                // If a LoadPLCValue_* call throws (for example because ds.Port is not numeric),
                // the catch below skips every later group read and the SaveXml step.
                LoadPLCValue_InchOn(ltIO);

                ltIO = new List<string>();

                foreach (DataRow dr in dtInchOff.Rows)
                {
                    ltIO.Add(dr["IOAddress"].ToString());
                }
                LoadPLCValue_InchOff(ltIO);

                ltIO = new List<string>();

                foreach (DataRow dr in dtSOT.Rows)
                {
                    ltIO.Add(dr["IOAddress"].ToString());
                }
                LoadPLCValue_SOT(ltIO);

                ltIO = new List<string>();

                foreach (DataRow dr in dtCL.Rows)
                {
                    ltIO.Add(dr["IOAddress"].ToString());
                }
                LoadPLCValue_CL(ltIO);

                ltIO = new List<string>();

                foreach (DataRow dr in dtOther.Rows)
                {
                    ltIO.Add(dr["IOAddress"].ToString());
                }
                LoadPLCValue_Other(ltIO);

                // The XML backups are refreshed again only when the line is in the Error state.
                // The replies have not arrived yet, so only rows holding a value are written.
                if (RealTimeValue.runningState == global::AutoScale.Business.StationUI.StateMachine.Error)
                {
                    SaveXml();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the table or tables that IOGroup names from the selected device entry, with
        /// IOValue null in every row until a PLC reply fills it. A key outside the six cases
        /// changes nothing. If GetIO_Config throws, the field keeps its old table; in the ALL case
        /// the tables built before the failure have already been replaced.
        /// </summary>
        private void bindDgv()
        {
            try
            {
                B_SystemConfig Bll = new B_SystemConfig();

                switch (IOGroup)
                {
                    case "InchOn":
                        dtInchOn = GetIO_Config("INCH_ON_T");
                        break;
                    case "InchOff":
                        dtInchOff = GetIO_Config("INCH_OFF_T");
                        break;
                    case "SOT":
                        dtSOT = GetIO_Config("S_OV_T");
                        break;
                    case "CL":
                        dtCL = GetIO_Config("CancelLoad");
                        break;
                    case "Other":
                        dtOther = GetIO_Config("OTHER");
                        break;
                    case "ALL":
                        dtInchOn = GetIO_Config("INCH_ON_T");
                        dtInchOff = GetIO_Config("INCH_OFF_T");
                        dtSOT = GetIO_Config("S_OV_T");
                        dtCL = GetIO_Config("CancelLoad");
                        dtOther = GetIO_Config("OTHER");
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 获取IO配置列表
        /// </summary>
        /// <param name="IOGroupName">IO分类的名称</param>
        /// <returns></returns>
        public DataTable GetIO_Config(string IOGroupName)
        {
            // The columns are added without a type, so each one stores strings. Decimal and bool
            // values assigned later by bindPLCValues are kept as their text, which is what
            // WriteIOValue and WriteIOBitValue parse back.
            DataTable dtIO = new DataTable();
            dtIO.Columns.Add("id");
            dtIO.Columns.Add("IOGroup");
            dtIO.Columns.Add("IOAddress");
            dtIO.Columns.Add("IOValue");
            dtIO.Columns.Add("IOName");
            try
            {
                // A group name not found in ds.listGroups yields an empty table that still has the
                // five columns. Its grid then shows no rows and its address list is empty.
                Group group = ds.listGroups.Where(g => g.Name == IOGroupName).FirstOrDefault();

                if (group != null)
                {
                    // OTHER keeps every device in the group. The other groups filter on Title,
                    // which must parse as an integer, or Convert.ToInt32 throws and the rethrow
                    // reaches bindDgv's message box.
                    if (group.Name == "OTHER")
                    {
                        group.listDevices.ToList().ForEach(f =>
                        {
                            // The language lookup builds a DataTable.Select filter from the
                            // device's LanguageCode. Only the first matching row's ControlText is
                            // used.
                            DataRow[] drs = dtLang.Select("ControlName='" + f.LanguageCode + "'");
                            // The values follow the column order: Title as id, the group name, the
                            // PLC address, a null IOValue, and the localized name or Description.
                            dtIO.Rows.Add(f.Title, IOGroupName, f.IO_Address, null, drs.Length > 0 ? drs[0]["ControlText"].ToString() : f.Description);
                        });
                    }
                    else if (group.Name == "CancelLoad")   //秤位取消使用
                    {
                        int SettingFX = 0;
                        // FunctionType 0 halves the station count, and the result is rounded up.
                        // MachineType 24 gives ceil(24/2) = 12, so titles 1 to 12 are kept;
                        // MachineType 25 gives ceil(12.5) = 13. Any other FunctionType keeps
                        // titles up to MachineType itself.
                        SettingFX = (Mtd.FunctionType == 0) ? 2 : 1; //自动称2，手工称1   
                        int Index = Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(Mtd.MachineType) / Convert.ToDecimal(SettingFX)));
                        group.listDevices.Where(w => Convert.ToInt32(w.Title) <= Index).ToList().ForEach(f =>
                        {
                            DataRow[] drs = dtLang.Select("ControlName='" + f.LanguageCode + "'");
                            dtIO.Rows.Add(f.Title, IOGroupName, f.IO_Address, null, drs.Length > 0 ? drs[0]["ControlText"].ToString() : f.Description);
                        });
                    }
                    else
                    {
                        // The timing groups keep one row per title up to MachineType. With
                        // MachineType 24, titles 1 to 24 appear and a title of 25 is dropped.
                        group.listDevices.Where(w => Convert.ToInt32(w.Title) <= Mtd.MachineType).ToList().ForEach(f =>
                        {
                            DataRow[] drs = dtLang.Select("ControlName='" + f.LanguageCode + "'");
                            dtIO.Rows.Add(f.Title, IOGroupName, f.IO_Address, null, drs.Length > 0 ? drs[0]["ControlText"].ToString() : f.Description);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtIO;
        }

        /// <summary>
        /// Writes four group tables to XML, each with its tab caption. The CancelLoad table is not
        /// included. Exceptions go to the caller, which in Load is the outer catch.
        /// </summary>
        public void SaveXml()
        {
            try
            {
                B_SystemConfig Bll = new B_SystemConfig();
                Bll.SaveToXmL("INCH_ON_T", tabPage1.Text, dtInchOn);
                Bll.SaveToXmL("INCH_OFF_T", tabPage2.Text, dtInchOff);
                Bll.SaveToXmL("S_OV_T", tabPage3.Text, dtSOT);
                Bll.SaveToXmL("OTHER", tabPage4.Text, dtOther);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the addresses in ltIO on a fresh fpLoad. The reply is bound according to IOGroup,
        /// so the caller must set IOGroup before calling. It is called only after a write succeeds.
        /// </summary>
        private void LoadPLCValue(List<string> ltIO)
        {
            try
            {
                string[] IO = ltIO.ToArray();

                fpLoad = new FatekProtocol();
                fpLoad.ReadMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpLoad_ReadMixedDataComplete);
                // The address array goes out in ltIO order. The reply is a dictionary keyed by
                // address, so bindPLCValues matches rows by address and not by position.
                fpLoad.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.GetMixedContact, IO);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// A single-group key binds only that group. "ALL" binds all five groups from the same
        /// reply, and each group then picks out only its own addresses.
        /// </summary>
        private void fpLoad_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                if (IOGroup != "ALL")
                    bindPLCValues(pointValue, IOGroup);
                else
                {
                    bindPLCValues(pointValue, "InchOn");
                    bindPLCValues(pointValue, "InchOff");
                    bindPLCValues(pointValue, "SOT");
                    bindPLCValues(pointValue, "CL");
                    bindPLCValues(pointValue, "Other");
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Turns a reply dictionary of address to raw text into display values in the named group's
        /// table, binds the grid, and for the numeric groups saves the XML backup. Rows whose
        /// address is missing from the reply get 0 (false for CL), so an empty reply shows zeros
        /// but saves nothing. An unknown group does nothing.
        /// </summary>
        private void bindPLCValues(Dictionary<string, string> IOValues, string strGroup)
        {
            B_SystemConfig BLL = new B_SystemConfig();
            try
            {
                switch (strGroup)
                {
                    case "InchOn":
                        foreach (DataRow dr in dtInchOn.Rows)
                        {
                            if (IOValues.Keys.Contains(dr["IOAddress"].ToString()))
                            {
                                // The raw text goes through Convert16To10 and is divided by 10.
                                // For example, a converted 50 is shown as 5 and a converted 125 as
                                // 12.5. WriteIOValue multiplies by 10 again on save.
                                dr["IOValue"] = (decimal)new Common.Function().Convert16To10(IOValues[dr["IOAddress"].ToString()]) / 10;
                            }
                            else
                            {
                                // An address missing from the reply is shown as 0, not left blank.
                                // Saving the grid afterwards would write that 0 to the PLC.
                                dr["IOValue"] = 0;
                            }
                        }
                        // Invoke runs the binding on the grid's own thread. AutoGenerateColumns is
                        // false, so only the designer columns are shown, bound by DataPropertyName
                        // (id, IOName, IOValue, IOAddress).
                        dgvInchOn.Invoke(new Action(() =>
                        {
                            dgvInchOn.AutoGenerateColumns = false;
                            dgvInchOn.DataSource = dtInchOn;
                        }));
                        // The freshly read values are written straight to the XML copy. Every
                        // successful read overwrites the stored backup for this group; a failed
                        // read (an empty reply) leaves it.
                        if (IOValues.Count > 0) BLL.SaveToXmL("INCH_ON_T", tabPage1.Text, dtInchOn);
                        break;
                    case "InchOff":
                        foreach (DataRow dr in dtInchOff.Rows)
                        {
                            if (IOValues.Keys.Contains(dr["IOAddress"].ToString()))
                            {
                                dr["IOValue"] = (decimal)new Common.Function().Convert16To10(IOValues[dr["IOAddress"].ToString()]) / 10;
                            }
                            else
                            {
                                dr["IOValue"] = 0;
                            }
                        }
                        dgvInchOff.Invoke(new Action(() =>
                        {
                            dgvInchOff.AutoGenerateColumns = false;
                            dgvInchOff.DataSource = dtInchOff;
                        }));
                        if (IOValues.Count > 0) BLL.SaveToXmL("INCH_OFF_T", tabPage2.Text, dtInchOff);
                        break;
                    case "SOT":
                        foreach (DataRow dr in dtSOT.Rows)
                        {
                            if (IOValues.Keys.Contains(dr["IOAddress"].ToString()))
                            {
                                dr["IOValue"] = (decimal)new Common.Function().Convert16To10(IOValues[dr["IOAddress"].ToString()]) / 10;
                            }
                            else
                            {
                                dr["IOValue"] = 0;
                            }
                        }
                        dgvSOT.Invoke(new Action(() =>
                        {
                            dgvSOT.AutoGenerateColumns = false;
                            dgvSOT.DataSource = dtSOT;
                        }));
                        if (IOValues.Count > 0) BLL.SaveToXmL("S_OV_T", tabPage3.Text, dtSOT);
                        break;
                    case "CL":
                        foreach (DataRow dr in dtCL.Rows)
                        {
                            if (IOValues.Keys.Contains(dr["IOAddress"].ToString()))
                            {
                                // The bit is read as the text "0" for off and anything else for
                                // on. The value stored is a bool, which the string column keeps as
                                // "True" or "False".
                                dr["IOValue"] = (IOValues[dr["IOAddress"].ToString()] == "0") ? false : true;
                            }
                            else
                            {
                                dr["IOValue"] = false;
                            }
                        }
                        dgvCL.Invoke(new Action(() =>
                        {
                            dgvCL.AutoGenerateColumns = false;
                            dgvCL.DataSource = dtCL;
                        }));
                        // CancelLoad values are only shown. No XML backup is written for this
                        // group, here or in SaveXml.
                        break;
                    case "Other":
                        #region 加载第1个参数为微秒单位，其余为10分之1单位

                        // With three meter digits the DD addresses are shown as read. Otherwise
                        // they are divided by 10; WriteIOValue applies the same TimesRate in
                        // reverse.
                        int TimesRate = (Mtd.MeterDigits == 3) ? 1 : 10;
                        foreach (DataRow dr in dtOther.Rows)
                        {
                            if (IOValues.Keys.Contains(dr["IOAddress"].ToString()))
                            {
                                switch (dr["IOAddress"].ToString())
                                {
                                    case "D02724":
                                    case "D02725":
                                    case "D02726":
                                    case "D02732":
                                        // For a converted 1234: D02724, D02726 and D02732 show
                                        // 123.4, and D02725 is divided once more and shows 12.34.
                                        dr["IOValue"] = (decimal)new Common.Function().Convert16To10(IOValues[dr["IOAddress"].ToString()]) / 10;
                                        if (dr["IOAddress"].ToString() == "D02725")
                                            dr["IOValue"] = (decimal.Parse(dr["IOValue"].ToString()) / 10);
                                        break;
                                    default:
                                        // Every other address in this group divides by TimesRate.
                                        // A converted 1234 shows as 1234 when MeterDigits is 3 and
                                        // as 123.4 otherwise.
                                        dr["IOValue"] = (decimal)new Common.Function().Convert16To10(IOValues[dr["IOAddress"].ToString()]) / TimesRate;
                                        break;
                                }
                            }
                            else
                            {
                                // An address missing from the reply shows 0, the same as in the
                                // other groups.
                                dr["IOValue"] = 0;
                            }
                        }
                        dgvOther.Invoke(new Action(() =>
                        {
                            dgvOther.AutoGenerateColumns = false;
                            dgvOther.DataSource = dtOther;
                        }));

                        if (IOValues.Count > 0) BLL.SaveToXmL("OTHER", tabPage4.Text, dtOther);

                        #endregion
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// The five LoadPLCValue_* methods differ only in the reader field and the completion
        /// handler. Exceptions are rethrown to frm_SystemConfig_Load, which stops the remaining
        /// reads.
        /// </summary>
        private void LoadPLCValue_InchOn(List<string> ltIO)
        {
            try
            {
                string[] IO = ltIO.ToArray();
                fpLoad_InchOn = new FatekProtocol();
                fpLoad_InchOn.ReadMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpLoadInchOn_ReadMixedDataComplete);
                fpLoad_InchOn.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.GetMixedContact, IO);
            }
            catch
            {
                throw;
            }
        }

        private void LoadPLCValue_InchOff(List<string> ltIO)
        {
            try
            {
                string[] IO = ltIO.ToArray();
                fpLoad_InchOff = new FatekProtocol();
                fpLoad_InchOff.ReadMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpLoadInchOff_ReadMixedDataComplete);
                fpLoad_InchOff.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.GetMixedContact, IO);
            }
            catch
            {
                throw;
            }
        }

        private void LoadPLCValue_SOT(List<string> ltIO)
        {
            try
            {
                string[] IO = ltIO.ToArray();
                fpLoad_SOT = new FatekProtocol();
                fpLoad_SOT.ReadMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpLoadSOT_ReadMixedDataComplete);
                fpLoad_SOT.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.GetMixedContact, IO);
            }
            catch
            {
                throw;
            }
        }

        private void LoadPLCValue_CL(List<string> ltIO)
        {
            try
            {
                string[] IO = ltIO.ToArray();
                fpLoad_CL = new FatekProtocol();
                fpLoad_CL.ReadMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpLoad_CL_ReadMixedDataComplete);
                fpLoad_CL.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.GetMixedContact, IO);
            }
            catch
            {
                throw;
            }
        }

        private void LoadPLCValue_Other(List<string> ltIO)
        {
            try
            {
                string[] IO = ltIO.ToArray();
                fpLoad_Other = new FatekProtocol();
                fpLoad_Other.ReadMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpLoadOther_ReadMixedDataComplete);
                fpLoad_Other.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.GetMixedContact, IO);
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// The five completion handlers each bind a fixed group and never consult IOGroup, so a
        /// reply always lands in its own table even while IOGroup is "ALL".
        /// </summary>
        private void fpLoadInchOn_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                bindPLCValues(pointValue, "InchOn");
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }
        }

        private void fpLoadInchOff_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                bindPLCValues(pointValue, "InchOff");
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }
        }

        private void fpLoadSOT_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                bindPLCValues(pointValue, "SOT");
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }
        }

        private void FpLoad_CL_ReadMixedDataComplete(object sender ,Dictionary<string, string> pointValue)
        {
            try
            {
                bindPLCValues(pointValue, "CL");
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }
        }

        private void fpLoadOther_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                bindPLCValues(pointValue, "Other");
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// The menu is shown only by the MouseDown handlers, and each of them sets cms1.Tag first,
        /// so the Tag always names the grid or page that was right-clicked.
        /// </summary>
        private void tsmiSave_Click(object sender, EventArgs e)
        {
            try
            {
                //将单元格中的数据绑定到DataTable中
                this.Validate();
                B_SystemConfig Bll = new B_SystemConfig();
                // IOGroup is set before the write so that fpWrite_WriteMixedDataComplete re-reads
                // the same group.
                IOGroup = cms1.Tag.ToString();
                switch (cms1.Tag.ToString())
                {
                    case "InchOn":
                        WriteIOValue(dtInchOn);
                        // UpdateXml runs right after WriteIOValue returns. WriteIOValue catches
                        // its own errors, and UpdateXml does not look at the write reply, so the
                        // XML copy takes the grid values even when conversion or the PLC write
                        // fails.
                        Bll.UpdateXml("INCH_ON_T", dgvInchOn);
                        break;
                    case "InchOff":
                        WriteIOValue(dtInchOff);
                        Bll.UpdateXml("INCH_OFF_T", dgvInchOff);
                        break;
                    case "SOT":
                        WriteIOValue(dtSOT);
                        Bll.UpdateXml("S_OV_T", dgvSOT);
                        break;
                    case "CL":
                        // Cancel bits are written as single 0/1 values, and no XML copy is updated
                        // for them.
                        WriteIOBitValue(dtCL);
                        break;
                    case "Other":
                        WriteIOValue(dtOther);
                        Bll.UpdateXml("OTHER", dgvOther);
                        break;
                    case "ManualScale":
                        // ManualScale is saved to XML only. No PLC write happens, so no write
                        // reply or re-read follows.
                        SaveManualParam();
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Converts each row back to the PLC's raw form and sends all rows in one write. It mirrors
        /// bindPLCValues' scaling, so an unchanged value round-trips. Any row that does not parse
        /// raises an exception before the writer is created; the message is shown and nothing is
        /// sent.
        /// </summary>
        private void WriteIOValue(DataTable dt)
        {
            // TimesRate matches the one used when reading: 1 when MeterDigits is 3, otherwise 10.
            // It applies only to the DD addresses below.
            int TimesRate = (Mtd.MeterDigits == 3) ? 1 : 10;
            try
            {
                string[,] IOValues = new string[dt.Rows.Count, 2];
                int dataLength = 4;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    IOValues[i, 0] = dt.Rows[i]["IOAddress"].ToString();
                    // Seven-character addresses such as "DD02700" get 8 digits; six-character ones
                    // such as "D02724" get 4. The value set before the loop is overwritten for
                    // every row.
                    dataLength = IOValues[i, 0].Length == 7 ? 8 : 4;

                    // A DBNull or empty cell is written as 0 rather than rejected.
                    string v = dt.Rows[i]["IOValue"] != null && !string.IsNullOrEmpty(dt.Rows[i]["IOValue"].ToString())
                             ? dt.Rows[i]["IOValue"].ToString() : "0";
                    switch (dt.Rows[i]["IOAddress"].ToString())
                    {
                        case "DD02700":
                        case "DD02702":
                        case "DD02704":
                        case "DD02706":
                        case "DD02708":
                        case "DD02710":
                        case "DD02712":
                            // A shown 12.5 becomes 125 when TimesRate is 10, or 12 when it is 1,
                            // because the int cast drops the fraction.
                            IOValues[i, 1] = new Common.Function().Convert10To16((int)(decimal.Parse(v) * TimesRate), dataLength);//自动磅，DD为ms单位
                            break;
                        default:
                            // D02725 is shown at one hundredth of the raw value, so it is
                            // multiplied by 10 twice. A shown 12.34 becomes 123.4 and then 1234.
                            if (dt.Rows[i]["IOAddress"].ToString() == "D02725")
                                v = (decimal.Parse(v) * 10).ToString();
                            // The int cast truncates toward zero. A shown 1.25 becomes 12.5 and is
                            // sent as 12, so on the next read it shows 1.2.
                            IOValues[i, 1] = new Common.Function().Convert10To16((int)(decimal.Parse(v) * 10), dataLength);
                            break;
                    }
                }

                fpWrite = new FatekProtocol();
                fpWrite.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpWrite_WriteMixedDataComplete);
                fpWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.SetMixedDataReg, IOValues);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Sends each CancelLoad row as one bit in a single write. Unlike WriteIOValue, its
        /// exceptions are rethrown to tsmiSave_Click's catch.
        /// </summary>
        private void WriteIOBitValue(DataTable dt)
        {
            try
            {
                string[,] IOValues = new string[dt.Rows.Count, 2];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    IOValues[i, 0] = dt.Rows[i]["IOAddress"].ToString();
                    // DBNull, empty and "False" in any letter case give "0". Any other text,
                    // including "True", gives "1".
                    string v = (dt.Rows[i]["IOValue"] != null && !string.IsNullOrEmpty(dt.Rows[i]["IOValue"].ToString()) &&
                                dt.Rows[i]["IOValue"].ToString().ToUpper() !="FALSE")? "1" : "0";

                    IOValues[i, 1] = v;
                }

                fpWrite = new FatekProtocol();
                fpWrite.WriteMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(fpWrite_WriteMixedDataComplete);
                fpWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, CommandCode.SetMixedDataReg, IOValues);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Only the first entry of the reply is checked, and "0" is treated as success. An empty
        /// reply makes First throw, and only the error message is shown.
        /// </summary>
        private void fpWrite_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                if (pointValue[pointValue.Keys.First()] == "0")
                {
                    List<string> ltIO = new List<string>();

                    // The addresses come from the table field at the time of the reply. For Reset,
                    // that is the table just loaded from XML.
                    switch (IOGroup)
                    {
                        case "InchOn":
                            foreach (DataRow dr in dtInchOn.Rows)
                            {
                                ltIO.Add(dr["IOAddress"].ToString());
                            }
                            break;
                        case "InchOff":
                            foreach (DataRow dr in dtInchOff.Rows)
                            {
                                ltIO.Add(dr["IOAddress"].ToString());
                            }
                            break;
                        case "SOT":
                            foreach (DataRow dr in dtSOT.Rows)
                            {
                                ltIO.Add(dr["IOAddress"].ToString());
                            }
                            break;
                        case "CL":
                            foreach (DataRow dr in dtCL.Rows)
                            {
                                ltIO.Add(dr["IOAddress"].ToString());
                            }
                            break;
                        case "Other":
                            foreach (DataRow dr in dtOther.Rows)
                            {
                                ltIO.Add(dr["IOAddress"].ToString());
                            }
                            break;
                    }

                    // Success triggers a fresh read of the same group. bindPLCValues then shows
                    // what the PLC holds and, for the numeric groups, refreshes the XML backup
                    // from that read.
                    LoadPLCValue(ltIO);

                    // W0140 and W0172 are the dtLang keys for the success and failure messages.
                    // The Chinese literals are used when the key has no row.
                    DataRow[] drs = dtLang.Select("ControlName='W0140'");
                    string control = drs.Length > 0 ? drs[0]["ControlText"].ToString() : "执行成功";
                    MessageBox.Show(control);
                }
                else
                {
                    DataRow[] drs = dtLang.Select("ControlName='W0172'");
                    string err = drs.Length > 0 ? drs[0]["ControlText"].ToString() : "执行失败";
                    MessageBox.Show(err);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        #region Combox处理

        /// <summary>
        /// Each grid's right-click handler puts its group key in cms1.Tag before showing the menu
        /// at the cursor. tsmiSave_Click and tsmiReset_Click take the group from that Tag.
        /// </summary>
        private void dgvInchOn_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                cms1.Tag = "InchOn";
                cms1.Show(Cursor.Position.X, Cursor.Position.Y);
            }
        }

        private void dgvInchOff_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                cms1.Tag = "InchOff";
                cms1.Show(Cursor.Position.X, Cursor.Position.Y);
            }
        }

        private void dgvSOT_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                cms1.Tag = "SOT";
                cms1.Show(Cursor.Position.X, Cursor.Position.Y);
            }
        }

        private void dgvCL_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                cms1.Tag = "CL";
                cms1.Show(Cursor.Position.X, Cursor.Position.Y);
            }
        }

        private void dgvOther_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                cms1.Tag = "Other";
                cms1.Show(Cursor.Position.X, Cursor.Position.Y);
            }
        }

        private void dgvManualScale_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                cms1.Tag = "ManualScale";
                cms1.Show(Cursor.Position.X, Cursor.Position.Y);
            }
        }

        /// <summary>
        /// This handler is wired to tabManualScale's MouseDown in the designer, so a right-click on
        /// the manual-scale page tags the menu "ManualScale".
        /// </summary>
        private void tabPage5_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                cms1.Tag = "ManualScale";
                cms1.Show(Cursor.Position.X, Cursor.Position.Y);
            }
        }

        /// <summary>
        /// Handling DataError shows the exception text from the grid's failed conversion or commit.
        /// dgvInchOn, dgvInchOff, dgvSOT and dgvOther each have one wired in the designer.
        /// </summary>
        private void dgvInchOn_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }
        private void dgvInchOff_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }
        private void dgvSOT_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }


        private void dgvOther_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }

        private void dgvManualScale_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }
        #endregion


        private void dgvOther_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            dgvOther.Rows[e.RowIndex].Cells["UpdateTime4"].Value = DateTime.Now;//更新时间
        }

        private void dgvSOT_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            dgvSOT.Rows[e.RowIndex].Cells["UpdateTime3"].Value = DateTime.Now;//更新时间

        }

        private void dgvInchOff_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            dgvInchOff.Rows[e.RowIndex].Cells["UpdateTime2"].Value = DateTime.Now;//更新时间
        }

        private void dgvInchOn_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            dgvInchOn.Rows[e.RowIndex].Cells["UpdateTime"].Value = DateTime.Now;//更新时间
        }

        /// <summary>
        /// Reloads the group from its XML backup and writes it to the PLC. The grid is rebound to
        /// the reloaded table only when the re-read after a successful write arrives. The CL and
        /// ManualScale keys match no case and do nothing.
        /// </summary>
        private void tsmiReset_Click(object sender, EventArgs e)
        {
            B_SystemConfig Bll = new B_SystemConfig();
            IOGroup = cms1.Tag.ToString();
            switch (cms1.Tag.ToString())
            {
                case "InchOn":
                    // GetXmlToDt receives the current table, and its result replaces the field.
                    // The re-read in fpWrite_WriteMixedDataComplete then takes its addresses from
                    // that replacement.
                    dtInchOn = Bll.GetXmlToDt("INCH_ON_T", dtInchOn);
                    WriteIOValue(dtInchOn);
                    break;
                case "InchOff":
                    dtInchOff = Bll.GetXmlToDt("INCH_OFF_T", dtInchOff);
                    WriteIOValue(dtInchOff);
                    break;
                case "SOT":
                    dtSOT = Bll.GetXmlToDt("S_OV_T", dtSOT);
                    WriteIOValue(dtSOT);
                    break;
                case "Other":
                    dtOther = Bll.GetXmlToDt("OTHER", dtOther);
                    WriteIOValue(dtOther);
                    break;
            }
        }

        /// <summary>
        /// Fills the manual-scale controls from the first row of the ManualScaleParam XML data. A
        /// null or empty table leaves the controls unchanged, and a missing column shows an error
        /// without filling the fields after it.
        /// </summary>
        private void GetManualParam()
        {
            try
            {
                DataTable dtManualParam = XMLHelper.GetXmlToDataTable("ManualScaleParam");
                if (dtManualParam != null && dtManualParam.Rows.Count > 0)
                {
                    tbZeroUpperlimit.Text = dtManualParam.Rows[0]["ZeroUpperlimit"].ToString();
                    tbZeroLowerlimit.Text = dtManualParam.Rows[0]["ZeroLowerlimit"].ToString();
                    tbZeroStableTimes.Text = dtManualParam.Rows[0]["ZeroStableTimes"].ToString();
                    tbWeightStableTimes.Text = dtManualParam.Rows[0]["WeightStableTimes"].ToString();
                    // Only the exact text "Y" checks the box. Any other stored value, including
                    // "y", leaves it unchecked.
                    ManualTareCheckBox.Checked = dtManualParam.Rows[0]["IsManualTare"].ToString() == "Y" ? true : false;
                    tbBucketAutoCloseTime.Text = dtManualParam.Rows[0]["BucketAutoCloseTime"].ToString();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Checks the five text boxes in screen order and stops at the first one that is empty or
        /// not a decimal. That box's text is selected and nothing is saved. After all five pass,
        /// the values go to XML and the listeners are notified.
        /// </summary>
        private void SaveManualParam()
        {
            try
            {
                decimal ZeroUpper = 0;
                decimal ZeroLower = 0;
                decimal ZeroStableTimes = 0;
                decimal WeightStableTimes = 0;
                decimal BucketAutoCloseTime = 0;

                DataRow[] drs = dtLang.Select("ControlName='A0027'");
                // A0027 is a template with a {0} slot for the field name. It is formatted only
                // once, because each failing branch returns.
                string control = drs.Length > 0 ? drs[0]["ControlText"].ToString() : "{0}必须为数字格式！";
                if (string.IsNullOrWhiteSpace(tbZeroUpperlimit.Text) || decimal.TryParse(tbZeroUpperlimit.Text, out ZeroUpper) == false)
                {
                    // The field name is the label's text with both the ASCII ':' and the
                    // full-width '：' removed, so the message reads as the bare caption.
                    control = string.Format(control, lbZeroUpper.Text.Replace(":", "").Replace("：", ""));
                    MessageBox.Show(control);
                    tbZeroUpperlimit.SelectAll();
                    return;
                }
                if (string.IsNullOrWhiteSpace(tbZeroLowerlimit.Text) || decimal.TryParse(tbZeroLowerlimit.Text, out ZeroLower) == false)
                {
                    control = string.Format(control, lbZeroLower.Text.Replace(":", "").Replace("：", ""));
                    MessageBox.Show(control);
                    tbZeroLowerlimit.SelectAll();
                    return;
                }
                if (string.IsNullOrWhiteSpace(tbZeroStableTimes.Text) || decimal.TryParse(tbZeroStableTimes.Text, out ZeroStableTimes) == false)
                {
                    control = string.Format(control, lbZeroStableTimes.Text.Replace(":", "").Replace("：", ""));
                    MessageBox.Show(control);
                    tbZeroStableTimes.SelectAll();
                    return;
                }
                if (string.IsNullOrWhiteSpace(tbWeightStableTimes.Text) || decimal.TryParse(tbWeightStableTimes.Text, out WeightStableTimes) == false)
                {
                    control = string.Format(control, lbWeightStableTimes.Text.Replace(":", "").Replace("：", ""));
                    MessageBox.Show(control);
                    tbWeightStableTimes.SelectAll();
                    return;
                }
                if (string.IsNullOrWhiteSpace(tbBucketAutoCloseTime.Text) || decimal.TryParse(tbBucketAutoCloseTime.Text, out BucketAutoCloseTime) == false)
                {
                    control = string.Format(control, lbBucketAutoCloseTime.Text.Replace(":", "").Replace("：", ""));
                    MessageBox.Show(control);
                    tbBucketAutoCloseTime.SelectAll();
                    return;
                }

                // The parsed decimals are saved instead of the raw text, so an entry of "05" is
                // stored as "5". The check box is stored as "Y" or "N", which GetManualParam reads
                // back.
                Dictionary<string, string> Dic = new Dictionary<string, string>();
                Dic.Add("ZeroUpperlimit", ZeroUpper.ToString());
                Dic.Add("ZeroLowerlimit", ZeroLower.ToString());
                Dic.Add("ZeroStableTimes", ZeroStableTimes.ToString());
                Dic.Add("WeightStableTimes", WeightStableTimes.ToString());
                Dic.Add("IsManualTare", (ManualTareCheckBox.Checked) ? "Y" : "N");
                Dic.Add("BucketAutoCloseTime", BucketAutoCloseTime.ToString());
                // The keys match the columns that GetManualParam reads, so a saved page loads back
                // the same values.
                XMLHelper.SaveXMLNodesValue("ManualScaleParam", Dic);

                //手工磅参数配置后立即生效
                if (ModifySystemConfig != null) ModifySystemConfig();
                DoDelegCommon(null);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void dgvCL_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }
    }
}
