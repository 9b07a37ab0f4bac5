using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AutoScale.BLL;
using AutoScale.BLL.Forms;
using AutoScale.Business.CustomModel;
using CustomScale.Business.Common.SystemManage.SystemClass;
using CustomScale.Business.PropertyUI;
using DriverServiceEx.Device;
using OPC.MicroScale.Business.CustomMachine;
using OPC.MicroScale.Business.MicroScale;
using ModbusTemplate = MODBUS.MicroScale.Business.CustomMachine.ManualScaleSWS.CustomTemplate;

namespace AutoScale
{
    /// <summary>
    /// What the scale-line libraries (OPC.MicroScale, MODBUS.MicroScale) ask of the program and can't
    /// reference: its dialogs, by name (and its label printer), and the manual weighing parameters. App hands them over at start.
    /// </summary>
    static class HostDialogs
    {
        internal static void Join()
        {
            OPC.MicroScale.Business.SystemConfig.HostDialog.Show = Show;
            MODBUS.MicroScale.Business.SystemConfig.HostDialog.Show = Show;
            MODBUS.MicroScale.Business.Common.SystemClass.WeightingParams.Load = p =>
            {
                ManualWeightingParameter mwp = new ManualWeightingParameter();
                mwp.GetMSWeightParams();
                p.ZeroStableTimes = mwp.ZeroStableTimes;
                p.WeightStableTimes = mwp.WeightStableTimes;
            };
        }

        /// <summary>
        /// Opens the dialog the library names; the Action among its arguments runs after a save.
        /// MaterialTank and MaterialStock open nothing: they reload the machine's tanks from the database.
        /// A name the program has no dialog for opens nothing.
        /// </summary>
        static DialogResult Show(string Name, object[] Args)
        {
            Action saved = Args.OfType<Action>().FirstOrDefault();
            switch (Name)
            {
                case "SystemConfig":
                    Forms.frm_SystemConfig systemConfig = new Forms.frm_SystemConfig();
                    systemConfig.ModifySystemConfig += () => saved?.Invoke();
                    return systemConfig.ShowDialog();
                case "FactoryConfig":
                    Forms.frm_FactoryConfig factoryConfig = new Forms.frm_FactoryConfig();
                    factoryConfig.ModifyFactoryConfig += () => saved?.Invoke();
                    return factoryConfig.ShowDialog();
                case "BucketParamConfig":
                    return new Forms.frm_BucketParamSetting().ShowDialog();
                case "Manual":
                    return Args[0] is SwitchScale manual ? new Forms.frm_LineState("手动画面", Line(manual.SystemSetting), null, ManualGroups).ShowDialog() : ShowStationManual(Args[0]);
                case "IOState":
                    return new Forms.frm_LineState("IO 状态", Line(((SwitchScale)Args[0]).SystemSetting), null).ShowDialog();
                case "UploadAlarm":
                    return new Forms.frm_UploadAlarm(Args.OfType<AlarmNotify>().First(), Args.OfType<string>().FirstOrDefault()).ShowDialog();
                case "MaterialTank":
                case "MaterialStock":
                    try
                    {
                        if (Name == "MaterialTank") GetMaterialTank(((SwitchScale)Args[0]).TanksRealTime);
                        GetMaterialStock(((SwitchScale)Args[0]).TanksRealTime);
                        return DialogResult.OK;
                    }
                    catch (Exception ex)
                    {
                        global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DATABASE);
                        return DialogResult.None;
                    }
                case "PrintBarcode":
                    // the line's batch label (label job, work order, batch, weight in g), with its job's words
                    new BarcodePrint.Printer((string)Args[0]).PrintBarcode((string)Args[1], (string)Args[2], "", (double)Args[3], "", null);
                    return DialogResult.OK;
                default:
                    return DialogResult.None;
            }
        }

        /// <summary>The manual-mode points: the control points and the manual measuring signals</summary>
        static readonly string[] ManualGroups = { "ControlPoint", "ManualMeasuringSignal" };

        /// <summary>
        /// The line's channel: the one whose LineNo is the machine's MachineID
        /// </summary>
        static Channel<Group<Item>> Line(CustomScale.Business.Common.SystemManage.SystemClass.SystemSetting Setting)
        {
            return SubsystemSetting.IDeviceService?.ListItems.FirstOrDefault(c => c.LineNo == Setting.MachineID.ToString());
        }

        /// <summary>
        /// A manual-scale station's (MODBUS.MicroScale) manual page: its points are those named by its bucket number,
        /// as its TankRealTime reads them. The station is a WPF control, so its type stays out of Show.
        /// </summary>
        static DialogResult ShowStationManual(object Station)
        {
            ModbusTemplate station = (ModbusTemplate)Station;
            return new Forms.frm_LineState("手动画面", Line(station.SystemSetting), station.BucketNo.ToString(), ManualGroups).ShowDialog();
        }

        /// <summary>
        /// The material of each of this machine's buckets (t_BAS_Bucket) into its tank
        /// </summary>
        static void GetMaterialTank(TanksNotify Tanks)
        {
            foreach (DataRow row in new B_MainForm().GetBucketsInfo().Rows)
            {
                int no = int.Parse(row["BucketNo"].ToString());
                if (no < 1 || no > 48) continue;
                Tanks[no].MaterialNo = row["PartNo"].ToString();
                Tanks[no].MaterialName = row["PartName"].ToString();
            }
        }

        /// <summary>
        /// The valid stock (kg) of each of this machine's buckets into its tank; a stock at or under
        /// Mtd.BucketLowGaugeValue (when that is above 0) is low
        /// </summary>
        static void GetMaterialStock(TanksNotify Tanks)
        {
            BLL.Manual.B_WeighingRecord weighingRecord = new BLL.Manual.B_WeighingRecord();
            foreach (DataRow row in new B_MaterialAndBucket().GetBuckets(global::Common.Mtd.MachineID).Rows)
            {
                int no = B_MainForm.BucketNumber(row["BucketNo"].ToString());
                if (no < 1 || no > 48) continue;
                decimal stock = weighingRecord.GetMaterialStock(row["BucketNo"].ToString());
                Tanks[no].BucketNoStock = stock.ToString("0.###");
                Tanks[no].LowLevel = global::Common.Mtd.BucketLowGaugeValue > 0 && stock <= global::Common.Mtd.BucketLowGaugeValue;
            }
        }
    }
}
