/*
 * Links a manual weighing station to the key-value server. The constructor loads device
 * definitions from an XML file, picks the entry named "1", opens its database and creates one
 * group per signal. The station's commands (start metering, reset, weight confirm on/off, print
 * summary barcode) each write "1" or "0" to every device of their group asynchronously. Pushing a
 * work order writes it as JSON to the detail group, and that write's completion handler then
 * advances a change counter. A background task started by the constructor polls three keys about
 * every 1.5 s and stores the values in inherited members.
 */
using AutoScale.Business;
using AutoScale.Business.Converts;
using AutoScale.Model.ManualPC;
using Common;
using Newtonsoft.Json;
using RedisService.Packet;
using FormulaDetail = RedisService.Packet.FormulaDetail;
using RedisService.Redis;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using RedisService.DeviceItem;
using WorkOrderBatch = RedisService.Packet.WorkOrderBatch;
using ManualWeightEnum = RedisService.Packet.ManualWeightEnum;

namespace AutoScale.Business.StationUI.OnLineManual
{
    /// <summary>
    /// Station-side bridge to the shared key-value server: each RedisGroup carries one signal, and
    /// GWeightConfirmSignal is only a group definition read key by key, not a created group.
    /// </summary>
    public class ManualScalePCMSNew : ManualScalePCMS
    {
        /// <summary>
        /// Database handle that creates every group and that the polling loop uses to read hash
        /// values directly.
        /// </summary>
        RedisDatabaseEx redisManualEx;
        RedisGroup GroupMeasuringTank;//用量配料缸灌满信号
        RedisGroup GroupAutoReset;//自动复位信号
        RedisGroup GroupManualBatchNum;//批次号变化信号
        RedisGroup GroupWeightConfirm;//称量开始，变变确认信号
        RedisGroup GroupBarcodeRePrint;//汇总条码重打信号
        RedisGroup GroupWorkOderChange;//工单变化信号
        RedisGroup GroupWordOrderDetail;//工单详情值
        RedisGroup GroupRefreshSchedule;//通知SCADA刷新进度条
        /// <summary>
        /// Its Devices only supply the keys that GetManualWeightToConfirm reads.
        /// </summary>
        Group GWeightConfirmSignal;//毛重自动确认（1->OK 0->NG）

        // 当前手动称量服务器中心(1->称量站主服务器)
        private RedisService.DeviceItem.DeviceService ManualdeviceService
        {
            // Get-only, so it is assigned once in the constructor and the same entry serves every
            // later group lookup.
            get;
        }

        RedisServer RServer;
        /// <summary>
        /// The whole deserialised list; only the entry named "1" is used after construction.
        /// </summary>
        List<RedisService.DeviceItem.DeviceService> ManualdeviceServices;
        /// <summary>
        /// Pass counter for the polling loop; only the background task reads or changes it.
        /// </summary>
        private int bucket = 0;


        AutoScale.BLL.Forms.B_WorkOrder b_WorkOrder = new BLL.Forms.B_WorkOrder();

