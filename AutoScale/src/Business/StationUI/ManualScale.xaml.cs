/*
 * Exchanges formula data and weighing results with a PLC station over the Fatek protocol, using
 * handshake signals. The constructor builds eight formula rows and finds the station's device
 * configuration by name. It then subscribes to the protocol completion events, creates the signal
 * monitors and starts a task that writes a heartbeat value every second. Download: when all
 * download signals read "1", the code raises the DownLoad flags and writes the formula registers.
 * Each write completion marks its address in listFormulas, and once every address is marked the
 * flags are cleared. Upload: when all upload signals read "1", it raises the UpLoad flags and
 * reads the weighing addresses, and the read completion logs the values and clears those flags.
 */
using AutoScale.Business.Common.Device;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Model;
using Common;
using DeviceService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace AutoScale.Business.StationUI
{
    /// <summary>
    /// ManualScale.xaml 的交互逻辑
    /// </summary>
    public partial class ManualScale : UserControl
    {
        #region 全局变量

        /// <summary>
        /// Key used to find this station's entry in LoadDeviceXml.listDeviceServices and the prefix
        /// of every log line; the constructor sets it to "MManualScale01".
        /// </summary>
        String StationName = "";
        private MasterMonitor MMReadPLC;
        FatekProtocol FpDownLoad;
        FatekProtocol FpUpLoad;
        ReadMoreMonitor RMMDownloadSignal_Handshake;
        ReadMoreMonitor RMMUploadSignal_Handshake;
        FatekProtocol FpGoodCommunication;
        /// <summary>
        /// Each logging block assigns a new ArrayList here, fills it with "station key value" lines
        /// and passes it to WriteReadmeLog.
        /// </summary>
        private ArrayList arrLog = new ArrayList();
        /// <summary>
        /// The formula rows sent to the PLC. Each series write sends one value per row, in list
        /// order, so row position decides register position.
        /// </summary>
        List<FormulaWorkCommand> listFormulaWorkCommands = new List<FormulaWorkCommand>();
        int m = 1;
        AutoScale.Business.Common.SystemClass.DeviceService deviceService;
        /// <summary>
        /// One entry per formula address written in a download. The write-complete handler sets
        /// ISWeighing to true for the address it confirms. Both handlers that touch this list lock
        /// on it.
        /// </summary>
        List<WeighingModel> listFormulas = new List<WeighingModel>();
        #endregion

        public ManualScale()
        {
            InitializeComponent();
            try
            {
                #region 页面数据初始化

                StationName = "MManualScale01";

                if (true)
                {
                    // Builds rows for i = 1..8. Odd i (1, 3, 5, 7) get the material number, Weight
                    // 10000 and Tolerance 20000. Even i get an empty MaterialNo and keep Weight
                    // and Tolerance as a new FormulaWorkCommand sets them.
                    for (int i = 1; i < 9; i++)
                    {
                        FormulaWorkCommand model = new FormulaWorkCommand();
                        if (i % 2 != 0)
                        {
                            model = new FormulaWorkCommand();
                            model.MaterialNo = "No8BABABAB";
                            model.Weight = 10000;
                            model.Tolerance = 20000;
                        }
                        else
                        {
                            model.MaterialNo = "";
                        }
                        listFormulaWorkCommands.Add(model);
                    }
                }
                #endregion

                #region 业务交互服务

                // If no configuration has this station name, the constructor returns before any
                // protocol object, monitor or heartbeat task exists, so none of the handlers below
                // are subscribed.
                deviceService = LoadDeviceXml.listDeviceServices.Where(N => N.Name == StationName).FirstOrDefault();
                if (deviceService == null)
                {
                    return;
                }

                FpDownLoad = new FatekProtocol();
                // Completion handlers are attached before the monitors are created, so that
                // results of writes started by monitor events have a handler.
                FpDownLoad.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;
                FpUpLoad = new FatekProtocol();
                FpUpLoad.ReadMixedDataComplete += FpUpLoad_ReadMixedDataComplete;

                //监控MPS 端通信是否正常
                if (true)
                {
                    //监控MPS 端通信是否正常
                    MMReadPLC = new MasterMonitor(StationName);

                    //监控MPLC 端 读取配方
                    RMMDownloadSignal_Handshake = new ReadMoreMonitor(StationName, new string[] { "DownloadSignal", "DownloadHandshake" });
                    // DeviceChange passes a dictionary of the watched signals' current values. The
                    // handler acts only when every value is "1".
                    RMMDownloadSignal_Handshake.DeviceChange += RMMDownloadSignal_Handshake_DeviceChange;

                    //监控PLC 端读取物料动作
                    RMMUploadSignal_Handshake = new ReadMoreMonitor(StationName, new string[] { "UploadSignal", "UploadHandshake" });
                    RMMUploadSignal_Handshake.DeviceChange += RMMUploadSignal_Handshake_DeviceChange;
                }

                //开启pc与控制器通信状态监测
                {
                    FpGoodCommunication = new FatekProtocol();
                    FpGoodCommunication.WriteSeriesDataComplete += FpGoodCommunication_WriteSeriesDataComplete;
                    // Heartbeat task: on each pass it looks up the GoodCommunication device in the
                    // Interaction group and writes "1" to it, then sleeps one second. The loop has
                    // no exit, so it runs as long as the process does.
                    Task tGoodCommunication = new Task(() =>
                    {
                        while (true)
                        {
                            Device device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "GoodCommunication").FirstOrDefault();
                            FpGoodCommunication.WriteSeriesData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WriteSeriesData, device.IO_Address, new string[] { "1" });
                            Thread.Sleep(1000);
                        }
                    });
                    tGoodCommunication.Start();
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Any setup exception is logged and swallowed, so the control stays with only the
                // parts created before the failure.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Common);
            }
        }

        /// <summary>
        /// Logs each address and value reported by a completed heartbeat write.
        /// </summary>
        private void FpGoodCommunication_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            arrLog = new ArrayList();
            foreach (String key in pointValue.Keys)
            {
                arrLog.Add(StationName + "  " + key + " " + pointValue[key]);
            }
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLCCommand);
        }


        private void RMMDownloadSignal_Handshake_DeviceChange(Dictionary<string, string> DeviceValue)
        {
            try
            {
                arrLog = new ArrayList();
                foreach (String key in DeviceValue.Keys)
                {
                    arrLog.Add(StationName + "  " + key + " " + DeviceValue[key]);
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLCCommand);
                // Counts the entries equal to "1" and compares that count with the total. For
                // example, {DownloadSignal:"1", DownloadHandshake:"0"} gives 1 ≠ 2, and nothing is
                // written.
                var reads = DeviceValue.Where(pair => DeviceValue[pair.Key] == "1");
                if (reads.Count() == DeviceValue.Count)
                {
                    //接收状态
                    Device d1 = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DownLoad").FirstOrDefault();
                    Device d2 = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DownLoadComplete").FirstOrDefault();
                    // Sets DownLoad and DownLoadComplete to "1" in one mixed write.
                    // FpDownLoad_WriteSeriesDataComplete sets both back to "0" once all formula
                    // writes are confirmed.
                    FpDownLoad.WriteMixedData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WriteMixedData, new string[,] { { d1.IO_Address, "1" }, { d2.IO_Address, "1" } });

                    //黑色框交互数据解析逻辑 ， 数据类型需要和 套餐地址bool int字符串 对应 
                    {
                        Group g = deviceService.listGroups.Where(n => n.Name == "Formula").FirstOrDefault();
                        //备用通道设置
                        Device d3 = deviceService.listGroups.Where(fg => fg.Name == "FormulaTitle").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "03").FirstOrDefault();
                        // Writes "2" to the device titled "03" in the FormulaTitle group as its
                        // own mixed write, before the formula registers are sent.
                        FpDownLoad.WriteMixedData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WriteMixedData, new string[,] { { d3.IO_Address, "2" } });

                        lock (listFormulas)
                        {
                        // listFormulas is rebuilt for this download, so confirmations are matched
                        // only against addresses written in this pass.
                        listFormulas.Clear();
                        foreach (Device d in g.listDevices)
                        {
                            switch (d.Title)
                            {
                                case "SetValue":
                                    // SetValue: each row's Weight is converted with Convert10To16
                                    // using width 8. The eight results are written as one register
                                    // series starting at the device address.
                                    String[] v = listFormulaWorkCommands.Select(sv => sv.Weight.ToString()).ToArray<String>();
                                    FpDownLoad.WriteSeriesData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WriteSeriesRegister, d.IO_Address, v.Select(z => Function.GetIns().Convert10To16(Int32.Parse(z), 8)).ToArray<String>());
                                    arrLog = new ArrayList();
                                    arrLog.Add(StationName + "  " + d.IO_Address + " 长度" + d.Length.ToString() + "  值" + String.Join(",", v) + "   Send");
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLCCommand);
                                    // Registers the address as pending. The completion handler
                                    // finds it by comparing IO_Address with the first key of its
                                    // result dictionary.
                                    listFormulas.Add(new WeighingModel() { IO_Address = d.IO_Address, ISWeighing = false });
                                    break;
                                case "Tolerance":
                                    // Tolerance: same conversion and series write as SetValue, but
                                    // using each row's Tolerance.
                                    v = listFormulaWorkCommands.Select(sv => sv.Tolerance.ToString()).ToArray<String>();
                                    FpDownLoad.WriteSeriesData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WriteSeriesRegister, d.IO_Address, v.Select(z => Function.GetIns().Convert10To16(Int32.Parse(z), 8)).ToArray<String>());
                                    arrLog = new ArrayList();
                                    arrLog.Add(StationName + "  " + d.IO_Address + " 长度" + d.Length.ToString() + "  值" + String.Join(",", v) + "   Send");
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLCCommand);
                                    listFormulas.Add(new WeighingModel() { IO_Address = d.IO_Address, ISWeighing = false });
                                    break;
                                case "MaterialNo":
                                    v = listFormulaWorkCommands.Select(sv => sv.MaterialNo.ToString()).ToArray<String>();
                                    // MaterialNo: the eight strings, empty ones included, are
                                    // turned into register values by ConvertStringToASCII with 4
                                    // and the device's Step.
                                    FpDownLoad.WriteSeriesData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WriteSeriesRegister, d.IO_Address, Function.GetIns().ConvertStringToASCII(v, 4, d.Step));
                                    arrLog = new ArrayList();
                                    arrLog.Add(StationName + "  " + d.IO_Address + " 长度" + d.Length.ToString() + "  值" + String.Join(",", v) + "   Send");
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLCCommand);
                                    listFormulas.Add(new WeighingModel() { IO_Address = d.IO_Address, ISWeighing = false });
                                    break;
                            }
                        }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors in the download sequence are logged and swallowed. Flags that were
                // already written stay as they were.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Common);
            }
        }

        /// <summary>
        /// Handles completion of every series write made through FpDownLoad, formula registers
        /// included.
        /// </summary>
        private void FpDownLoad_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            arrLog = new ArrayList();
            foreach (String key in pointValue.Keys)
            {
                arrLog.Add(StationName + "  " + key + " " + pointValue[key]);
            }
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLCCommand);
            bool allAcknowledged;
            lock (listFormulas)
            {
                // Only the first key of the completion dictionary identifies the finished address.
                // An address not in listFormulas leaves the list unchanged.
                WeighingModel m = listFormulas.Where(ia => ia.IO_Address == pointValue.Keys.First()).FirstOrDefault();
                if (m != null)
                {
                    m.ISWeighing = true;
                }
                // Computed inside the lock so that the check sees a consistent list. An empty list
                // also yields true.
                allAcknowledged = listFormulas.Where(iw => iw.ISWeighing == false).Count() == 0;
            }
            if (allAcknowledged)
            {
                // With every formula address confirmed, DownLoad and DownLoadComplete are written
                // back to "0", which ends the download handshake.
                Device d2 = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DownLoad").FirstOrDefault();
                Device d3 = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DownLoadComplete").FirstOrDefault();
                FpDownLoad.WriteMixedData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WriteMixedData, new string[,] { { d2.IO_Address, "0" }, { d3.IO_Address, "0" } });
            }
        }
        /// <summary>
        /// Upload handler: it runs when the UploadSignal/UploadHandshake monitor reports a change
        /// and uses the same rule that all reported values must be "1".
        /// </summary>
        private void RMMUploadSignal_Handshake_DeviceChange(Dictionary<string, string> DeviceValue)
        {
            try
            {
                arrLog = new ArrayList();
                foreach (String key in DeviceValue.Keys)
                {
                    arrLog.Add(StationName + "  " + key + " " + DeviceValue[key]);
                }
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLCCommand);
                var reads = DeviceValue.Where(pair => DeviceValue[pair.Key] == "1");
                if (reads.Count() == DeviceValue.Count)
                {
                    //接收状态
                    Device d1 = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "UpLoad").FirstOrDefault();
                    Device d2 = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "UpLoadComplete").FirstOrDefault();
                    // Sets UpLoad and UpLoadComplete to "1" before the read.
                    // FpUpLoad_ReadMixedDataComplete sets them back to "0".
                    FpUpLoad.WriteMixedData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WriteMixedData, new string[,] { { d1.IO_Address, "1" }, { d2.IO_Address, "1" } });

                    //黑色框交互数据解析逻辑 ， 数据类型需要和 套餐地址bool int字符串 对应 
                    {
                        // Builds a comma-separated address list from the GetWeighing group, in
                        // group order. Channels "01"–"08", PlanBatch and CurrentBatch are
                        // included, and other titles are skipped.
                        Group g = deviceService.listGroups.Where(n => n.Name == "GetWeighing").FirstOrDefault();
                        String v = "";
                        foreach (Device d in g.listDevices)
                        {
                            switch (d.Title)
                            {
                                case "01":
                                case "02":
                                case "03":
                                case "04":
                                case "05":
                                case "06":
                                case "07":
                                case "08":
                                    // The first address is added bare and later ones get a leading
                                    // comma. For example, addresses A then B give "A,B".
                                    v += (v == "" ? "" : ",") + d.IO_Address;
                                    break;
                                case "PlanBatch":
                                    v += (v == "" ? "" : ",") + d.IO_Address;
                                    break;
                                case "CurrentBatch":
                                    v += (v == "" ? "" : ",") + d.IO_Address;
                                    break;
                            }
                        }
                        // Splits the list back into an array for one mixed read. If no device
                        // matched, v is "" and Split yields a single empty element.
                        FpUpLoad.ReadMixedData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadMixedData, v.Split(','));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Common);
            }
        }

        /// <summary>
        /// Read completion for the upload: it logs each value after converting it with
        /// Convert16To10.
        /// </summary>
        private void FpUpLoad_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            arrLog = new ArrayList();
            foreach (String key in pointValue.Keys)
            {
                arrLog.Add(StationName + "  " + key + " " + Function.GetIns().Convert16To10(pointValue[key]).ToString());
            }
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLCCommand);

            Device d11 = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "UpLoad").FirstOrDefault();
            Device d21 = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "UpLoadComplete").FirstOrDefault();
            // UpLoad and UpLoadComplete are reset to "0" after every completed read, whatever
            // values were returned.
            FpUpLoad.WriteMixedData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WriteMixedData, new string[,] { { d11.IO_Address, "0" }, { d21.IO_Address, "0" } });
        }

    }
}
