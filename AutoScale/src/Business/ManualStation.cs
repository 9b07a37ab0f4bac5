/*
 * Runs a PLC handshake for one named weighing station by watching PLC points and answering its
 * download and upload requests through FatekProtocol clients. Init loads the station's device
 * configuration, builds eight recipe rows and attaches the ReadMonitor change events and protocol
 * completion events to the handlers below. On a download request the handlers raise DownLoad,
 * write weights, tolerances and material numbers, tick off each acknowledged write in
 * listWeighings, and raise DownLoadComplete once all are acknowledged; the PLC's confirmation then
 * clears both flags. On an upload request they raise UpLoad, read the weighing points in one mixed
 * read, raise UpLoadComplete and Print, and clear UpLoad and UpLoadComplete when the PLC confirms.
 */
using AutoScale.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AutoScale.Business
{
    /// <summary>
    /// Everything depends on Init finding a device service whose Name equals the station name; if
    /// none is found, the monitor and protocol fields stay null and no handler is ever attached.
    /// </summary>
    public class ManualStation
    {
        /// <summary>
        /// Used to find the device service and to create the monitors, and printed at the start of
        /// every log line.
        /// </summary>
        string StationName = "";
        /// <summary>
        /// Cleared at each download request, then gets one entry per write in that cycle, each
        /// entry carrying the DownLoad address.
        /// </summary>
        List<WeighingModel> listFormulas = new List<WeighingModel>();
        /// <summary>
        /// Addresses written in the current download cycle that are still waiting for
        /// acknowledgement; an entry's ISWeighing turns true when its completion event arrives, and
        /// the list is emptied once DownLoadComplete is sent.
        /// </summary>
        List<WeighingModel> listWeighings = new List<WeighingModel>();
        /// <summary>
        /// The eight recipe rows; their order becomes the order of the values written to the PLC.
        /// </summary>
        List<FormulaWorkCommand> listFormulaWorkCommands = new List<FormulaWorkCommand>();

        //手动PLC数据点
        Common.Device.MasterMonitor MMReadPLC;
        /// <summary>
        /// Carries every write in both the download and the upload flows, so its series-write
        /// completion handler receives the results of upload flag writes too.
        /// </summary>
        DeviceService.FatekProtocol FpDownLoad;
        Common.Device.ReadMonitor RMDownloadRequest;
        Common.Device.ReadMonitor RMDownloadCompleteConfirmation;
        /// <summary>
        /// Only its ReadMixedData call is made here, for the weighing points of an upload.
        /// </summary>
        DeviceService.FatekProtocol FpUpload;
        Common.Device.ReadMonitor RMUploadRequest;
        Common.Device.ReadMonitor RMUploadCompleteConfirmation;
        Common.Device.MasterMonitor MMGiveUp;
        Common.Device.ReadMonitor RMGiveUp;
        Common.SystemClass.DeviceService deviceService;
        /// <summary>
        /// Shared by all handlers and replaced before each message, so a log call only carries the
        /// lines of its own message.
        /// </summary>
        ArrayList arrLog = new ArrayList();

        /// <summary>
        /// Calls Init at once, so the station is wired up as soon as it is constructed.
        /// </summary>
        public ManualStation(string StationName)
        {
            this.StationName = StationName;

            Init();
        }
        /// <summary>
        /// Builds the recipe rows before looking up the device service, so they exist even when the
        /// lookup fails. Any exception is logged rather than thrown to the caller.
        /// </summary>
        public void Init()
        {
            try
            {
                FormulaWorkCommand MsgNone;
                // Even indices get a recipe of weight 8 and tolerance 2; odd indices (1, 3, 5, 7)
                // keep the defaults of a fresh FormulaWorkCommand.
                for (int index = 0; index < 8; index++)
                {
                    MsgNone = new FormulaWorkCommand();
                    if (index % 2 == 0)
                    {
                        MsgNone = new FormulaWorkCommand();
                        // The index is passed as a string, so the 00 numeric format has no effect
                        // and the numbers come out as No.0, No.2, No.4 and No.6.
                        MsgNone.MaterialNo = "No." + string.Format("{0:00}", index.ToString());
                        MsgNone.Weight = 8;
                        MsgNone.Tolerance = 2;
                    }
                    listFormulaWorkCommands.Add(MsgNone);
                }

                deviceService = Common.SystemClass.LoadDeviceXml.listDeviceServices.Where(N => N.Name == this.StationName).FirstOrDefault();
                // Leaves every monitor unset when the station has no configured device service.
                if (deviceService == null) { return; }

                MMReadPLC = new Common.Device.MasterMonitor(this.StationName);
                RMDownloadRequest = new Common.Device.ReadMonitor(this.StationName, "DownloadRequest");
                // Each ReadMonitor is bound to one named point of this station and reports an
                // address and a value; a value of "1" is treated as ON.
                RMDownloadRequest.DeviceChange += RMDownloadRequest_DeviceChange;
                FpDownLoad = new DeviceService.FatekProtocol();
                FpDownLoad.WriteSeriesDataComplete += FpDownLoad_WriteSeriesDataComplete;
                RMDownloadCompleteConfirmation = new Common.Device.ReadMonitor(this.StationName, "DownloadCompleteConfirmation");
                RMDownloadCompleteConfirmation.DeviceChange += RMDownloadCompleteConfirmation_DeviceChange;
                RMUploadRequest = new Common.Device.ReadMonitor(this.StationName, "UploadRequest");
                RMUploadRequest.DeviceChange += RMUploadRequest_DeviceChange;
                FpUpload = new DeviceService.FatekProtocol();
                FpUpload.WriteSeriesDataComplete += FpUpload_WriteSeriesDataComplete;
                FpUpload.WriteMixedDataComplete += FpUpload_WriteMixedDataComplete;
                FpUpload.ReadSeriesDataComplete += FpUpload_ReadSeriesDataComplete;
                FpUpload.ReadMixedDataComplete += FpUpload_ReadMixedDataComplete;
                RMUploadCompleteConfirmation = new Common.Device.ReadMonitor(this.StationName, "UploadCompleteConfirmation");
                RMUploadCompleteConfirmation.DeviceChange += RMUploadCompleteConfirmation_DeviceChange;
                RMGiveUp = new Common.Device.ReadMonitor(this.StationName, "GiveUp");
                RMGiveUp.DeviceChange += RMGiveUp_DeviceChange;
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Runs the download cycle when the PLC raises its DownloadRequest point. A missing group
        /// or device, or a Port that does not parse as an integer, throws inside the try and only
        /// gets logged.
        /// </summary>
        private void RMDownloadRequest_DeviceChange(string PointAddress, string PointValue)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(StationName + "  " + PointAddress + " " + (PointValue == "1" ? "ON" : "OFF"));
                global::Common.Log.GetIns().WriteReadmeLog(arrLog);

                if (PointValue == "1")//获取下位机请求调度机下载
                {
                    listFormulas.Clear();
                                      
                    //下载请求确认
                    var DomloadRequest = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DownLoad").FirstOrDefault();
                    // The pending list has to be built before the first write, so that each
                    // completion event finds its entry. With one SetValue, one Tolerance and one
                    // MaterialNo device in FormulaNew, it holds four entries: DownLoad plus those
                    // three.
                    listWeighings = new List<WeighingModel>() { new WeighingModel() { IO_Address = DomloadRequest.IO_Address, ISWeighing = false } };
                    listWeighings.AddRange(deviceService.listGroups.Where(n => n.Name == "FormulaNew").FirstOrDefault().listDevices.Where(d => d.Title == "SetValue" || d.Title == "Tolerance" || d.Title == "MaterialNo").Select(d => new WeighingModel() { IO_Address = d.IO_Address, ISWeighing = false }));
                    // Sets the DownLoad output to 1, telling the PLC that recipe data is on its
                    // way.
                    FpDownLoad.WriteSeriesData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.OutputStatus, DomloadRequest.IO_Address, new string[] { "1" });
                    arrLog = new ArrayList();
                    arrLog.Add(StationName + "  " + DomloadRequest.IO_Address + " " + "NO" + " Send");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog);
                    listFormulas.Add(new WeighingModel() { IO_Address = DomloadRequest.IO_Address, ISWeighing = false });
                    // Pauses 10 ms between consecutive writes on the same client.
                    System.Threading.Thread.Sleep(10);

                    //下载指令
                    var FormulaNews = deviceService.listGroups.Where(n => n.Name == "FormulaNew").FirstOrDefault();
                    // Writes go out in the order the FormulaNew devices are configured; each
                    // matching title sends all eight recipe values as one series write, and any
                    // other title is skipped.
                    foreach (var item in FormulaNews.listDevices)
                    {
                        switch (item.Title)
                        {
                            case "SetValue":
                                var SetValues = listFormulaWorkCommands.Select(sv => sv.Weight.ToString()).ToArray();
                                // Each weight is parsed back to an integer and passed through
                                // Convert10To16 with a width of 8 before the write; for example,
                                // the weight 8 of an even row becomes Convert10To16(8, 8).
                                FpDownLoad.WriteSeriesData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.InputWordParameter, item.IO_Address, SetValues.Select(v => global::Common.Function.GetIns().Convert10To16(Int32.Parse(v), 8)).ToArray());
                                arrLog = new ArrayList();
                                arrLog.Add(StationName + "  " + item.IO_Address + " 长度" + item.Length.ToString() + "  值" + String.Join(",", SetValues) + "   Send");
                                global::Common.Log.GetIns().WriteReadmeLog(arrLog);
                                listFormulas.Add(new WeighingModel() { IO_Address = DomloadRequest.IO_Address, ISWeighing = false });
                                System.Threading.Thread.Sleep(10);
                                break;
                            case "Tolerance":
                                var Tolerances = listFormulaWorkCommands.Select(sv => sv.Tolerance.ToString()).ToArray();
                                FpDownLoad.WriteSeriesData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.InputWordParameter, item.IO_Address, Tolerances.Select(v => global::Common.Function.GetIns().Convert10To16(Int32.Parse(v), 8)).ToArray());
                                arrLog = new ArrayList();
                                arrLog.Add(StationName + "  " + item.IO_Address + " 长度" + item.Length.ToString() + "  值" + String.Join(",", Tolerances) + "   Send");
                                global::Common.Log.GetIns().WriteReadmeLog(arrLog);
                                listFormulas.Add(new WeighingModel() { IO_Address = DomloadRequest.IO_Address, ISWeighing = false });
                                System.Threading.Thread.Sleep(10);
                                break;
                            case "MaterialNo":
                                var MaterialNos = listFormulaWorkCommands.Select(sv => sv.MaterialNo.ToString()).ToArray();
                                // Material numbers go through ConvertStringToASCII with 4 and the
                                // device's Step instead of the numeric conversion used for weights
                                // and tolerances.
                                FpDownLoad.WriteSeriesData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.InputWordParameter, item.IO_Address, global::Common.Function.GetIns().ConvertStringToASCII(MaterialNos, 4, item.Step));
                                arrLog = new ArrayList();
                                arrLog.Add(StationName + "  " + item.IO_Address + " 长度" + item.Length.ToString() + "  值" + String.Join(",", MaterialNos) + "   Send");
                                global::Common.Log.GetIns().WriteReadmeLog(arrLog);
                                listFormulas.Add(new WeighingModel() { IO_Address = DomloadRequest.IO_Address, ISWeighing = false });
                                System.Threading.Thread.Sleep(10);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// Receives the result of every series write made on FpDownLoad, whether it belongs to the
        /// download or the upload flow.
        /// </summary>
        private void FpDownLoad_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                arrLog = new ArrayList();
                // Logs OK when the returned code is "0" and the raw code otherwise; only the first
                // key of the dictionary is looked at.
                arrLog.Add(StationName + "  " + pointValue.Keys.First() + " " + (pointValue[pointValue.Keys.First()] == "0" ? "OK" : pointValue[pointValue.Keys.First()]));
                global::Common.Log.GetIns().WriteReadmeLog(arrLog);
                // The written address is matched against the pending entries; writes to addresses
                // outside the cycle, such as UpLoad or the flag resets, match nothing and are only
                // logged.
                var weighing = listWeighings.Where(ia => ia.IO_Address == pointValue.Keys.First()).FirstOrDefault();
                if (weighing != null) { weighing.ISWeighing = true; }

                // The check passes when entries are tracked and every one is marked. Only then
                // is DownLoadComplete set to 1.
                if (listWeighings.Count > 0 && listWeighings.Where(iw => iw.ISWeighing == false).Count() == 0)
                {
                    // The list is cleared before DownLoadComplete is written because that write's
                    // own completion also arrives here; finding the list empty, it fails the Count
                    // > 0 check, so DownLoadComplete is not sent a second time.
                    listWeighings.Clear();
                    var DomloadComplete = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DownLoadComplete").FirstOrDefault();
                    FpDownLoad.WriteSeriesData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.OutputStatus, DomloadComplete.IO_Address, new string[] { "1" });
                    arrLog = new ArrayList();
                    arrLog.Add(StationName + "  " + DomloadComplete.IO_Address + "   ON" + " Send");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog);
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// When the PLC confirms the download, DownLoad and DownLoadComplete are reset to 0 as two
        /// separate series writes. Their completions arrive while listWeighings is empty, so they
        /// are only logged.
        /// </summary>
        private void RMDownloadCompleteConfirmation_DeviceChange(string PointAddress, string PointValue)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(StationName + "  " + PointAddress + " " + (PointValue == "1" ? "ON" : "OFF"));
                global::Common.Log.GetIns().WriteReadmeLog(arrLog);
                if (PointValue == "1")//获取下位机确认下载完成
                {
                    var DomloadRequest = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DownLoad").FirstOrDefault();
                    FpDownLoad.WriteSeriesData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.OutputStatus, DomloadRequest.IO_Address, new string[] { "0" });
                    arrLog = new ArrayList();
                    arrLog.Add(StationName + "  " + DomloadRequest.IO_Address + "   OFF Send");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog);

                    var DomloadComplete = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DownLoadComplete").FirstOrDefault();
                    FpDownLoad.WriteSeriesData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.OutputStatus, DomloadComplete.IO_Address, new string[] { "0" });
                    arrLog = new ArrayList();
                    arrLog.Add(StationName + "  " + DomloadComplete.IO_Address + "   OFF Send");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog);
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Starts the upload cycle: raises UpLoad, then asks for the weighing points in a single
        /// mixed read whose result arrives in FpUpload_ReadMixedDataComplete.
        /// </summary>
        private void RMUploadRequest_DeviceChange(string PointAddress, string PointValue)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(StationName + "  " + PointAddress + " " + (PointValue == "1" ? "ON" : "OFF"));
                global::Common.Log.GetIns().WriteReadmeLog(arrLog);

                if (PointValue == "1")//获取下位机请求调度机上传
                {
                    var UploadRequest = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "UpLoad").FirstOrDefault();
                    FpDownLoad.WriteSeriesData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.OutputStatus, UploadRequest.IO_Address, new string[] { "1" });
                    arrLog = new ArrayList();
                    arrLog.Add(StationName + "  " + UploadRequest.IO_Address + "   ON Send");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog);

                    var weighingGetWeighings = deviceService.listGroups.Where(n => n.Name == "GetWeighing").FirstOrDefault();
                    // Comma-separated list of the addresses to read, in configuration order; for
                    // example, devices titled 01, 02 and PlanBatch with addresses A, B and C give
                    // "A,B,C".
                    string camNos = "";       
                    foreach (var item in weighingGetWeighings.listDevices)
                    {
                        switch (item.Title)
                        {
                            case "01":
                            case "02":
                            case "03":
                            case "04":
                            case "05":
                            case "06":
                            case "07":
                            case "08":
                                // Titles other than 01 to 08, PlanBatch and CurrentBatch are left
                                // out of the read.
                                camNos += (camNos == "" ? "" : ",") + item.IO_Address;
                                break;
                            case "PlanBatch":
                                camNos += (camNos == "" ? "" : ",") + item.IO_Address;
                                break;
                            case "CurrentBatch":
                                camNos += (camNos == "" ? "" : ",") + item.IO_Address;
                                break;
                        }
                    }
                    // If no device matched, camNos is empty and Split returns one empty string, so
                    // the read is sent with a single empty address.
                    FpUpload.ReadMixedData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.MixedRead, camNos.Split(','));

                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Logs the result of a series write on FpUpload, reporting OK for code "0".
        /// </summary>
        private void FpUpload_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(StationName + "  " + pointValue.Keys.First() + " " + (pointValue[pointValue.Keys.First()] == "0" ? "OK" : pointValue[pointValue.Keys.First()]));
                global::Common.Log.GetIns().WriteReadmeLog(arrLog);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// Attached in Init, but does nothing when a series read completes.
        /// </summary>
        private void FpUpload_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
        }

        /// <summary>
        /// Only whether any results came back matters here; an empty result returns without raising
        /// the flags, so the PLC gets neither UpLoadComplete nor Print.
        /// </summary>
        private void FpUpload_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                if (pointValue.Count <= 0) { return; }

                var UpLoadComplete = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "UpLoadComplete").FirstOrDefault();

                var PrintRequest = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "Print").FirstOrDefault();
                // Both flags are set to 1 in one mixed write, so the PLC sees them together.
                string[,] PointValues = { { UpLoadComplete.IO_Address, "1" }, { PrintRequest.IO_Address, "1" } };
                FpDownLoad.WriteMixedData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.MixedWrite, PointValues);
                arrLog = new ArrayList();
                arrLog.Add(StationName + "  " + UpLoadComplete.IO_Address + "   ON Send");
                arrLog.Add(StationName + "  " + PrintRequest.IO_Address + "   ON Send");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Logs the result of a mixed write on FpUpload, reporting OK for code "0" and checking
        /// only the first key.
        /// </summary>
        private void FpUpload_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(StationName + "  " + pointValue.Keys.First() + " " + (pointValue[pointValue.Keys.First()] == "0" ? "OK" : pointValue[pointValue.Keys.First()]));
                global::Common.Log.GetIns().WriteReadmeLog(arrLog);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// When the PLC confirms the upload, UpLoad and UpLoadComplete are reset to 0 in one mixed
        /// write; Print is not changed here.
        /// </summary>
        private void RMUploadCompleteConfirmation_DeviceChange(string PointAddress, string PointValue)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add(StationName + "  " + PointAddress + " " + (PointValue == "1" ? "ON" : "OFF"));
                global::Common.Log.GetIns().WriteReadmeLog(arrLog);

                if (PointValue == "1")//获取下位机确认上传完成
                {
                    var UploadRequest = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "UpLoad").FirstOrDefault();
                    var UploadComplete = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "UpLoadComplete").FirstOrDefault();
                    string[,] PointValues = { { UploadRequest.IO_Address, "0" },{ UploadComplete.IO_Address, "0" } };
                    FpDownLoad.WriteMixedData(deviceService.IP, Int32.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.MixedWrite, PointValues);
                    arrLog = new ArrayList();
                    arrLog.Add(StationName + "  " + UploadRequest.IO_Address + "   OFF Send");
                    arrLog.Add(StationName + "  " + UploadComplete.IO_Address + "   OFF Send");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog);
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Attached to the GiveUp point in Init, but takes no action when it changes.
        /// </summary>
        private void RMGiveUp_DeviceChange(string PointAddress, string PointValue)
        {
        }
    }
}
