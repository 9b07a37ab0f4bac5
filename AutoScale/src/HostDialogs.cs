using System;
using System.Collections.Generic;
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
using Metering = MODBUS.MicroScale.Business.CustomMachine.ManualScaleSWS.Metering;
using WorkOrderNotify = MODBUS.MicroScale.Business.PropertyUI.DProperty.WorkOrderNotify;

namespace AutoScale
{
    /// <summary>
    /// What the scale-line libraries (OPC.MicroScale, MODBUS.MicroScale) ask of the program and can't
    /// reference: its dialogs, by name (and its label printer), the manual weighing parameters, and a manual-scale position's
    /// orders and records (its Metering). App hands them over at start.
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
        /// MaterialTank and MaterialStock open nothing: they reload the machine's tanks from the database; nor do WorkOrder,
        /// WeighingRecord and WorkOrderState (a manual-scale position's metering), OK when done.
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
                case "WorkOrder":
                case "WeighingRecord":
                case "WorkOrderState":
                    try
                    {
                        return Name == "WorkOrder" ? TakeWorkOrder((Metering)Args[0]) : Name == "WeighingRecord" ? AddWeighingRecord((Metering)Args[0], (decimal)Args[1])
                            : new BLL.Manual.B_WorkOrder().UpdateWorkOrderState((string)Args[0], (int)Args[1]) ? DialogResult.OK : DialogResult.None;
                    }
                    catch (Exception ex)
                    {
                        global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DATABASE);
                        return DialogResult.None;
                    }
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
        /// A manual-scale position's (MODBUS.MicroScale) next order: the first queued order whose MachineCode is its bucket
        /// number, as its schedule reads them, becomes its current order (CurrentBatch: the batches done) and is marked producing
        /// </summary>
        static DialogResult TakeWorkOrder(Metering Position)
        {
            DataTable orders = new BLL.Manual.B_WorkOrder().GetWorkOrder(Position.BucketNo.ToString()).Tables[0];
            if (orders.Rows.Count == 0) return DialogResult.None;
            DataRow row = orders.Rows[0];
            Position.Order = row;
            Position.CurrentWorkOrder.WorkOrderNo = row["WorkOrderNo"].ToString();
            Position.CurrentWorkOrder.FormulaNo = row["ProductNo"].ToString();
            Position.CurrentWorkOrder.Batch = Convert.ToInt32(row["Batch"]);
            Position.CurrentWorkOrder.CurrentBatch = Convert.ToInt32(row["CurrentBatch"]) - 1;
            Position.CurrentWorkOrder.SettingValue = Convert.ToDecimal(row["SetValue"]);
            Position.CurrentWorkOrder.Tolerance = Convert.ToDecimal(row["Tolerance"]);
            new BLL.Manual.B_WorkOrder().UpdateWorkOrderState(Position.CurrentWorkOrder.WorkOrderNo, 2);
            return DialogResult.OK;
        }

        /// <summary>
        /// A manual-scale position's batch weighed (kg): its record and the batch's completion barcode (the order number and
        /// the batch, as StationUI.Manual.AutoScale's), the label printed by the position's printer (ModbusSystemSetting.printBarcode)
        /// </summary>
        static DialogResult AddWeighingRecord(Metering Position, decimal Weight)
        {
            DataRow row = (DataRow)Position.Order;
            WorkOrderNotify wo = Position.CurrentWorkOrder;
            int batch = wo.CurrentBatch + 1;
            var record = new Model.Manual.WeighingRecordModel { WorkOrderNo = wo.WorkOrderNo, Batch = batch, ChannelNo = row["ChannelNo"].ToString(),
                MaterialNo = row["MaterialNo"].ToString(), MaterialName = row["MaterialName"].ToString(), SetValue = wo.SettingValue, WeighingValue = Weight };
            var completion = new Model.Manual.WorkOrderCompletionBarcodeModel { WorkOrderNo = wo.WorkOrderNo, ProductNo = wo.FormulaNo, Barcode = wo.WorkOrderNo + batch.ToString("0000"),
                MaterialNo = record.MaterialNo, MaterialName = record.MaterialName, Batch = wo.Batch, CurrentBatch = batch, listWeighingRecordModels = new List<Model.Manual.WeighingRecordModel> { record } };
            BLL.Manual.B_WeighingRecord records = new BLL.Manual.B_WeighingRecord();
            records.AddRealTimeWeighingRecord(record);
            (Position.PrintBarcode as BarcodePrint.Printer)?.PrintBarcode(wo.WorkOrderNo, batch.ToString(), wo.FormulaNo, (double)(Weight * 1000), completion.Barcode, new Model.WorkOrderCompletionBarcodeModel
            { listWeighingRecordModels = new List<Model.WeighingRecordModel> { new Model.WeighingRecordModel { MaterialNo = record.MaterialNo, MaterialName = record.MaterialName, SetValue = wo.SettingValue } } });
            records.AddWeighingRecord(completion);
            return DialogResult.OK;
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