        /// <summary>
        /// Looks up the device service named "1" in ManualDeviceService.xml and builds every group
        /// from it; any failure here is only logged, leaving later groups null.
        /// </summary>
        public ManualScalePCMSNew(string stationName) : base(stationName)
        {
            try
            {
                // The file is expected in an XML folder under the assembly directory.
                string _devicesfile = global::Common.FilesOperation.AssemblyDirectory + "\\" + "\\XML\\" + "\\ManualDeviceService.xml";
                // A missing or malformed file throws here, so no group is created and only the log
                // records it.
                ManualdeviceServices = XMLConvert.XMLFileConvertClass<List<RedisService.DeviceItem.DeviceService>>(_devicesfile);
                // If no entry is named "1", the next line throws on the null and construction
                // stops at the catch.
                RedisService.DeviceItem.DeviceService manualdeviceService = ManualdeviceServices.Where(n => n.Name == "1").FirstOrDefault();
                // The entry's IP picks the server and its DBIndex picks the database. Every group
                // below comes from this one database.
                RServer = new RedisServer(manualdeviceService.IP);
                this.redisManualEx = RServer.GetDataBase(manualdeviceService.DBIndex);
                ManualdeviceService = manualdeviceService;

                // Group names are matched with ordinal, case-sensitive string equality against the
                // entry's Groups, so spelling must match the XML exactly.
                this.GroupWordOrderDetail
                    = this.redisManualEx.CreateGroup(ManualdeviceService.Groups.Where(g => g.Name == "WordOrderDetail").FirstOrDefault());
                // This handler reads and writes GroupWorkOderChange. That group is created in the
                // next step, before any detail write can be issued.
                this.GroupWordOrderDetail.AsyncWriteComplete += GroupWordOrderDetail_AsyncWriteComplete;

                this.GroupWorkOderChange
                    = this.redisManualEx.CreateGroup(ManualdeviceService.Groups.Where(g => g.Name == "WorkOderChange").FirstOrDefault());
                this.GroupWorkOderChange.AsyncWriteComplete += GroupWorkOderChange_AsyncWriteComplete;

                this.GroupMeasuringTank
                    = this.redisManualEx.CreateGroup(ManualdeviceService.Groups.Where(g => g.Name == "MeasuringTank").FirstOrDefault());
                this.GroupMeasuringTank.AsyncWriteComplete += GroupMeasuringTank_AsyncWriteComplete;

                this.GroupWeightConfirm
                    = this.redisManualEx.CreateGroup(ManualdeviceService.Groups.Where(g => g.Name == "WeightConfirm").FirstOrDefault());
                this.GroupWeightConfirm.AsyncWriteComplete += GroupWeightConfirm_AsyncWriteComplete;

                this.GroupBarcodeRePrint
                    = this.redisManualEx.CreateGroup(ManualdeviceService.Groups.Where(g => g.Name == "PrintCompleteBarcode").FirstOrDefault());
                this.GroupBarcodeRePrint.AsyncWriteComplete += GroupBarcodeRePrint_AsyncWriteComplete;

                this.GroupAutoReset
                   = this.redisManualEx.CreateGroup(ManualdeviceService.Groups.Where(g => g.Name == "AutoReset").FirstOrDefault());
                this.GroupAutoReset.AsyncWriteComplete += GroupAutoReset_AsyncWriteComplete;

                // No completion handler is attached, because this group is only read by the
                // poller.
                this.GroupManualBatchNum
                   = this.redisManualEx.CreateGroup(ManualdeviceService.Groups.Where(g => g.Name == "ManualBatchNum").FirstOrDefault());

                // Kept as the raw definition because it is only polled through GetHashValue and
                // never written.
                this.GWeightConfirmSignal = this.ManualdeviceService.Groups.Where(g => g.Name == "WeightConfirmSignal").FirstOrDefault();

                // Also read-only here; the poller takes the first device's value as
                // ManualRefreshSchedule.
                this.GroupRefreshSchedule
                   = this.redisManualEx.CreateGroup(ManualdeviceService.Groups.Where(g => g.Name == "RefreshSchedule").FirstOrDefault());

                // Polling starts only after all groups exist, since the loop reads
                // GroupRefreshSchedule, GWeightConfirmSignal and GroupManualBatchNum.
                InitLoad();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Serialises the whole work order, manual and automatic details together, into every
        /// device of the detail group; the change counter is bumped afterwards in the
        /// write-complete handler.
        /// </summary>
        public override void GetWorkOrderDetail(WorkOrderModel wom)
        {
            try
            {
                // FinishBatch depends on the formula type. With Batch 10 and CurrentBatch 3, a
                // manual formula sends 10 and an automatic one sends 3. StartBatch always mirrors
                // CurrentBatch.
                WorkOrderBatch workOrderBatch = new WorkOrderBatch
                {
                    WorkOrderNo = wom.WorkOrderNo,
                    FormulaNo = wom.FormulaNo,
                    FormulaName = wom.FormulaName,
                    FinishBatch = wom.IsManualFormula ? wom.Batch : wom.CurrentBatch,
                    Batch = wom.Batch,
                    CurrentBatch = wom.CurrentBatch,
                    StartBatch = wom.CurrentBatch,//20180726
                    IsJump = wom.IsJump,
                    BarcodePrint = global::Common.Mtd.PrintBarcode,
                    BarcodeReprint = false,
                    IsManualFormula = wom.IsManualFormula,
                    ManualWeightEnum = ManualWeightEnum.None,

                    FormulaModels = new List<FormulaDetail>()
                };

                // Manual details are added first and automatic ones after, so list order follows
                // the two source lists.
                foreach (var f in wom.listFormulaDetails)
                {
                    // Manual details carry no ActualValue, so it keeps its default.
                    var ff = new FormulaDetail
                    {
                        WorkOrderNo = f.WorkOrderNo,
                        FormulaNo = f.ProductNo,
                        FormulaName = f.FormulaName,
                        Batch = f.Batch,
                        CurrentBatch = f.CurrentBatch,
                        MaterialNO = f.MaterialNO,
                        MaterialName = f.MaterialName,
                        BucketNO = f.BucketNO,
                        SetValue = f.SetValue,
                        OverproofUp = f.OverproofUp,
                        OverproofDown = f.OverproofDown,
                        StartBatch = f.CurrentBatch,//20180726
                        Tolerance = f.Tolerance,//20190820
                        IsAutoMeasuring = f.IsAutoMeasuring//20201020
                    };
                    workOrderBatch.FormulaModels.Add(ff);
                }

                foreach (var f in wom.AutolistFormulaDetails)
                {
                    // Automatic details also send ActualValue. The cast to double comes before the
                    // division by 1000, so a WeighingValue of 2500 becomes 2.5, not 2.
                    var ff = new FormulaDetail
                    {
                        WorkOrderNo = f.WorkOrderNo,
                        FormulaNo = f.ProductNo,
                        FormulaName = f.FormulaName,
                        Batch = f.Batch,
                        CurrentBatch = f.CurrentBatch,
                        MaterialNO = f.MaterialNO,
                        MaterialName = f.MaterialName,
                        BucketNO = f.BucketNO,
                        SetValue = f.SetValue,
                        ActualValue = (double)f.WeighingValue /1000,
                        OverproofUp = f.OverproofUp,
                        OverproofDown = f.OverproofDown,
                        StartBatch = f.CurrentBatch,//20180726
                        Tolerance = f.Tolerance,//20190820
                        IsAutoMeasuring = f.IsAutoMeasuring//20201020
                    };
                    workOrderBatch.FormulaModels.Add(ff);
                }

                // The same JSON string goes to every device in the detail group.
                var json = JsonConvert.SerializeObject(workOrderBatch);
                this.GroupWordOrderDetail.Devices.ForEach(v => v.Value = json);
                // The write is asynchronous. When it completes,
                // GroupWordOrderDetail_AsyncWriteComplete advances the change counter.
                this.GroupWordOrderDetail.AsyncWrite(this.GroupWordOrderDetail.Devices);

                // Each call creates a new change group and adds another completion handler.
                this.GroupWorkOderChange
                    = this.redisManualEx.CreateGroup(ManualdeviceService.Groups.Where(g => g.Name == "WorkOderChange").FirstOrDefault());
                this.GroupWorkOderChange.AsyncWriteComplete += GroupWorkOderChange_AsyncWriteComplete;

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Runs once the detail write completes, so readers see the new counter only after the
        /// detail is on the server.
        /// </summary>
        private void GroupWordOrderDetail_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                int changeNum;
                // A synchronous read, so the handler waits for the current counter before
                // computing the next one.
                var changeValues = GroupWorkOderChange.SyncRead(GroupWorkOderChange.Devices);
                // The first device's value is the counter; an empty group throws here and is only
                // logged.
                var changeValue = changeValues.FirstOrDefault().Value;

                // A missing or non-numeric value fails the parse, and the else branch writes "1",
                // restarting the counter.
                bool r = int.TryParse(changeValue, out changeNum);
                if (r)
                {
                    // The counter runs 1 to 256: 255 becomes 256, then 256 wraps to 1.
                    if (changeNum > 255)
                        changeNum = 1;
                    else
                        changeNum++;

                    // Every device in the change group gets the same counter value.
                    GroupWorkOderChange.Devices.ForEach(v => v.Value = changeNum.ToString());
                    GroupWorkOderChange.AsyncWrite(GroupWorkOderChange.Devices);
                }
                else
                {
                    GroupWorkOderChange.Devices.ForEach(v => v.Value = "1");
                    GroupWorkOderChange.AsyncWrite(GroupWorkOderChange.Devices);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// No action is taken when the counter write completes.
        /// </summary>
        private void GroupWorkOderChange_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
        }

        /// <summary>
        /// 修改计量罐有料标志位
        /// </summary>
        public override void MeteringStart()
        {
            try
            {
                // Writes "1" to the measuring-tank group. msReset writes "0" to the same group.
                AutoHaveTankFlag(true);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Writes "1" or "0" to every device of the measuring-tank group.
        /// </summary>
        public void AutoHaveTankFlag(bool Flag)
        {
            try
            {
                // One value is chosen for the whole call, so all devices in the group always
                // agree.
                this.GroupMeasuringTank.Devices.ForEach(v => v.Value = Flag ? "1" : "0");
                this.GroupMeasuringTank.AsyncWrite(this.GroupMeasuringTank.Devices);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// No action follows a completed tank-flag write.
        /// </summary>
        private void GroupMeasuringTank_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {

        }

        #region redis数据更新
        private void InitLoad()
        {
            try
            {
                 
                // Returns as soon as the task is started, so the constructor does not block on
                // polling.
                ReadStationTankState();

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Background loop that never ends: it sleeps 30 ms per pass and polls on every 51st pass
        /// (bucket 0 to 50), so about every 1.5 s plus read time.
        /// </summary>
        private void ReadStationTankState()
        {
            try
            {
                // The task is created and then started explicitly. Its body never returns, so it
                // occupies one thread for the life of the process.
                Task task = new Task(() => {

                    while (true)
                    {
                        // The inner try keeps the loop running after a failed pass; only that pass
                        // is lost.
                        try
                        {
                            // Resets after 50 so bucket is 0 on every 51st pass.
                            if (this.bucket > 50) { this.bucket = 0; }
                            if (this.bucket == 0)
                            {
                                //获取手动称量状态及开始和开启信号
                                GetManualWeightToConfirm();
                            }
                            this.bucket++;
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex);
                        }

                        // Every pass sleeps, including polling passes, so the interval is 51 × 30
                        // ms plus the time of the three reads.
                        Thread.Sleep(30);
                    }
                });
                // Started once, from InitLoad. Each construction of this class adds another
                // polling task.
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 获取手动称量状态及开始和开启信号 20210412
        /// </summary>
        public void GetManualWeightToConfirm()
        {
            try
            {
                //获取SCADA刷新进度条标志位
                foreach (Device device in GroupRefreshSchedule.Devices)
                {
                    // The hash key is "H" followed by the device key, and the field read is
                    // "Value". GroupRefreshSchedule and GroupManualBatchNum are read the same way.
                    string value = this.redisManualEx.GetHashValue("H" + device.Key, "Value");
                    // A missing value counts as 0.
                    ManualRefreshSchedule = int.Parse(value == null ? "0" : value);
                    // Only the first device is read; the loop exists only to reach it.
                    break;
                }

                //获取毛重有效判断信号( true->OK false->NG)
                foreach (Device device in GWeightConfirmSignal.Devices)
                {
                    // Only the exact string "1" counts as in range; any other value or a missing
                    // one counts as out of range.
                    WeightInRange = this.redisManualEx.GetHashValue("H" + device.Key, "Value") == "1";
                    // Only the first device of the confirm-signal definition is read.
                    break;
                }

                //20200203 获取label批次号
                foreach (Device device in GroupManualBatchNum.Devices)
                {
                    // The first device's value becomes ManualBatchChange. A non-numeric value
                    // throws as well, and the values read before it in this pass stay set.
                    string value = this.redisManualEx.GetHashValue("H" + device.Key, "Value");
                    // No null guard here: a missing value throws, and the catch skips the rest of
                    // this pass.
                    ManualBatchChange = int.Parse(value);
                    break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        //自动复位
        public override void msReset()
        {
            try
            {
                // Writes "1" to the reset group, then clears the tank flag. Nothing in this class
                // writes the reset signal back to "0".
                this.GroupAutoReset.Devices.ForEach(v => v.Value = "1");
                this.GroupAutoReset.AsyncWrite(this.GroupAutoReset.Devices);
                //自动复位时，修改计量罐有料标志位
                AutoHaveTankFlag(false);
            }
            catch (Exception ex)
            {
                // Reset failures are written as event-log entries rather than the default error
                // log.
                Log.GetIns().WriteErrorLog(ex,Log.LogType.EventLog);
            }
        }

        /// <summary>
        /// No action follows a completed reset write.
        /// </summary>
        private void GroupAutoReset_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {

        }

        //称量开始
        public override void WeightConform()
        {
            try
            {
                // Weight confirm writes "1" and WeightConformOff writes "0" to the same group, so
                // the group holds whichever call ran last.
                this.GroupWeightConfirm.Devices.ForEach(v => v.Value = "1");
                this.GroupWeightConfirm.AsyncWrite(this.GroupWeightConfirm.Devices);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.EventLog);
            }
        }

        //称量开关
        public override void WeightConformOff()
        {
            try
            {
                this.GroupWeightConfirm.Devices.ForEach(v => v.Value = "0");
                this.GroupWeightConfirm.AsyncWrite(this.GroupWeightConfirm.Devices);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.EventLog);
            }
        }

        /// <summary>
        /// No action follows a completed confirm write.
        /// </summary>
        private void GroupWeightConfirm_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {

        }

        //打印汇总条码
        public override void BarCodePrint()
        {
            try
            {
                // Summary-barcode printing is requested by writing "1"; nothing in this class sets
                // it back.
                this.GroupBarcodeRePrint.Devices.ForEach(v => v.Value = "1");
                this.GroupBarcodeRePrint.AsyncWrite(this.GroupBarcodeRePrint.Devices);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.EventLog);
            }
        }

        /// <summary>
        /// No action follows a completed print-request write.
        /// </summary>
        private void GroupBarcodeRePrint_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {

        }
        #endregion
    }
}
