using Common;
using DeviceService;
using DeviceService.Device;
using ICMQTT;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Threading;
using UserAuthority.Common;
using AutoScale.BLL;
using System.Data;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using Device = DeviceService.Device.Device;
using AutoScale.BLL.Forms;
using AutoScale.Model;
using AutoScale.Business.Common.Device;
namespace AutoScale.Business.StationUI.HMI
{
    /// <summary>
    /// Adds a manual-scale upload path, MQTT publishing of HMI values and its own formula download
    /// and batch upload rules to the MicroScale station logic. Fields such as deviceService,
    /// qScaleSchedulingModels, listWorkCommandModels, listFormulas, arrLog, H_DownLoad and the
    /// FpDownLoad writers are inherited, so this class and the base class work on the same state.
    /// </summary>
    public class MicroScaleHMI : MicroScale
    {
        /// <summary>
        /// Reads the whole manual upload group in one mixed read. Each reply lands in
        /// FpUpLoad_M_ReadMixedDataComplete, which also ends the wait in GetWeighingData_M.
        /// </summary>
        FatekProtocol FpUpLoad_M;
        /// <summary>
        /// Reads the first live block (set values, tolerances, weights, material ids and work-order
        /// ids). Replies go to FpRealTimeHMI_1_ReadSeriesDataComplete.
        /// </summary>
        FatekProtocol FpRealTimeHMI_1;
        /// <summary>
        /// Reads the second live block (batch and target counts). Replies go to
        /// FpRealTimeHMI_2_ReadSeriesDataComplete.
        /// </summary>
        FatekProtocol FpRealTimeHMI_2;

        /// <summary>
        /// A single MQTT client serves both the live-value topic and the monitor topic. Both
        /// publishers return early while it is null.
        /// </summary>
        ICClient icmqttRealTime;
        /// <summary>
        /// Snapshot of every value sent over MQTT. It is written by the read handlers, the
        /// base-class callbacks and GetDBReal, and read by the poll thread, with no lock, so one
        /// payload can mix values from different reads.
        /// </summary>
        RealMQTT realMQTT;
        /// <summary>
        /// Poll thread that runs ControlThread for as long as the process lives.
        /// </summary>
        Thread threadControl;

        /// <summary>
        /// Business object that GetDBReal queries for the material and work-order tables.
        /// </summary>
        B_MainForm b_MainForm;
        /// <summary>
        /// All setup runs inside one try block. If any step fails, every field assigned after it
        /// stays null and the poll thread is not started. The exception is only logged, so the
        /// object is still constructed.
        /// </summary>
        public MicroScaleHMI()
        {
            try
            {
                // realMQTT is created first because the poll thread and every callback dereference
                // it.
                realMQTT = new RealMQTT();
                b_MainForm = new B_MainForm();

                #region PLC HMI
                //手工称上传资料
                UpLoadReceiveGroup_M = new DeviceService.Device.Group();
                // This local handshake group is built from the configured "M_UpLoadReceive" group.
                // Only the address and the title of each device are taken from the configuration.
                UpLoadReceiveGroup_M.Name = "UpLoadReceive";
                UpLoadReceiveGroup_M.listDevices = new List<Device>();
                // If the "M_UpLoadReceive" group is missing, the exception is logged. The MQTT
                // client and the poll thread below are then never created.
                foreach (Common.SystemClass.Device device in deviceService.listGroups.Where(n => n.Name == "M_UpLoadReceive").FirstOrDefault().listDevices)
                {
                    // Each entry gets a fixed length and step of 1 with byte and data type 0,
                    // whatever the configured device says.
                    UpLoadReceiveGroup_M.listDevices.Add(new Device()
                    {
                        IO_Address = device.IO_Address,
                        Length = 1,
                        Step = 1,
                        Byte = 0,
                        DataType = 0,
                        Title = device.Title
                    });
                }
                // The handshake talks to the controller address held by deviceService. int.Parse
                // throws on a non-numeric port, which ends the constructor through the catch below
                // before the readers and the MQTT client exist.
                H_UpLoad_M = new PLCRepuestHandshake(UpLoadReceiveGroup_M, "", deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo);
                // Order of a manual upload: RealTimeMeasurement feeds the Start and Request bits.
                // DeviceActionComplete switches receive on and ReceiveActionStart reads the data.
                // The read handler then releases the request, and RequestActionComplete switches
                // receive off.
                H_UpLoad_M.DeviceActionComplete += H_UpLoad_M_DeviceActionComplete;
                H_UpLoad_M.RequestActionComplete += H_UpLoad_M_RequestActionComplete;
                H_UpLoad_M.ReceiveActionStart += H_UpLoad_M_ReceiveActionStart;
                H_UpLoad_M.ReceiveActionComplete += H_UpLoad_M_ReceiveActionComplete;

                // Only the mixed-read completion is subscribed for this reader. Its series events
                // are not used.
                FpUpLoad_M = new FatekProtocol();
                FpUpLoad_M.ReadMixedDataComplete += FpUpLoad_M_ReadMixedDataComplete;
                #endregion

                #region PLC MQTT

                // The two live readers are separate objects, so each block's reply reaches its own
                // handler and the address maps never mix.
                FpRealTimeHMI_1 = new FatekProtocol();
                FpRealTimeHMI_1.ReadSeriesDataComplete += FpRealTimeHMI_1_ReadSeriesDataComplete;
                
                FpRealTimeHMI_2 = new FatekProtocol();
                FpRealTimeHMI_2.ReadSeriesDataComplete += FpRealTimeHMI_2_ReadSeriesDataComplete;

                //实时
                icmqttRealTime = new ICClient(new ClientOptions()
                {
                    clientId = Guid.NewGuid().ToString(),
                    IP = MQTTSetting.IP,
                    port = MQTTSetting.port,
                    pwd = MQTTSetting.pwd,
                    uid = MQTTSetting.uid
                });
                // Both connection events go to empty handlers, so connection loss is not handled
                // here. The publishers keep calling Publish on every cycle.
                icmqttRealTime.Disconnected += icmqttSystem_Disconnected;
                icmqttRealTime.Connected += icmqttSystem_Connected;

                // The thread starts inside the constructor, after every field it touches has been
                // assigned.
                threadControl = new Thread(ControlThread);
                // As a background thread it does not keep the process alive at shutdown.
                threadControl.IsBackground = true;
                threadControl.Start();
                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }

        /// <summary>
        /// Runs without end. Every step has its own try/catch, so the outer catch is reached only
        /// if something outside those steps throws. In that case the thread ends and MQTT
        /// publishing stops for good.
        /// </summary>
        void ControlThread(object obj)
        {
            try
            {
                // One cycle takes about 400 ms. Live values are published three times per cycle
                // and the full monitor payload once, after the database lookup.
                while (true)
                {
                    // Each block read is asynchronous. Its values appear in the published payload
                    // only on a later publish, after the completion handler has run.
                    SetHMIRealValue();
                    // Issues the first block read. Its values reach MQTT through the
                    // SetHMIRealValue calls that follow, once the completion has run.
                    GetRealTimeHMI_1();
                    // The 100 ms pauses give the asynchronous reads time to complete between two
                    // publishes.
                    Thread.Sleep(100);
                    SetHMIRealValue();
                    Thread.Sleep(100);
                    // The second block holds batch and target counts, which only appear in the
                    // monitor payload.
                    GetRealTimeHMI_2();
                    Thread.Sleep(100);
                    SetHMIRealValue();
                    Thread.Sleep(100);
                    // Resolves the ids read from the controller into part, work-order and formula
                    // numbers just before the full snapshot is published, so the monitor payload
                    // carries numbers for the ids known at that moment.
                    GetDBReal();
                    // Sleep(0) only yields the rest of the time slice and adds no real delay.
                    Thread.Sleep(0);
                    // The full snapshot goes out once per cycle, right after the database lookup.
                    SetHMIReal();
                    Thread.Sleep(0);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
            finally
            {

            }
        }

        /// <summary>
        /// Base-class callback for a word value read from the controller. The address chooses which
        /// realMQTT field is set, and any other address is ignored. IOValue is first passed through
        /// Convert16To10.
        /// </summary>
        protected override void RealTimeWeighing(string IO_Address, string IOValue)
        {
            try
            {
                // k is a double but is cast to decimal for the division. Example: a converted 1234
                // gives 1234 / 10 = 123.4, formatted as "123.4".
                double k = 10;
                switch (IO_Address)
                {
                    // Material id of the current weighing. Unlike the five Material_id slots,
                    // GetDBReal does not resolve it into a part number.
                    case "DD02388":
                        // Ids and batch or target counts are published as plain integers without
                        // scaling.
                        realMQTT.CurrentMaterial_Id = Function.GetIns().Convert16To10(IOValue).ToString();
                        break;

                    case "DD02390":
                        // The scale factor here is fixed at 10, independent of MeterDigits. The
                        // "#.#" format gives "" for 0 and ".5" for 5, so consumers receive those
                        // forms.
                        realMQTT.TargetValue = (decimal.Parse(Function.GetIns().Convert16To10(IOValue).ToString()) / (decimal)k).ToString("#.#");
                        break;

                    // The live scale reading. Together with the target and the two limits it feeds
                    // the light live-value topic on every publish.
                    case "DD02424":
                        realMQTT.ScaleValue = (decimal.Parse(Function.GetIns().Convert16To10(IOValue).ToString()) / (decimal)k).ToString("#.#");
                        break;

                    case "DD02426":
                        realMQTT.UpperLimit = (decimal.Parse(Function.GetIns().Convert16To10(IOValue).ToString()) / (decimal)k).ToString("#.#");
                        break;

                    case "DD02428":
                        realMQTT.LowerLimit = (decimal.Parse(Function.GetIns().Convert16To10(IOValue).ToString()) / (decimal)k).ToString("#.#");
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }

        /// <summary>
        /// Runs once per poll cycle, so the database is queried about every 400 ms. It reads the
        /// ids that the block-read handler stored in realMQTT and writes the resolved numbers back
        /// into the same object.
        /// </summary>
        void GetDBReal()
        {
            try
            {
                // The two returned tables are read as materials (id, PartNo) and work orders (id,
                // WorkOrderNo, FormulaCode).
                DataSet ds = b_MainForm.GetHMI(20, 10, null);
                // Any other table count leaves the previously resolved numbers in place.
                if (ds.Tables.Count == 2)
                {
                    #region 关联物料
                    // Cleared first so that a slot whose id no longer matches publishes "" instead
                    // of a stale part number.
                    realMQTT.Material_NO_1 = "";
                    realMQTT.Material_NO_2 = "";
                    realMQTT.Material_NO_3 = "";
                    realMQTT.Material_NO_4 = "";
                    realMQTT.Material_NO_5 = "";
                    // Every row is tested against all five slots. Two slots that hold the same id
                    // both get the part number, and if two rows share an id, the later row wins.
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        // Ids are compared as strings, so the converted id must match the table's
                        // text form exactly. For example, "12" matches "12" but not "012".
                        string id = row["id"].ToString();
                        if (id == realMQTT.Material_id_1)
                        {
                            realMQTT.Material_NO_1 = row["PartNo"].ToString();
                        }
                        if (id == realMQTT.Material_id_2)
                        {
                            realMQTT.Material_NO_2 = row["PartNo"].ToString();
                        }
                        if (id == realMQTT.Material_id_3)
                        {
                            realMQTT.Material_NO_3 = row["PartNo"].ToString();
                        }
                        if (id == realMQTT.Material_id_4)
                        {
                            realMQTT.Material_NO_4 = row["PartNo"].ToString();
                        }
                        if (id == realMQTT.Material_id_5)
                        {
                            realMQTT.Material_NO_5 = row["PartNo"].ToString();
                        }
                    }
                    #endregion

                    #region 关联工单
                    // All ten work-order slots are cleared before the lookup, for the same reason
                    // as the material slots.
                    realMQTT.WorkOrderNo_1 = "";
                    realMQTT.FormulaNo_1 = "";

                    realMQTT.WorkOrderNo_2 = "";
                    realMQTT.FormulaNo_2 = "";

                    realMQTT.WorkOrderNo_3 = "";
                    realMQTT.FormulaNo_3 = "";

                    realMQTT.WorkOrderNo_4 = "";
                    realMQTT.FormulaNo_4 = "";

                    realMQTT.WorkOrderNo_5 = "";
                    realMQTT.FormulaNo_5 = "";

                    realMQTT.WorkOrderNo_6 = "";
                    realMQTT.FormulaNo_6 = "";

                    realMQTT.WorkOrderNo_7 = "";
                    realMQTT.FormulaNo_7 = "";

                    realMQTT.WorkOrderNo_8 = "";
                    realMQTT.FormulaNo_8 = "";

                    realMQTT.WorkOrderNo_9 = "";
                    realMQTT.FormulaNo_9 = "";

                    realMQTT.WorkOrderNo_10 = "";
                    realMQTT.FormulaNo_10 = "";

                    // Same matching as for materials, over ten slots. The work-order number and
                    // the formula code always come from the same row.
                    foreach (DataRow row in ds.Tables[1].Rows)
                    {
                        string id = row["id"].ToString();
                        if (id == realMQTT.WorkOrder_id_1)
                        {
                            realMQTT.WorkOrderNo_1 = row["WorkOrderNo"].ToString();
                            realMQTT.FormulaNo_1 = row["FormulaCode"].ToString();
                        }
                        if (id == realMQTT.WorkOrder_id_2)
                        {
                            realMQTT.WorkOrderNo_2 = row["WorkOrderNo"].ToString();
                            realMQTT.FormulaNo_2 = row["FormulaCode"].ToString();
                        }
                        if (id == realMQTT.WorkOrder_id_3)
                        {
                            realMQTT.WorkOrderNo_3 = row["WorkOrderNo"].ToString();
                            realMQTT.FormulaNo_3 = row["FormulaCode"].ToString();
                        }
                        if (id == realMQTT.WorkOrder_id_4)
                        {
                            realMQTT.WorkOrderNo_4 = row["WorkOrderNo"].ToString();
                            realMQTT.FormulaNo_4 = row["FormulaCode"].ToString();
                        }
                        if (id == realMQTT.WorkOrder_id_5)
                        {
                            realMQTT.WorkOrderNo_5 = row["WorkOrderNo"].ToString();
                            realMQTT.FormulaNo_5 = row["FormulaCode"].ToString();
                        }
                        if (id == realMQTT.WorkOrder_id_6)
                        {
                            realMQTT.WorkOrderNo_6 = row["WorkOrderNo"].ToString();
                            realMQTT.FormulaNo_6 = row["FormulaCode"].ToString();
                        }
                        if (id == realMQTT.WorkOrder_id_7)
                        {
                            realMQTT.WorkOrderNo_7 = row["WorkOrderNo"].ToString();
                            realMQTT.FormulaNo_7 = row["FormulaCode"].ToString();
                        }
                        if (id == realMQTT.WorkOrder_id_8)
                        {
                            realMQTT.WorkOrderNo_8 = row["WorkOrderNo"].ToString();
                            realMQTT.FormulaNo_8 = row["FormulaCode"].ToString();
                        }
                        if (id == realMQTT.WorkOrder_id_9)
                        {
                            realMQTT.WorkOrderNo_9 = row["WorkOrderNo"].ToString();
                            realMQTT.FormulaNo_9 = row["FormulaCode"].ToString();
                        }
                        if (id == realMQTT.WorkOrder_id_10)
                        {
                            realMQTT.WorkOrderNo_10 = row["WorkOrderNo"].ToString();
                            realMQTT.FormulaNo_10 = row["FormulaCode"].ToString();
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }

        /// <summary>
        /// Connection state is not tracked. SetHMIRealValue and SetHMIReal publish whether or not
        /// the client is connected.
        /// </summary>
        private void icmqttSystem_Connected()
        {

        }
        private void icmqttSystem_Disconnected()
        {

        }
        #region MQTT
        /// <summary>
        /// Publishes the five fast-changing values three times per cycle. It reads realMQTT without
        /// a lock, so a value may come from the current read or the previous one.
        /// </summary>
        void SetHMIRealValue()
        {
            try
            {
                if (icmqttRealTime == null)
                {
                    return;
                }

                // Light live-value topic, published often. The full realMQTT object goes to the
                // monitor topic instead.
                string Topic = "cmd/ManualHMI/ManualReal/1";

                // A fresh wrapper is built on each call, so nothing from an earlier publish is
                // carried over.
                ManualHMIHWValue qMData = new ManualHMIHWValue();
                qMData.payload = new RealMQTTValue();
                qMData.payload.ScaleValue = realMQTT.ScaleValue;
                qMData.payload.TargetValue = realMQTT.TargetValue;
                qMData.payload.LowerLimit = realMQTT.LowerLimit;
                qMData.payload.UpperLimit = realMQTT.UpperLimit;
                qMData.payload.Measurement = realMQTT.Measurement;

                // Serialized with the Newtonsoft.Json defaults, so the topic carries the property
                // names as declared on ManualHMIHWValue and RealMQTTValue.
                string MData = Newtonsoft.Json.JsonConvert.SerializeObject(qMData);
                icmqttRealTime.Publish(Topic, MData);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }
        /// <summary>
        /// Publishes the complete realMQTT object once per poll cycle, including the numbers
        /// GetDBReal resolved just before.
        /// </summary>
        void SetHMIReal()
        {
            try
            {
                if (icmqttRealTime == null)
                {
                    return;
                }

                string Topic = "cmd/ManualHMI/ManualMonitor/1";

                ManualHMIHW qMData = new ManualHMIHW();
                // The shared object is assigned by reference rather than copied, so the payload is
                // serialized straight from the live snapshot.
                qMData.payload = realMQTT;

                string MData = Newtonsoft.Json.JsonConvert.SerializeObject(qMData);
                icmqttRealTime.Publish(Topic, MData);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }
        #endregion

        /// <summary>
        /// Reads the block described by the "HMI_1" entry of the "RealTimeWeighing" group, starting
        /// at its IO_Address for its Length. The lookup is repeated on every cycle.
        /// </summary>
        void GetRealTimeHMI_1()
        {
            try
            {
                // Throws if the group or the "HMI_1" entry is missing. The exception is logged and
                // the cycle goes on.
                Common.SystemClass.Device device = deviceService.listGroups.Where(g => g.Name == "RealTimeWeighing").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "HMI_1").FirstOrDefault();
                // Uses command RB with the configured start and length. The reply, keyed by
                // address, is handled in FpRealTimeHMI_1_ReadSeriesDataComplete.
                FpRealTimeHMI_1.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RB, device.IO_Address, device.Length);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }
        /// <summary>
        /// Same as GetRealTimeHMI_1, but for the "HMI_2" entry, whose reply fills the batch and
        /// target counts.
        /// </summary>
        void GetRealTimeHMI_2()
        {
            try
            {
                Common.SystemClass.Device device = deviceService.listGroups.Where(g => g.Name == "RealTimeWeighing").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "HMI_2").FirstOrDefault();
                FpRealTimeHMI_2.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RB, device.IO_Address, device.Length);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }

        /// <summary>
        /// Maps each address in a reply from the first block to a realMQTT field. Addresses with
        /// the DD prefix go up in steps of 2, and unknown addresses are skipped. Weights are scaled
        /// and formatted, while ids stay plain integer strings.
        /// </summary>
        void FpRealTimeHMI_1_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Factor 1 for 3 meter digits, otherwise 10. Example: raw 1234 with factor 10
                // becomes "123.4".
                double k = global::Common.Mtd.MeterDigits == 3 ? 1 : 10;
                // A value that fails to parse throws into the catch below. The remaining keys of
                // that reply are then not applied, while fields set earlier in the loop keep their
                // new values.
                foreach (string item in pointValue.Keys)
                {
                    switch (item)
                    {
                        #region Set/Tolerance
                        // The five set values, scaled like the weights further down. Example with
                        // 3 meter digits (k = 1): a converted 250 stays "250".
                        case "DD02430":
                            realMQTT.SetValue_1 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / (decimal)k).ToString("#.#");
                            break;

                        case "DD02432":
                            realMQTT.SetValue_2 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / (decimal)k).ToString("#.#");
                            break;

                        case "DD02434":
                            realMQTT.SetValue_3 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / (decimal)k).ToString("#.#");
                            break;

                        case "DD02436":
                            realMQTT.SetValue_4 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / (decimal)k).ToString("#.#");
                            break;

                        case "DD02438":
                            realMQTT.SetValue_5 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / (decimal)k).ToString("#.#");
                            break;

                        case "DD02440":
                            realMQTT.Tolerance_1 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / (decimal)k).ToString("#.#");
                            break;

                        case "DD02442":
                            realMQTT.Tolerance_2 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / (decimal)k).ToString("#.#");
                            break;

                        case "DD02444":
                            realMQTT.Tolerance_3 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / (decimal)k).ToString("#.#");
                            break;

                        case "DD02446":
                            realMQTT.Tolerance_4 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / (decimal)k).ToString("#.#");
                            break;

                        case "DD02448":
                            realMQTT.Tolerance_5 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / (decimal)k).ToString("#.#");
                            break;
                        #endregion
                        #region  Material_id
                        // These ids are the keys GetDBReal matches against the material table, so
                        // they stay unscaled.
                        case "DD02450":
                            realMQTT.Material_id_1 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "DD02452":
                            realMQTT.Material_id_2 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "DD02454":
                            realMQTT.Material_id_3 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "DD02456":
                            realMQTT.Material_id_4 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "DD02458":
                            realMQTT.Material_id_5 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        #endregion

                        #region Weigh
                        // Measured weights of the five slots, with the same factor and format as
                        // the set values.
                        case "DD02460":
                            realMQTT.Weigh_1 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / (decimal)k).ToString("#.#");
                            break;

                        case "DD02462":
                            realMQTT.Weigh_2 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / (decimal)k).ToString("#.#");
                            break;

                        case "DD02464":
                            realMQTT.Weigh_3 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / (decimal)k).ToString("#.#");
                            break;

                        case "DD02466":
                            realMQTT.Weigh_4 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / (decimal)k).ToString("#.#");
                            break;

                        case "DD02468":
                            realMQTT.Weigh_5 = (decimal.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / (decimal)k).ToString("#.#");
                            break;
                        #endregion

                        #region WorkOrder_id
                        // Ten work-order ids, also unscaled, which GetDBReal matches against the
                        // work-order table.
                        case "DD02470":
                            realMQTT.WorkOrder_id_1 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "DD02472":
                            realMQTT.WorkOrder_id_2 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "DD02474":
                            realMQTT.WorkOrder_id_3 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "DD02476":
                            realMQTT.WorkOrder_id_4 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "DD02478":
                            realMQTT.WorkOrder_id_5 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "DD02480":
                            realMQTT.WorkOrder_id_6 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "DD02482":
                            realMQTT.WorkOrder_id_7 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "DD02484":
                            realMQTT.WorkOrder_id_8 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "DD02486":
                            realMQTT.WorkOrder_id_9 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "DD02488":
                            realMQTT.WorkOrder_id_10 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                            #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }

        /// <summary>
        /// Handles the second block. Its addresses carry the D prefix and step by 1. Batch and
        /// target counts are stored as plain integer strings without scaling and reach MQTT only
        /// through the monitor topic.
        /// </summary>
        void FpRealTimeHMI_2_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // As in the first handler, an exception stops the remaining keys of this reply.
                foreach (string item in pointValue.Keys)
                {
                    switch (item)
                    {
                        #region Batch
                        case "D02600":
                            realMQTT.Batch_1 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "D02601":
                            realMQTT.Batch_2 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "D02602":
                            realMQTT.Batch_3 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "D02603":
                            realMQTT.Batch_4 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "D02604":
                            realMQTT.Batch_5 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "D02605":
                            realMQTT.Batch_6 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "D02606":
                            realMQTT.Batch_7 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "D02607":
                            realMQTT.Batch_8 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "D02608":
                            realMQTT.Batch_9 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "D02609":
                            realMQTT.Batch_10 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        #endregion
                        #region Target
                        case "D02610":
                            realMQTT.Target_1 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "D02611":
                            realMQTT.Target_2 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "D02612":
                            realMQTT.Target_3 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "D02613":
                            realMQTT.Target_4 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "D02614":
                            realMQTT.Target_5 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "D02615":
                            realMQTT.Target_6 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "D02616":
                            realMQTT.Target_7 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "D02617":
                            realMQTT.Target_8 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "D02618":
                            realMQTT.Target_9 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                        case "D02619":
                            realMQTT.Target_10 = Function.GetIns().Convert16To10(pointValue[item]).ToString();
                            break;
                            #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }

        /// <summary>
        /// Base-class callback for a bit read from the controller. Unknown addresses are ignored.
        /// </summary>
        protected override void RealTimeMeasurement(string IO_Address, bool IOValue)
        {
            try
            {
                switch (IO_Address)
                {
                    // Measurement is sent as "1" or "0" in the live-value payload.
                    case "M1031":
                        realMQTT.Measurement = IOValue ? "1" : "0";
                        break;
                    case "M1185":
                        // These two bits drive the manual upload handshake rather than live
                        // display values.
                        H_UpLoad_M.Start = IOValue;
                        break;
                    case "M1186":
                        // Request bit from the controller. The handshake raises its events from
                        // this bit and the Start bit above.
                        H_UpLoad_M.Request = IOValue;
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }

        #region
        /// <summary>
        /// Upload handshake: device action complete switches receive on, the receive start reads
        /// the data, and request complete switches receive off.
        /// </summary>
        void H_UpLoad_M_DeviceActionComplete(object ActionEventArgs)
        {
            try
            {
                if (H_UpLoad_M != null)
                {
                    H_UpLoad_M.ReceiveONAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }
        /// <summary>
        /// Runs GetWeighingData_M on the thread that raised the event. That thread stays blocked
        /// for up to 3 s while the wait lasts.
        /// </summary>
        void H_UpLoad_M_ReceiveActionStart(object ActionEventArgs)
        {
            try
            {
                GetWeighingData_M();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }
        void H_UpLoad_M_RequestActionComplete(object ActionEventArgs)
        {
            try
            {
                if (H_UpLoad_M != null)
                {
                    H_UpLoad_M.ReceiveOFFAction();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }

        /// <summary>
        /// Nothing happens at receive completion. The request is released from the read handler
        /// instead.
        /// </summary>
        void H_UpLoad_M_ReceiveActionComplete(object ActionEventArgs)
        {

        }

        /// <summary>
        /// Set by FpUpLoad_M_ReadMixedDataComplete and polled by the wait loop in
        /// GetWeighingData_M. It is the only link between a read and its wait.
        /// </summary>
        bool isWeighingData_M = false;
        /// <summary>
        /// Starts a mixed read of the "GetWeighing_M" group and blocks until the reply has been
        /// handled or 3 s have passed. If the group is missing, the foreach throws and the
        /// exception is logged. No retry is scheduled then, because the catch skips the retry code.
        /// </summary>
        void GetWeighingData_M()
        {
            try
            {
                // Cleared before the read so that an earlier reply cannot end this wait.
                isWeighingData_M = false;
                Common.SystemClass.Group group = deviceService.listGroups.Where(n => n.Name == "GetWeighing_M").FirstOrDefault();
                // The address list is rebuilt from the configuration on every attempt, including
                // retries.
                string IO_Address = "";
                foreach (Common.SystemClass.Device listDevice in group.listDevices)
                {
                    // Builds a comma-separated address list. For example, A and B become "A,B",
                    // which is split again for the mixed read.
                    IO_Address += IO_Address == "" ? "" : ",";
                    IO_Address += listDevice.IO_Address;
                }
                // Command RW reads all listed addresses in one request. A group without devices
                // gives a single empty address after the split.
                FpUpLoad_M.ReadMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RW, IO_Address.Split(','));

                // The wait runs in a Task but is joined at once, so the caller stays blocked for
                // the whole wait. The using block disposes the finished task.
                using (System.Threading.Tasks.Task t = new System.Threading.Tasks.Task(() =>
                {
                    int i = 0;
                    // Waits up to 30 × 100 ms (3 s) for the read completion to set
                    // isWeighingData_M.
                    while (i * 100 < 3000)
                    {
                        // Returns as soon as the handler has set the flag, so the wait ends at
                        // most one 100 ms sleep after the reply has been handled.
                        if (isWeighingData_M)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                        i++;
                    }
                }))
                {
                    t.Start(); t.Wait();
                }
                // On timeout, the whole read is retried on a background worker. This repeats until
                // a reply arrives.
                if (!isWeighingData_M)
                {
                    // The retry runs on a worker thread, so this call returns. The retry clears
                    // the flag, issues a new read and waits again. A late reply to the earlier
                    // read that arrives during that wait is still accepted, because the flag is
                    // clear.
                    using (BackgroundWorker back = new BackgroundWorker())
                    {
                        back.DoWork += new DoWorkEventHandler((object send, DoWorkEventArgs args) =>
                        {
                            GetWeighingData_M();
                        });
                        back.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object send, RunWorkerCompletedEventArgs args) =>
                        {
                            // The worker is disposed once the retry attempt has finished.
                            back.Dispose();
                        });
                        back.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }

        /// <summary>
        /// Handles one mixed-read reply. It builds a ManualWeighingData from the address map, saves
        /// it, then releases the upload request. Unknown addresses are ignored, and a field whose
        /// address is missing from the reply keeps the default of ManualWeighingData.
        /// </summary>
        void FpUpLoad_M_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                double k = global::Common.Mtd.MeterDigits == 3 ? 1 : 10;
                // A failed read (no values) does not end the wait in GetWeighingData_M, so the read
                // is retried. Once one reply has been handled, a late reply to the same upload (the
                // wait timed out and read again) is dropped, so the manual record is not saved and
                // printed twice.
                if (isWeighingData_M || pointValue.Count == 0) return;
                // Set first so the waiting loop in GetWeighingData_M stops even if the parsing
                // below throws.
                isWeighingData_M = true;
                arrLog = new ArrayList();
                ManualWeighingData manualWeighingData = new ManualWeighingData();
                foreach (string item in pointValue.Keys)
                {
                    switch (item)
                    {
                        // Work-order id. SaveManualWeighingData uses it as the key to load the
                        // work order and its manual formula rows.
                        case "DD03720":
                            // The parses throw on a non-numeric reply. The exception is logged and
                            // the handshake is not released.
                            manualWeighingData.WorkOrderid = int.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString());
                            break;
                        // Current batch number of this upload, used both for the record and for
                        // the printed label.
                        case "D03722":
                            manualWeighingData.CurrentBatch = int.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString());
                            break;
                        case "D03723":
                            manualWeighingData.Batch = int.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString());
                            break;
                        // Weights use the MeterDigits factor. Example with k = 10: a converted
                        // 1234 becomes 123.4 here and 0.1234 in the stored record.
                        case "DD03724":
                            manualWeighingData.UpLoadWeighingData_1.WeightValue = double.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / k;
                            break;
                        case "DD03726":
                            manualWeighingData.UpLoadWeighingData_2.WeightValue = double.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / k;
                            break;
                        case "DD03728":
                            manualWeighingData.UpLoadWeighingData_3.WeightValue = double.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / k;
                            break;
                        case "DD03730":
                            manualWeighingData.UpLoadWeighingData_4.WeightValue = double.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / k;
                            break;
                        case "DD03732":
                            manualWeighingData.UpLoadWeighingData_5.WeightValue = double.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString()) / k;
                            break;
                        // Material ids of the five upload slots. SaveManualWeighingData keeps only
                        // ids above 0 that match a manual formula row.
                        case "DD03734":
                            manualWeighingData.UpLoadWeighingData_1.Materialid = int.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString());
                            break;
                        case "DD03736":
                            manualWeighingData.UpLoadWeighingData_2.Materialid = int.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString());
                            break;
                        case "DD03738":
                            manualWeighingData.UpLoadWeighingData_3.Materialid = int.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString());
                            break;
                        case "DD03740":
                            manualWeighingData.UpLoadWeighingData_4.Materialid = int.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString());
                            break;
                        case "DD03742":
                            manualWeighingData.UpLoadWeighingData_5.Materialid = int.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString());
                            break;
                        // A value of 1 marks the work order as finished and can stop the station
                        // in SaveManualWeighingData.
                        case "D02392":
                            manualWeighingData.WeighingEnd = int.Parse(Function.GetIns().Convert16To10(pointValue[item]).ToString());
                            break;
                    }
                }
                // Runs synchronously. Label printing and the database lookups finish, and the
                // record save is started, before the request is released below.
                SaveManualWeighingData(manualWeighingData);
                arrLog = new ArrayList();
                arrLog.Add("获取手工称上传资料确认信号(或复归) OFF ");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Middle);
                if (H_UpLoad_M != null)
                {
                    // Releases the upload request only after the data has been handed to
                    // SaveManualWeighingData.
                    H_UpLoad_M.GetRequestOFF();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }

        #endregion
        /// <summary>
        /// Adds nothing to the base start-up and only returns the base result.
        /// </summary>
        public override int SystemRun()
        {
            return base.SystemRun();
        }

        #region 下载
        /// <summary>
        /// Writes the newest queued formula to the controller. It sends six auto-channel value
        /// arrays, the Flag word and, when SysteSetting.IsHMIScale is set, the work-order, batch
        /// and manual-slot values. Every address is registered in listFormulas before the first
        /// write, so early completions always find their entry.
        /// </summary>
        protected override void On_DownLoadFormula()
        {
            try
            {
                // Converts weights to integer controller units, rounding down. Example: SetValue
                // 1.2345 becomes 12345 with 4 digits, or 1234 with 3.
                int multiple = global::Common.Mtd.MeterDigits == 3 ? 1000 : 10000;
                ScaleSchedulingNotify scaleEnd = null;
                // The newest queued entry is the one sent down. With an empty queue, empty lists
                // are written, so every value becomes zero and Flag becomes 0.
                if (qScaleSchedulingModels.Count > 0)
                {
                    scaleEnd = qScaleSchedulingModels.ElementAt(qScaleSchedulingModels.Count - 1);
                }
                else
                {
                    scaleEnd = new ScaleSchedulingNotify();
                    scaleEnd.listFormulaModels = new List<FormulaModel>();
                    scaleEnd.listOutsideFormulaModels = new List<FormulaModel>();
                }
                // Every address written below is registered as not yet confirmed. Write
                // completions tick them off, and the formula counts as loaded when none are left.
                listFormulas.Clear();
                // listFormulas has already been cleared at this point. A missing "Formula" group
                // therefore leaves it empty, and the exception is logged before anything is
                // written.
                Common.SystemClass.Group group = deviceService.listGroups.Where(n => n.Name == "Formula").FirstOrDefault();

                // This registration loop must use the same titles and IsHMIScale conditions as the
                // write loop. An entry that is registered but never written would never be
                // confirmed.
                foreach (Common.SystemClass.Device item in group.listDevices)
                {
                    // A title that is not listed here is not written below either, so it is never
                    // registered.
                    switch (item.Title)
                    {
                        case "SetValue":
                        case "Speed2":
                        case "Speed3":
                        case "Inch":
                        case "Drop":
                        case "Overproof":
                            listFormulas.Add(new WeighingModel()
                            {
                                IO_Address = item.IO_Address,
                                ISWeighing = false
                            });
                            break;
                        // Example, if each title appears once: with IsHMIScale set, twelve entries
                        // are registered (six auto arrays, work order, batch, three manual arrays
                        // and Flag); without it, seven.
                        case "WorkOrderNo":
                            if (SysteSetting.IsHMIScale)
                            {
                                listFormulas.Add(new WeighingModel()
                                {
                                    IO_Address = item.IO_Address,
                                    ISWeighing = false
                                });
                            }
                            break;
                        case "Batch":
                            if (SysteSetting.IsHMIScale)
                            {
                                listFormulas.Add(new WeighingModel()
                                {
                                    IO_Address = item.IO_Address,
                                    ISWeighing = false
                                });
                            }
                            break;
                        case "M_Set":
                            if (SysteSetting.IsHMIScale)
                            {
                                listFormulas.Add(new WeighingModel()
                                {
                                    IO_Address = item.IO_Address,
                                    ISWeighing = false
                                });
                            }
                            break;
                        case "M_Tolerance":
                            if (SysteSetting.IsHMIScale)
                            {
                                listFormulas.Add(new WeighingModel()
                                {
                                    IO_Address = item.IO_Address,
                                    ISWeighing = false
                                });
                            }
                            break;
                        case "M_M":
                            if (SysteSetting.IsHMIScale)
                            {
                                listFormulas.Add(new WeighingModel()
                                {
                                    IO_Address = item.IO_Address,
                                    ISWeighing = false
                                });
                            }
                            break;
                        case "Flag":
                            listFormulas.Add(new WeighingModel()
                            {
                                IO_Address = item.IO_Address,
                                ISWeighing = false
                            });
                            break;
                    }
                }
                // The second pass performs the writes in configuration order. Each write
                // completion arrives later through FpDownLoad_WriteSeriesDataComplete.
                foreach (Common.SystemClass.Device item in group.listDevices)
                {
                    switch (item.Title)
                    {
                        case "SetValue":
                            // One value per auto formula row, in list order. Example with multiple
                            // 10000: SetValue 0.25 gives Math.Floor(2500) = "2500". A product too
                            // large for int makes int.Parse throw, and the remaining titles are
                            // then not written.
                            string[] SetValue = scaleEnd.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.SetValue * multiple).ToString()).ToArray();
                            // Each value is turned into an 8-digit string by Convert10To16, and
                            // the array is written with command RC from the device address. The
                            // number of values follows the formula row count, while item.Length
                            // only appears in the log.
                            FpDownLoadSetValue.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RC, item.IO_Address, SetValue.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            arrLog = new ArrayList();
                            // The log line records the station, address, configured length, value
                            // count and the decimal values before conversion.
                            arrLog.Add(this.StationName + "  " + item.IO_Address + " 长度" + item.Length.ToString() + "    " + SetValue.Length.ToString() + "  值" + string.Join(",", SetValue) + "   Send");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ProLong);
                            break;
                        // Speed2, Speed3, Inch, Drop and Overproof follow the SetValue pattern,
                        // each with its own writer and log line.
                        case "Speed2":
                            string[] Speed2 = scaleEnd.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Speed2 * multiple).ToString()).ToArray();
                            FpDownLoadSpeed2.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RC, item.IO_Address, Speed2.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            arrLog = new ArrayList();
                            arrLog.Add(this.StationName + "  " + item.IO_Address + " 长度" + item.Length.ToString() + "    " + Speed2.Length.ToString() + "  值" + string.Join(",", Speed2) + "   Send");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ProLong);
                            break;
                        case "Speed3":
                            string[] Speed3 = scaleEnd.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Speed3 * multiple).ToString()).ToArray();
                            FpDownLoadSpeed3.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RC, item.IO_Address, Speed3.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            arrLog = new ArrayList();
                            arrLog.Add(this.StationName + "  " + item.IO_Address + " 长度" + item.Length.ToString() + "    " + Speed3.Length.ToString() + "  值" + string.Join(",", Speed3) + "   Send");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ProLong);
                            break;
                        case "Inch":
                            string[] Inch = scaleEnd.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Inch * multiple).ToString()).ToArray();
                            FpDownLoadInch.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RC, item.IO_Address, Inch.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            arrLog = new ArrayList();
                            arrLog.Add(this.StationName + "  " + item.IO_Address + " 长度" + item.Length.ToString() + "    " + Inch.Length.ToString() + "  值" + string.Join(",", Inch) + "   Send");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ProLong);
                            break;
                        case "Drop":
                            string[] Drop = scaleEnd.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Drop * multiple).ToString()).ToArray();
                            FpDownLoadDrop.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RC, item.IO_Address, Drop.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            arrLog = new ArrayList();
                            arrLog.Add(this.StationName + "  " + item.IO_Address + " 长度" + item.Length.ToString() + "    " + Drop.Length.ToString() + "  值" + string.Join(",", Drop) + "   Send");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ProLong);
                            break;
                        case "Overproof":
                            string[] Overproof = scaleEnd.listFormulaModels.Select(scaleEndFM => Math.Floor(scaleEndFM.Overproof * multiple).ToString()).ToArray();
                            FpDownLoadOverproof.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RC, item.IO_Address, Overproof.Select(v => Function.GetIns().Convert10To16(int.Parse(v), 8)).ToArray());
                            arrLog = new ArrayList();
                            arrLog.Add(this.StationName + "  " + item.IO_Address + " 长度" + item.Length.ToString() + "    " + Overproof.Length.ToString() + "  值" + string.Join(",", Overproof) + "   Send");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ProLong);
                            break;
                        case "WorkOrderNo":
                            if (SysteSetting.IsHMIScale)
                            {
                                // The work-order id is sent unscaled as one 8-digit value.
                                FpDownLoadWorkOrder.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RC, item.IO_Address,
                                   new string[] { Function.GetIns().Convert10To16(scaleEnd.WorkOrderid, 8) });
                            }
                            break;
                        case "Batch":
                            if (SysteSetting.IsHMIScale)
                            {
                                // When auto materials are present, the target batch written down
                                // equals the current batch; otherwise the work order's total batch
                                // count is used.
                                int TargetBatch = 0;
                                if (scaleEnd.listFormulaModels.Where(s => s.SetValue > 0).Count() > 0)
                                {
                                    TargetBatch = scaleEnd.CurrentBatch;
                                }
                                else
                                {
                                    TargetBatch = scaleEnd.Batch;
                                }
                                // Two 4-digit hex words are written: the current batch first, then
                                // the target batch.
                                FpDownLoadBatch.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RC, item.IO_Address,
                                   new string[] { Function.GetIns().Convert10To16(scaleEnd.CurrentBatch, 4), Function.GetIns().Convert10To16(TargetBatch, 4) });
                            }
                            break;
                        case "M_Set":
                            if (SysteSetting.IsHMIScale)
                            {
                                // The manual part always fills five 8-digit slots. Unused slots
                                // stay zero and materials beyond the fifth are not sent.
                                string[] M_Set = new string[] { "00000000", "00000000", "00000000", "00000000", "00000000" };
                                if (scaleEnd.listOutsideFormulaModels != null)
                                {
                                    // Only the first five manual rows are sent, in list order, and
                                    // the i < Length test drops the rest.
                                    for (int i = 0; i < scaleEnd.listOutsideFormulaModels.Count; i++)
                                    {
                                        if (i < M_Set.Length)
                                        {
                                            // Manual set values use the same multiple as the auto
                                            // values. Example with multiple 1000: 1.5 becomes 1500
                                            // before conversion.
                                            M_Set[i] = Function.GetIns().Convert10To16(int.Parse(Math.Floor(scaleEnd.listOutsideFormulaModels[i].SetValue * multiple).ToString()), 8);
                                        }
                                    }
                                }
                                FpDownLoadM_Set.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RC, item.IO_Address, M_Set);
                                arrLog = new ArrayList();
                                arrLog.Add(this.StationName + "  " + item.IO_Address + " 长度" + item.Length.ToString() + "    " + M_Set.Length.ToString() + "  值" + string.Join(",", M_Set) + "   Send");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ProLong);
                            }
                            break;
                        case "M_Tolerance":
                            if (SysteSetting.IsHMIScale)
                            {
                                string[] M_Tolerance = new string[] { "00000000", "00000000", "00000000", "00000000", "00000000" };
                                if (scaleEnd.listOutsideFormulaModels != null)
                                {
                                    for (int i = 0; i < scaleEnd.listOutsideFormulaModels.Count; i++)
                                    {
                                        if (i < M_Tolerance.Length)
                                        {
                                            M_Tolerance[i] = Function.GetIns().Convert10To16(int.Parse(Math.Floor(scaleEnd.listOutsideFormulaModels[i].Tolerance * multiple).ToString()), 8);
                                        }
                                    }
                                }
                                FpDownLoadM_Tolerance.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RC, item.IO_Address, M_Tolerance);
                                arrLog = new ArrayList();
                                arrLog.Add(this.StationName + "  " + item.IO_Address + " 长度" + item.Length.ToString() + "    " + M_Tolerance.Length.ToString() + "  值" + string.Join(",", M_Tolerance) + "   Send");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ProLong);
                            }
                            break;
                        case "M_M":
                            if (SysteSetting.IsHMIScale)
                            {
                                string[] M_M = new string[] { "00000000", "00000000", "00000000", "00000000", "00000000" };
                                if (scaleEnd.listOutsideFormulaModels != null)
                                {
                                    for (int i = 0; i < scaleEnd.listOutsideFormulaModels.Count; i++)
                                    {
                                        if (i < M_M.Length)
                                        {
                                            // Material ids are sent unscaled, in the same slot
                                            // order as M_Set and M_Tolerance.
                                            M_M[i] = Function.GetIns().Convert10To16(scaleEnd.listOutsideFormulaModels[i].Materialid, 8);
                                        }
                                    }
                                }
                                FpDownLoadM_M.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RC, item.IO_Address, M_M);
                                arrLog = new ArrayList();
                                arrLog.Add(this.StationName + "  " + item.IO_Address + " 长度" + item.Length.ToString() + "    " + M_M.Length.ToString() + "  值" + string.Join(",", M_M) + "   Send");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ProLong);
                            }
                            break;
                        case "Flag":
                            // Flag encodes what the batch contains: 3 means auto and manual
                            // materials, 2 auto only, 1 manual only, 0 neither. Here "auto" means
                            // at least one SetValue > 0.
                            int Flag = 2;
                            // Example: auto rows with SetValue 1.2 and 0 plus one manual row give
                            // Flag 3. No auto row above 0 and no manual row give 0.
                            if (scaleEnd.listFormulaModels.Where(s => s.SetValue > 0).Count() > 0)
                            {
                                if (scaleEnd.listOutsideFormulaModels.Count > 0)
                                {
                                    Flag = 3;
                                }
                                else
                                {
                                    Flag = 2;
                                }
                            }
                            else
                            {
                                if (scaleEnd.listOutsideFormulaModels.Count > 0)
                                {
                                    Flag = 1;
                                }
                                else
                                {
                                    Flag = 0;
                                }
                            }
                            // Flag is sent as one 4-digit value. It is the only write in this
                            // method that adds no log line.
                            FpDownLoadFlag.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RC, item.IO_Address, new string[] { Function.GetIns().Convert10To16(Flag, 4) });
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }
        /// <summary>
        /// Called for each completed download write. The branch below is taken when the formula at
        /// the head of listWorkCommandModels has no auto set value above 0, so a manual-only
        /// formula is confirmed here against the entries registered in On_DownLoadFormula.
        /// </summary>
        protected override void FpDownLoad_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Only a formula with no auto set value is confirmed here; all other formulas go
                // to the base handler.
                if (listWorkCommandModels.Count > 0 && listWorkCommandModels[0].listFormulaModels.Where(s => s.SetValue > 0).Count() == 0)
                {
                    arrLog = new ArrayList();
                    // The log lists every address and value echoed by the write.
                    foreach (string item in pointValue.Keys)
                    {
                        arrLog.Add(StationName + "  " + item + " " + pointValue[item]);
                    }
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ProLong);

                    // Each completion confirms the formula entry whose address equals the first
                    // written key.
                    WeighingModel weighingModel = listFormulas.Where(ia => ia.IO_Address == pointValue.Keys.First()).FirstOrDefault();
                    // A completion whose first address was never registered confirms nothing, and
                    // the formula stays unloaded until every registered address has reported. An
                    // empty reply makes First throw, which is logged.
                    if (weighingModel != null) { weighingModel.ISWeighing = true; }

                    // Once every address is confirmed, the work order gets state 2 and the
                    // download handshake is released.
                    if (listFormulas.Where(iw => iw.ISWeighing == false).Count() == 0)
                    {
                        // Example: seven registered entries need seven completions with distinct
                        // first addresses before this block runs.
                        isFormula = true;
                        try
                        {
                            if (listWorkCommandModels.Count > 0)
                            {
                                // The result is not used. A throwing update is logged, and the
                                // handshake is still released below.
                                bool wr = b_WorkOrder.UpdateWorkOrderState(listWorkCommandModels[0].WorkOrderNo, 2);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
                        }

                        // arrLog still holds the address lines added above, so they are written
                        // again together with this message.
                        arrLog.Add("配方下载完成 ");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Middle);
                        if (H_DownLoad != null)
                        {
                            // The download handshake is released only once every registered
                            // address has been confirmed.
                            H_DownLoad.GetRequestOFF();
                        }
                        UpdateEndEmptyQueue();
                        UpdateQueue();
                    }
                }
                else
                {
                    // Formulas with an auto set value, and any completion while
                    // listWorkCommandModels is empty, use the base confirmation.
                    base.FpDownLoad_WriteSeriesDataComplete(sender, pointValue);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }
        #endregion

        #region counting
        /// <summary>
        /// Handles the controller's upload of a finished auto batch. The oldest queue entry is
        /// recorded and printed, an idle entry is queued, the next metering state is chosen, and
        /// the controller is acknowledged. Any exception that reaches the outer catch, including
        /// one from Dequeue, skips WriteNextFlag, so no acknowledgement is sent.
        /// </summary>
        protected override void On_AutoUpLoad()
        {
            try
            {
                // arrLog keeps whatever the buffer already held. It is written out and replaced
                // only near the end of the method.
                arrLog.Add(StationName + "队列总数：" + qScaleSchedulingModels.Count);
                arrLog.Add(StationName + "*************************** "); ;
                // Takes the oldest scheduled batch. Its data is recorded, and then the queue is
                // refilled below.
                ScaleSchedulingNotify scaleModel = qScaleSchedulingModels.Dequeue();
                int CurrentBatch = 0;
                // Entries with isWeighing false, such as empty-barrel placeholders, are logged and
                // skipped with CurrentBatch left at 0. That 0 is the value passed to
                // WriteNextFlag.
                if (scaleModel.isWeighing)
                {
                    // CurrentBatch is taken only from an entry that was weighing.
                    CurrentBatch = scaleModel.CurrentBatch;
                    arrLog.Add("WorkCommandID     " + scaleModel.WorkOrderNo);
                    arrLog.Add("Batch     " + scaleModel.CurrentBatch);
                    // The log gets one line per auto channel, with its raw weighing value.
                    if (scaleModel.listFormulaModels != null)
                    {
                        foreach (FormulaModel item in scaleModel.listFormulaModels)
                        {
                            arrLog.Add(item.ChannelNo + "   " + item.WeighingValue);
                        }
                    }
                    //写入称量数据
                    if (scaleModel.WorkOrderNo != "")
                    {
                        try
                        {
                            // The batch record. Both record lists start empty, so the sums below
                            // work even when no rows are added.
                            WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel = new WorkOrderCompletionBarcodeModel();
                            workOrderCompletionBarcodeModel.listWeighingRecordModels = new List<WeighingRecordModel>();
                            workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels = new List<WeighingRecordModel>();
                            workOrderCompletionBarcodeModel.ProductNo = scaleModel.ProductNo;
                            workOrderCompletionBarcodeModel.WorkOrderNo = scaleModel.WorkOrderNo;
                            workOrderCompletionBarcodeModel.Batch = scaleModel.CurrentBatch;
                            workOrderCompletionBarcodeModel.FinishBatch = scaleModel.Batch;
                            // The operator is the user currently logged in.
                            workOrderCompletionBarcodeModel.OperatorID = UserAuthority.Common.Mtd.UserName;

                            // Barcode choice: with MES, the composed barcode is replaced by the
                            // MES lookup. Without MES, the printer's barcode is used when
                            // CreateBarcode is set, otherwise the composed one. Example of a
                            // composed barcode: work order "WO1", machine 2 and batch 7 give "WO1"
                            // + "2" + "0007" = "WO120007".
                            if (SysteSetting.MESExist)
                            {
                                // This composed barcode is kept only if the MES barcode lookup
                                // below throws.
                                workOrderCompletionBarcodeModel.Barcode = scaleModel.WorkOrderNo + SysteSetting.MachineID.ToString() + scaleModel.CurrentBatch.ToString("0000");
                                try
                                {
                                    workOrderCompletionBarcodeModel.Barcode = b_WeighingRecord.GetBarcode(SysteSetting.BU_Code + SysteSetting.MachineID.ToString(), "AWS_" + SysteSetting.MachineID.ToString());
                                }
                                catch (Exception ex)
                                {
                                    Log.GetIns().WriteErrorLog(ex, Log.LogType.Database);
                                }
                            }
                            else
                            {
                                if (SysteSetting.CreateBarcode)
                                {
                                    try
                                    {
                                        if (barcodePrinter != null)
                                        {
                                            workOrderCompletionBarcodeModel.Barcode = barcodePrinter.GetBarcode(SysteSetting.BU_Code, workOrderCompletionBarcodeModel);
                                        }
                                        else
                                        {
                                            // Placeholder barcode used when no printer object
                                            // exists or barcode generation throws.
                                            workOrderCompletionBarcodeModel.Barcode = "Test0000001";
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        workOrderCompletionBarcodeModel.Barcode = "Test0000001";
                                    }
                                }
                                else
                                {
                                    workOrderCompletionBarcodeModel.Barcode = scaleModel.WorkOrderNo + SysteSetting.MachineID.ToString() + scaleModel.CurrentBatch.ToString("0000");
                                }
                            }

                            #region 收集打印数据
                            // Manual rows are recorded at their set value with no error, because
                            // their real weights only arrive later through the manual upload.
                            if (scaleModel.listOutsideFormulaModels != null)
                            {
                                WeighingRecordModel model_4 = new WeighingRecordModel();
                                foreach (FormulaModel item in scaleModel.listOutsideFormulaModels)
                                {
                                    model_4 = new WeighingRecordModel();
                                    model_4.Batch = scaleModel.CurrentBatch;
                                    model_4.MaterialNo = item.MaterialNo;
                                    model_4.MaterialName = item.MaterialName;
                                    model_4.ChannelNo = item.ChannelNo;
                                    model_4.SetValue = item.SetValue;
                                    model_4.WeighingValue = item.SetValue;
                                    model_4.IsError = 0;
                                    model_4.ChannelNo_Sort = item.ChannelNo_Sort;
                                    workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Add(model_4);
                                }
                            }
                            if (scaleModel.listFormulaModels != null)
                            {
                                WeighingRecordModel model_4 = new WeighingRecordModel();
                                // Clean batch: the entry carries no alarm information at all.
                                if (scaleModel.listAlarmInformationModels == null || scaleModel.listAlarmInformationModels.Count == 0)
                                {
                                    workOrderCompletionBarcodeModel.AlarmType = 0;
                                    foreach (FormulaModel item in scaleModel.listFormulaModels)
                                    {
                                        // Channels that weighed nothing are left out of the
                                        // record.
                                        if (item.WeighingValue > 0)
                                        {
                                            model_4 = new WeighingRecordModel();
                                            model_4.Batch = scaleModel.CurrentBatch;
                                            model_4.MaterialNo = item.MaterialNo;
                                            model_4.MaterialName = item.MaterialName;
                                            model_4.ChannelNo = item.ChannelNo;
                                            model_4.SetValue = item.SetValue;
                                            model_4.WeighingValue = item.WeighingValue / 1000;
                                            model_4.IsError = 0;
                                            model_4.ChannelNo_Sort = item.ChannelNo_Sort;
                                            workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(model_4);
                                        }
                                    }
                                    // The barcode of a clean batch is published as the correct
                                    // one.
                                    RealTimeValue.RealTimeWeighing.CorrectBarcode = workOrderCompletionBarcodeModel.Barcode;
                                    // WeighingValue was divided by 1000 when the record was built,
                                    // so this multiplies it back. Example: raw 12500 gives 12.5 in
                                    // the record and 12500 here. Only channels with a positive
                                    // weight were added.
                                    double BatchWeight = workOrderCompletionBarcodeModel.listWeighingRecordModels == null ? 0 : (double)workOrderCompletionBarcodeModel.listWeighingRecordModels.Sum(w => w.WeighingValue) * 1000;
                                    // With manual materials in the batch, no label is printed
                                    // here. The label is printed when the manual scale uploads its
                                    // part, in SaveManualWeighingData.
                                    if (scaleModel.listOutsideFormulaModels == null || scaleModel.listOutsideFormulaModels.Count == 0)
                                    {
                                        if (barcodePrinter != null)
                                        {
                                            // On this path the label weight counts only the auto
                                            // channels, because a batch with manual rows does not
                                            // print here.
                                            barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleModel.CurrentBatch.ToString(),
                                             workOrderCompletionBarcodeModel.ProductNo, BatchWeight, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                                        }
                                    }
                                }
                                else
                                {
                                    // Only alarm types 2, 3 and 5 change the record. Any other
                                    // alarm list falls to the else branch and is treated like a
                                    // clean batch. When several types are present, the order 2,
                                    // then 3, then 5 decides which rule applies.
                                    if (scaleModel.listAlarmInformationModels.Where(at => at.AlarmType == 2 || at.AlarmType == 3 || at.AlarmType == 5).Count() > 0)
                                    {
                                        // AlarmValue holds the ChannelNo_Sort of the first alarm
                                        // of the chosen type, and the rules below compare each
                                        // channel's sort number against it.
                                        int AlarmValue = 0;
                                        if (scaleModel.listAlarmInformationModels.Where(at => at.AlarmType == 2).Count() > 0)//超检称错重称
                                        {
                                            // An alarm of type 2 is stored as record AlarmType 1.
                                            workOrderCompletionBarcodeModel.AlarmType = 1;
                                            // Only the first alarm of the chosen type sets
                                            // AlarmValue. Later alarms of the same type are
                                            // ignored for the split.
                                            AlarmValue = scaleModel.listAlarmInformationModels.Where(at => at.AlarmType == 2).FirstOrDefault().ChannelNo_Sort;
                                            foreach (FormulaModel item in scaleModel.listFormulaModels)
                                            {
                                                // On the alarm paths only channels with a set value
                                                // are recorded, while the clean path filters on the
                                                // measured weight.
                                                if (item.SetValue > 0)
                                                {
                                                    model_4 = new WeighingRecordModel();
                                                    model_4.Batch = scaleModel.CurrentBatch;
                                                    model_4.MaterialNo = item.MaterialNo;
                                                    model_4.MaterialName = item.MaterialName;
                                                    model_4.ChannelNo = item.ChannelNo;
                                                    model_4.ChannelNo_Sort = item.ChannelNo_Sort;
                                                    model_4.SetValue = item.SetValue;
                                                    // Over-tolerance rule. Channels after the alarmed
                                                    // one are recorded at SetValue with error 2, the
                                                    // alarmed channel itself gets error 1, and earlier
                                                    // channels keep their measured weight.
                                                    if (item.ChannelNo_Sort > AlarmValue)
                                                    {
                                                        // Example with AlarmValue 3: sort 1 and 2 keep their
                                                        // measured weights with error 0. Sort 3 gets error
                                                        // 1, and sort 4 and up are recorded at SetValue with
                                                        // error 2.
                                                        model_4.WeighingValue = item.SetValue;
                                                        model_4.IsError = 2;
                                                        model_4.PrintError = 2;
                                                    }
                                                    else if (item.ChannelNo_Sort == AlarmValue)
                                                    {
                                                        model_4.WeighingValue = item.WeighingValue / 1000;
                                                        model_4.IsError = 1;
                                                        model_4.PrintError = 1;
                                                    }
                                                    else
                                                    {
                                                        model_4.WeighingValue = item.WeighingValue / 1000;
                                                        model_4.IsError = 0;
                                                        model_4.PrintError = 0;
                                                    }
                                                    workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(model_4);
                                                }
                                            }
                                            // The error list holds at most three entries; the
                                            // oldest is dropped before adding.
                                            if (RealTimeValue.listWeighingErrorNotifys.Count >= 3)
                                            {
                                                RealTimeValue.listWeighingErrorNotifys.RemoveAt(0);
                                            }
                                            RealTimeValue.listWeighingErrorNotifys.Add(new WeighingErrorNotify()
                                            {
                                                ErrorBarcode = workOrderCompletionBarcodeModel.Barcode
                                            });
                                            // Auto and manual set values are both multiplied by
                                            // 1000. Example: auto 1.2 + 0.8 with manual 0.5 gives
                                            // 2500.
                                            double BatchWeight = workOrderCompletionBarcodeModel.listWeighingRecordModels == null ? 0 : (double)workOrderCompletionBarcodeModel.listWeighingRecordModels.Sum(w => w.SetValue) * 1000 +
                                                (double)(workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0 ? workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0);
                                            // The alarmed sort number is shown in brackets, for
                                            // example "[3]".
                                            workOrderCompletionBarcodeModel.AlarmStation = string.Format("[{0}]", AlarmValue);
                                            if (barcodePrinter != null)
                                            {
                                                barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleModel.CurrentBatch.ToString(),
                                                               workOrderCompletionBarcodeModel.ProductNo, BatchWeight, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                                                // On this path the normal label, the error label
                                                // and, when manual rows exist, the manual error
                                                // label are all printed, even for a batch with
                                                // manual materials.
                                                barcodePrinter.PrintErrorBarcode(workOrderCompletionBarcodeModel);
                                                if (workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0)
                                                {
                                                    barcodePrinter.PrintManualErrorBarcode(workOrderCompletionBarcodeModel);
                                                }
                                            }
                                        }
                                        else if (scaleModel.listAlarmInformationModels.Where(at => at.AlarmType == 3).Count() > 0)//欠差错重称
                                        {
                                            // An alarm of type 3 is stored as record AlarmType 2.
                                            workOrderCompletionBarcodeModel.AlarmType = 2;
                                            AlarmValue = scaleModel.listAlarmInformationModels.Where(at => at.AlarmType == 3).FirstOrDefault().ChannelNo_Sort;
                                            // The descending order is required. The "already has a
                                            // PrintError == 1 row" test for the odd sort number
                                            // just below the mark depends on the mark's own row
                                            // having been added first.
                                            foreach (FormulaModel item in scaleModel.listFormulaModels.OrderByDescending(cns => cns.ChannelNo_Sort))
                                            {
                                                if (item.SetValue > 0)
                                                {
                                                    model_4 = new WeighingRecordModel();
                                                    model_4.Batch = scaleModel.CurrentBatch;
                                                    model_4.MaterialNo = item.MaterialNo;
                                                    model_4.MaterialName = item.MaterialName;
                                                    model_4.ChannelNo = item.ChannelNo;
                                                    model_4.ChannelNo_Sort = item.ChannelNo_Sort;
                                                    model_4.SetValue = item.SetValue;
                                                    // Under-tolerance rule, walking channels from the
                                                    // highest sort number down. AlarmValue maps to sort
                                                    // number AlarmValue*2-2. Example for AlarmValue 3
                                                    // (mark 4): sort 5 and up are recorded at SetValue
                                                    // with error 2; sort 4 is error 1 and is added to
                                                    // AlarmStation; sort 2 and below are normal. Sort 3
                                                    // is error 1 only if no error-1 row exists yet.
                                                    // Because sort 4 is reached first, sort 3 ends up
                                                    // normal whenever sort 4 carries a set value.
                                                    if (item.ChannelNo_Sort > AlarmValue * 2 - 2)
                                                    {
                                                        model_4.WeighingValue = item.SetValue;
                                                        model_4.IsError = 2;
                                                        model_4.PrintError = 2;
                                                    }
                                                    else if (item.ChannelNo_Sort <= AlarmValue * 2 - 4)
                                                    {
                                                        // Rows at or below AlarmValue*2-4 keep their
                                                        // measured weight. With AlarmValue 3 that is sort 2
                                                        // and below.
                                                        model_4.WeighingValue = item.WeighingValue / 1000;
                                                        model_4.IsError = 0;
                                                        model_4.PrintError = 0;
                                                    }
                                                    else if (item.ChannelNo_Sort == AlarmValue * 2 - 2)
                                                    {
                                                        model_4.WeighingValue = item.WeighingValue / 1000;
                                                        model_4.IsError = 1;
                                                        model_4.PrintError = 1;
                                                        // Each error-1 row appends its own sort number, so
                                                        // AlarmStation can hold more than one bracket.
                                                        workOrderCompletionBarcodeModel.AlarmStation += string.Format("[{0}]", item.ChannelNo_Sort);
                                                    }
                                                    else if (workOrderCompletionBarcodeModel.listWeighingRecordModels.Where(pe => pe.PrintError == 1).Count() > 0)
                                                    {
                                                        // Sort AlarmValue*2-3 (3 when AlarmValue is 3) stays
                                                        // normal when an error-1 row was added before it.
                                                        model_4.WeighingValue = item.WeighingValue / 1000;
                                                        model_4.IsError = 0;
                                                        model_4.PrintError = 0;
                                                    }
                                                    else
                                                    {
                                                        // Otherwise that sort number becomes the error-1
                                                        // row. With AlarmValue 3 this happens when sort 4
                                                        // had no set value and so produced no row.
                                                        model_4.WeighingValue = item.WeighingValue / 1000;
                                                        model_4.IsError = 1;
                                                        model_4.PrintError = 1;
                                                        workOrderCompletionBarcodeModel.AlarmStation += string.Format("[{0}]", item.ChannelNo_Sort);
                                                    }
                                                    workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(model_4);
                                                }
                                            }
                                            if (RealTimeValue.listWeighingErrorNotifys.Count >= 3)
                                            {
                                                RealTimeValue.listWeighingErrorNotifys.RemoveAt(0);
                                            }
                                            RealTimeValue.listWeighingErrorNotifys.Add(new WeighingErrorNotify()
                                            {
                                                ErrorBarcode = workOrderCompletionBarcodeModel.Barcode
                                            });
                                            // As on the type 2 path, the label weight is the sum
                                            // of the set values, auto and manual, not of the
                                            // measured weights.
                                            double BatchWeight = workOrderCompletionBarcodeModel.listWeighingRecordModels == null ? 0 : (double)workOrderCompletionBarcodeModel.listWeighingRecordModels.Sum(w => w.SetValue) * 1000 +
                                               (double)(workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0 ? workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0);
                                            if (barcodePrinter != null)
                                            {
                                                barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleModel.CurrentBatch.ToString(),
                                                                   workOrderCompletionBarcodeModel.ProductNo, BatchWeight, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                                                barcodePrinter.PrintErrorBarcode(workOrderCompletionBarcodeModel);
                                                if (workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0)
                                                {
                                                    barcodePrinter.PrintManualErrorBarcode(workOrderCompletionBarcodeModel);
                                                }
                                            }
                                        }
                                        else if (scaleModel.listAlarmInformationModels.Where(at => at.AlarmType == 5).Count() > 0)//入库差错报警
                                        {
                                            // A type 5 alarm keeps record AlarmType 0, even though
                                            // some rows are marked with error 2.
                                            workOrderCompletionBarcodeModel.AlarmType = 0;
                                            AlarmValue = scaleModel.listAlarmInformationModels.Where(at => at.AlarmType == 5).FirstOrDefault().ChannelNo_Sort;
                                            foreach (FormulaModel item in scaleModel.listFormulaModels)
                                            {
                                                if (item.SetValue > 0)
                                                {
                                                    model_4 = new WeighingRecordModel();
                                                    model_4.Batch = scaleModel.CurrentBatch;
                                                    model_4.MaterialNo = item.MaterialNo;
                                                    model_4.MaterialName = item.MaterialName;
                                                    model_4.ChannelNo = item.ChannelNo;
                                                    model_4.ChannelNo_Sort = item.ChannelNo_Sort;
                                                    model_4.SetValue = item.SetValue;
                                                    // Storage-error rule. Every channel with sort >=
                                                    // AlarmValue*2-1 is recorded at its SetValue with
                                                    // error 2; lower ones keep the measured weight.
                                                    // Example: AlarmValue 3 flags sort 5 and above.
                                                    if (item.ChannelNo_Sort >= AlarmValue * 2 - 1)
                                                    {
                                                        // Example with AlarmValue 2: sort 3 and up are
                                                        // recorded at SetValue with error 2, while sort 1
                                                        // and 2 keep their measured weights.
                                                        model_4.WeighingValue = item.SetValue;
                                                        model_4.IsError = 2;
                                                        model_4.PrintError = 2;
                                                    }
                                                    else
                                                    {
                                                        model_4.WeighingValue = item.WeighingValue / 1000;
                                                        model_4.IsError = 0;
                                                        model_4.PrintError = 0;
                                                    }
                                                    workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(model_4);
                                                }
                                            }
                                            if (RealTimeValue.listWeighingErrorNotifys.Count >= 3)
                                            {
                                                RealTimeValue.listWeighingErrorNotifys.RemoveAt(0);
                                            }
                                            RealTimeValue.listWeighingErrorNotifys.Add(new WeighingErrorNotify()
                                            {
                                                ErrorBarcode = workOrderCompletionBarcodeModel.Barcode
                                            });
                                            double BatchWeight = workOrderCompletionBarcodeModel.listWeighingRecordModels == null ? 0 : (double)workOrderCompletionBarcodeModel.listWeighingRecordModels.Sum(w => w.SetValue) * 1000 +
                                                (double)(workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0 ? workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0);
                                            // Same rule as the clean path: the storage-error
                                            // labels are only printed when the batch has no manual
                                            // materials.
                                            if (scaleModel.listOutsideFormulaModels == null || scaleModel.listOutsideFormulaModels.Count == 0)
                                            {
                                                if (barcodePrinter != null)
                                                {
                                                    barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleModel.CurrentBatch.ToString(),
                                                                   workOrderCompletionBarcodeModel.ProductNo, BatchWeight, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                                                    barcodePrinter.PrintErrorBarcode(workOrderCompletionBarcodeModel);
                                                    if (workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0)
                                                    {
                                                        barcodePrinter.PrintManualErrorBarcode(workOrderCompletionBarcodeModel);
                                                    }
                                                }
                                            }
                                        }
                                        // After any alarm of type 2, 3 or 5, no barcode is
                                        // reported as correct.
                                        RealTimeValue.RealTimeWeighing.CorrectBarcode = "";
                                    }
                                    else
                                    {
                                        // Alarm types other than 2, 3 and 5 produce a clean
                                        // record: AlarmType 0 and measured weights only.
                                        workOrderCompletionBarcodeModel.AlarmType = 0;
                                        foreach (FormulaModel item in scaleModel.listFormulaModels)
                                        {
                                            if (item.WeighingValue > 0)
                                            {
                                                model_4 = new WeighingRecordModel();
                                                model_4.Batch = scaleModel.CurrentBatch;
                                                model_4.MaterialNo = item.MaterialNo;
                                                model_4.MaterialName = item.MaterialName;
                                                model_4.ChannelNo = item.ChannelNo;
                                                model_4.SetValue = item.SetValue;
                                                model_4.WeighingValue = item.WeighingValue / 1000;
                                                model_4.IsError = 0;
                                                model_4.ChannelNo_Sort = item.ChannelNo_Sort;
                                                workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(model_4);
                                            }

                                        }
                                        // As on the path without alarms, this barcode is published
                                        // as the correct one.
                                        RealTimeValue.RealTimeWeighing.CorrectBarcode = workOrderCompletionBarcodeModel.Barcode;
                                        // Auto weights and manual set values are both scaled by
                                        // 1000.
                                        double BatchWeight = workOrderCompletionBarcodeModel.listWeighingRecordModels == null ? 0 : (double)workOrderCompletionBarcodeModel.listWeighingRecordModels.Sum(w => w.WeighingValue) * 1000 +
                                            (double)(workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count > 0 ? workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum(st => st.SetValue) * 1000 : 0);
                                        // As on the clean path, a label is printed here only when
                                        // there are no manual rows. Otherwise
                                        // SaveManualWeighingData prints it.
                                        if (scaleModel.listOutsideFormulaModels == null || scaleModel.listOutsideFormulaModels.Count == 0)
                                        {
                                            if (barcodePrinter != null)
                                            {
                                                barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleModel.CurrentBatch.ToString(),
                                                               workOrderCompletionBarcodeModel.ProductNo, BatchWeight, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                                            }
                                        }
                                    }
                                }
                                #endregion
                            }
                            // isComplete is copied from the queue entry before AddWeighingRecord
                            // takes the record.
                            workOrderCompletionBarcodeModel.isComplete = scaleModel.isComplete;
                            AddWeighingRecord(workOrderCompletionBarcodeModel);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Database);
                        }
                    }
                    else
                    {
                        // A finished batch without a work order number clears the shown weighing
                        // errors.
                        RealTimeValue.listWeighingErrorNotifys.Clear();
                    }
                }
                arrLog.Add(StationName + "*************************** ");
                arrLog.Add(StationName + "刷新"); ;
                // The queue is refreshed once here, after the dequeue, and again at the end, after
                // the next formula is chosen.
                UpdateQueue();
                // A fresh idle placeholder is queued after each upload. The branches below may
                // mark it as an empty barrel.
                ScaleModel = new ScaleSchedulingNotify();
                // The idle entry is queued whether or not the dequeued entry was weighing.
                ScaleModel.isWeighing = false;
                ScaleModel.listFormulaModels = new List<FormulaModel>();
                ScaleModel.listOutsideFormulaModels = new List<FormulaModel>();
                // It is enqueued before the next-formula decision, so the branches below can still
                // mark it through ScaleModel.isEmptyBarrel.
                qScaleSchedulingModels.Enqueue(ScaleModel);
                UpdateEndEmptyQueue();
                //获取可用的下一个配方
                if (listWorkCommandModels == null || listWorkCommandModels.Count == 0)
                {
                    // A new formula is fetched only after an empty barrel or a weighing without a
                    // barrel. Any other state first sends an empty barrel.
                    if (meteringControl == MeteringControl.EmptyBarrel || meteringControl == MeteringControl.SameMeasurement)//上个配方为进空桶/无称量记录
                    {
                        // isGetData reports whether GetFormulaDetail loaded a formula into
                        // listWorkCommandModels.
                        bool isGetData = false;
                        // Without continuous production, isGetData stays false and the station
                        // stops or waits.
                        if (SysteSetting.ContinuousProduction)
                        {
                            isGetData = GetFormulaDetail();
                        }
                        if (isGetData)
                        {
                            // The first loaded formula decides the path. Any auto set value above
                            // 0 queues an auto batch. Manual-only rows, or no set values at all,
                            // stop or hold the station.
                            if (listWorkCommandModels[0].listFormulaModels.Where(s => s.SetValue > 0).Count() > 0)
                            {
                                #region 非进空桶
                                // For jump work orders, the same order is not started again while
                                // it is still queued or was just weighed. The loaded list is
                                // dropped instead.
                                if (listWorkCommandModels[0].IsJump)
                                {
                                    // A jump order already present anywhere in the queue is not
                                    // queued again.
                                    if (qScaleSchedulingModels.Where(won => won.WorkOrderNo == listWorkCommandModels[0].WorkOrderNo).Count() > 0)//查询是否有已称量的工单信息
                                    {
                                        listWorkCommandModels.Clear();
                                        meteringControl = MeteringControl.SameMeasurement;
                                    }
                                    else
                                    {
                                        // It is also skipped when the dequeued entry has just
                                        // weighed the same work order.
                                        if (scaleModel.WorkOrderNo == listWorkCommandModels[0].WorkOrderNo)
                                        {

                                            listWorkCommandModels.Clear();
                                            meteringControl = MeteringControl.SameMeasurement;
                                        }
                                        else
                                        {
                                            // UpdateEndQueue queues the loaded formula. Its result
                                            // is not used.
                                            bool Barrelbi = UpdateEndQueue();
                                            meteringControl = MeteringControl.DifferentMeasurementInBarrel;
                                        }
                                    }
                                }
                                else
                                {
                                    bool Barrelwj = UpdateEndQueue();
                                    meteringControl = MeteringControl.DifferentMeasurementInBarrel;
                                }
                                #endregion
                            }
                            else if (listWorkCommandModels[0].listOutsideFormulaModels.Where(s => s.SetValue > 0).Count() > 0)//手工称
                            {
                                // A manual-only formula is not queued on this path. The list is
                                // cleared so that a later upload decides again.
                                listWorkCommandModels.Clear();
                                // The station stops only when no queued entry is weighing or
                                // waiting for an empty barrel.
                                if (qScaleSchedulingModels.Where(w => w.isWeighing == true || w.isEmptyBarrel == true).Count() == 0)
                                {
                                    #region 停止称量
                                    // Stopping writes the ready signal "0", clears the Ready flag
                                    // and sets the UI state to IDLE. The same three steps appear
                                    // in every stop branch and in SaveManualWeighingData.
                                    this.WriteSysteReady("0");
                                    MachineRealTime.Ready = false;
                                    // MState is bound to the UI, so it is changed on the
                                    // dispatcher thread of the button.
                                    btnStart.Dispatcher.Invoke(new Action(() =>
                                    {
                                        MState = StateMachine.IDLE;
                                    }));
                                    // MeasurementEnd is not one of the two states that fetch a
                                    // formula, so the next upload with an empty list queues an
                                    // empty barrel first.
                                    meteringControl = MeteringControl.MeasurementEnd;
                                    #endregion
                                }
                                else
                                {
                                    // An entry is still weighing or waiting, so the station keeps
                                    // running and the next upload tries to fetch again.
                                    meteringControl = MeteringControl.SameMeasurement;
                                }
                            }
                            else
                            {
                                #region 停止称量
                                listWorkCommandModels.Clear();
                                if (qScaleSchedulingModels.Where(w => w.isWeighing == true || w.isEmptyBarrel == true).Count() == 0)
                                {
                                    this.WriteSysteReady("0");
                                    MachineRealTime.Ready = false;
                                    btnStart.Dispatcher.Invoke(new Action(() =>
                                    {
                                        MState = StateMachine.IDLE;
                                    }));
                                    meteringControl = MeteringControl.MeasurementEnd;
                                }
                                #endregion
                                else
                                {
                                    meteringControl = MeteringControl.SameMeasurement;
                                }
                            }
                        }
                        else
                        {
                            // No formula was loaded, either because none was found or because
                            // continuous production is off. The station stops when nothing is
                            // pending and otherwise waits for the next upload.
                            if (qScaleSchedulingModels.Where(w => w.isWeighing == true || w.isEmptyBarrel == true).Count() == 0)
                            {
                                #region 停止称量
                                this.WriteSysteReady("0");
                                MachineRealTime.Ready = false;
                                btnStart.Dispatcher.Invoke(new Action(() =>
                                {
                                    MState = StateMachine.IDLE;
                                }));
                                meteringControl = MeteringControl.MeasurementEnd;
                                #endregion
                            }
                            else
                            {
                                meteringControl = MeteringControl.SameMeasurement;
                            }
                        }
                    }
                    else
                    {
                        // From any other state an empty barrel is sent first. The next upload then
                        // tries to fetch a formula, because the state is EmptyBarrel.
                        meteringControl = MeteringControl.EmptyBarrel;
                        ScaleModel.isEmptyBarrel = true;
                    }
                }
                else//进有工单的配方
                {
                    // More batches remain. The counter is advanced here, before the next formula
                    // is sent down.
                    if (listWorkCommandModels[0].CurrentBatch < listWorkCommandModels[0].Batch)//进桶并未结束
                    {
                        // Example: CurrentBatch 4 of 5 becomes 5 and the formula is queued. At the
                        // next upload, 5 >= 5 sends an empty barrel and clears the list.
                        listWorkCommandModels[0].CurrentBatch++;
                        if (listWorkCommandModels[0].UpdateFormula)//更新配方
                        {
                            // If reloading the formula fails, an empty barrel goes in and no
                            // formula is queued.
                            bool isSuccess = UpdateFormulaDetail(listWorkCommandModels[0].WorkOrderNo);
                            // On failure UpdateFormula stays true, so the next upload advances the
                            // batch again and retries the reload.
                            if (isSuccess)
                            {
                                listWorkCommandModels[0].UpdateFormula = false;
                                bool Barrelgx = UpdateEndQueue();
                                meteringControl = MeteringControl.DifferentMeasurementInBarrel;
                            }
                            else
                            {
                                meteringControl = MeteringControl.EmptyBarrel;
                                ScaleModel.isEmptyBarrel = true;
                            }
                        }
                        else if (listWorkCommandModels[0].ISFailureBarrel && meteringControl == MeteringControl.DifferentMeasurementInBarrel)//不同配方进桶，进桶中断
                        {
                            // A failed barrel entry after a formula change is queued again as a
                            // different-formula entry.
                            arrLog.Add("进桶失败重新进桶");
                            bool Barrelc = UpdateEndQueue();
                            meteringControl = MeteringControl.DifferentMeasurementInBarrel;
                        }
                        else
                        {
                            // Otherwise the same formula is queued again for the next batch.
                            bool Barrelc = UpdateEndQueue();
                            meteringControl = MeteringControl.SameMeasurementInBarrel;
                        }
                        // The failure flag is consumed on every path of this branch.
                        listWorkCommandModels[0].ISFailureBarrel = false;
                    }
                    else if (listWorkCommandModels[0].CurrentBatch >= listWorkCommandModels[0].Batch)//进桶结束
                    {
                        #region 进空桶
                        // All batches are done. An empty barrel follows and the list is cleared,
                        // so the next upload fetches a new formula from the EmptyBarrel state.
                        meteringControl = MeteringControl.EmptyBarrel;
                        ScaleModel.isEmptyBarrel = true;
                        listWorkCommandModels.Clear();
                        #endregion
                    }
                    else
                    {
                        #region 进空桶
                        meteringControl = MeteringControl.EmptyBarrel;
                        ScaleModel.isEmptyBarrel = true;
                        listWorkCommandModels.Clear();
                        #endregion
                    }
                }
                string sDescription = "下次称量状态:";
                // The state is described only for the log, and sDescription is used nowhere else.
                switch (meteringControl)
                {
                    case MeteringControl.MeteringDefault:
                        sDescription += "初始状态";
                        break;
                    case MeteringControl.SameMeasurementInBarrel:
                        sDescription += "相同配方进桶";
                        break;
                    case MeteringControl.DifferentMeasurementInBarrel:
                        sDescription += "不同配方进桶";
                        break;
                    case MeteringControl.EmptyBarrel:
                        sDescription += "进空桶";
                        break;
                    case MeteringControl.SameMeasurement:
                        sDescription += "相同配方不进桶";
                        break;
                    case MeteringControl.MeasurementEnd:
                        sDescription += "计量结束";
                        break;
                }
                arrLog.Add(sDescription);
                // Logs how many formulas remain loaded after the decision.
                arrLog.Add("配方个数" + listWorkCommandModels.Count);
                arrLog.Add(StationName + "刷新"); ;
                // Second refresh, after the next formula has been queued.
                UpdateQueue();
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.ProLong);
                //应答，获取上传称料数据
                arrLog = new ArrayList();
                arrLog.Add("获取上传资料完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Middle);
                // Acknowledges the upload to the controller with the batch just recorded, or 0 if
                // none was.
                WriteNextFlag(CurrentBatch);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }

        /// <summary>
        /// Saves a manual-scale record on a worker thread, so the read-handler thread does not wait
        /// for the database. ExistAuto goes to the business layer and also decides the state update
        /// below.
        /// </summary>
        private void AddWeighingRecordMS(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel, bool ExistAuto)
        {
            try
            {
                BackgroundWorker back = new BackgroundWorker();
                back.DoWork += new DoWorkEventHandler((object send, DoWorkEventArgs args) =>
                {
                    try
                    {
                        // Errors are logged inside the worker, so RunWorkerCompleted still runs
                        // and may update the work-order state even when the save failed.
                        bool addRecord = b_WeighingRecord.AddWeighingRecordMS(workOrderCompletionBarcodeModel, ExistAuto);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
                    }
                });
                back.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object send, RunWorkerCompletedEventArgs args) =>
                {
                    // A mixed batch, with auto materials, leaves the work-order state alone; only
                    // a manual-only batch updates it. State 3 is used when the order is complete,
                    // otherwise 1.
                    if (!ExistAuto && workOrderCompletionBarcodeModel.FinishBatch <= workOrderCompletionBarcodeModel.Batch)
                    {
                        // Example: FinishBatch 10 with Batch 10 updates the state, while Batch 9
                        // leaves it. The queue is refreshed only after an update.
                        bool updateWorkOrder = b_WorkOrder.UpdateWorkOrderState(workOrderCompletionBarcodeModel.WorkOrderNo, workOrderCompletionBarcodeModel.isComplete ? 3 : 1);
                        UpdateQueue();
                    }
                    // The worker disposes of itself once done, because nothing else holds a
                    // reference to it.
                    back.Dispose();
                });
                back.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }
        #endregion

        /// <summary>
        /// Turns one manual upload into a weighing record. It loads the work order's formula rows
        /// by id, keeps the rows without a channel and matches the five uploaded slots to them by
        /// material id. It then picks the barcode, prints the label and starts the save. A
        /// WeighingEnd of 1 may also stop the station.
        /// </summary>
        void SaveManualWeighingData(ManualWeighingData manualWeighingData)
        {
            try
            {
                DataSet ds = b_WorkOrder.GetWorkOrderid(manualWeighingData.WorkOrderid);
                // A null DataSet or one with no tables is logged as an unknown work order, and
                // nothing is printed or saved.
                if (ds != null && ds.Tables.Count > 0)
                {
                    List<FormulaModel> listFormula = chFormulaModel.ConvertToList(ds.Tables[0]);

                    // Rows are grouped per work order and batch. workCommandModel ends up holding
                    // the last group only.
                    var listGroupsFormula = listFormula.GroupBy(w => new { w.WorkOrderNo, w.ProductNo, w.Batch,
                          w.OrderState, w.IsJump, w.Sort, w.DenseRank, w.CurrentBatch }).ToList();
                    FormulaModel model;
                    WorkCommandModel workCommandModel = null;
                    // ExistAuto is recomputed for each group, so, like workCommandModel, it ends
                    // up describing the last group.
                    bool ExistAuto = false;
                    foreach (var listGroupsItem in listGroupsFormula)
                    {
                        #region 获取工单制动物料
                        workCommandModel = new WorkCommandModel();
                        workCommandModel.listFormulaModels = new List<FormulaModel>();
                        workCommandModel.listOutsideFormulaModels = new List<FormulaModel>();
                        // These fields come from the group key, so they are the same for every row
                        // in the group.
                        workCommandModel.WorkOrderNo = listGroupsItem.Key.WorkOrderNo;
                        workCommandModel.Batch = listGroupsItem.Key.Batch;
                        workCommandModel.ProductNo = listGroupsItem.Key.ProductNo;
                        workCommandModel.OrderState = listGroupsItem.Key.OrderState;
                        workCommandModel.IsJump = listGroupsItem.Key.IsJump;
                        workCommandModel.DenseRank = listGroupsItem.Key.DenseRank;
                        // isComplete is set here, but the record's isComplete is taken from
                        // WeighingEnd below.
                        workCommandModel.isComplete = true;
                        workCommandModel.CurrentBatch = listGroupsItem.Key.CurrentBatch;
                        workCommandModel.UpdateFormula = false;
                        List<FormulaModel> listFormulaModels = listGroupsItem.ToList();
                        //混合计量判断
                        ExistAuto = listFormulaModels.Count(cn => !string.IsNullOrWhiteSpace(cn.ChannelNo)) > 0;
                        // Only rows without a channel belong to the manual scale.
                        foreach (FormulaModel item in listFormulaModels.Where(cn => cn.ChannelNo == "" || cn.ChannelNo == null))
                        {
                            // A new FormulaModel is filled field by field from the row. Fields not
                            // copied here keep their defaults.
                            model = new FormulaModel();

                            model.Materialid = item.Materialid;
                            model.WorkOrderNo = item.WorkOrderNo;
                            model.Batch = item.Batch;
                            model.ChannelNo = item.ChannelNo;
                            model.MaterialNo = item.MaterialNo;
                            model.MaterialName = item.MaterialName;
                            model.DenseRank = item.DenseRank;
                            model.Drop = item.Drop;
                            model.Flag = item.Flag;
                            model.Inch = item.Inch;
                            model.OrderState = item.OrderState;
                            model.Overproof = item.Overproof;
                            model.ProductNo = item.ProductNo;
                            model.SetValue = item.SetValue;
                            model.Sort = item.Sort;
                            model.Speed2 = item.Speed2;
                            model.Speed3 = item.Speed3;

                            workCommandModel.listOutsideFormulaModels.Add(model);
                        }
                    }

                    #endregion

                    #region 保存数据
                    // workCommandModel is still null when the first table had no rows, and then
                    // nothing is printed or saved and no log line is written.
                    if (workCommandModel != null && workCommandModel.listOutsideFormulaModels != null)
                    {
                        #region 打印Barcode
                        WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel = new WorkOrderCompletionBarcodeModel();
                        workOrderCompletionBarcodeModel.listWeighingRecordModels = new List<WeighingRecordModel>();
                        workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels = new List<WeighingRecordModel>();
                        workOrderCompletionBarcodeModel.ProductNo = workCommandModel.ProductNo;
                        workOrderCompletionBarcodeModel.WorkOrderNo = workCommandModel.WorkOrderNo;
                        // Batch comes from the upload, while FinishBatch is the work order's total
                        // batch count from the database.
                        workOrderCompletionBarcodeModel.Batch = manualWeighingData.CurrentBatch;
                        workOrderCompletionBarcodeModel.FinishBatch = workCommandModel.Batch;
                        // Only 1 marks the record complete. Any other value leaves isComplete at
                        // its default.
                        if (manualWeighingData.WeighingEnd == 1)
                        {
                            workOrderCompletionBarcodeModel.isComplete = true;
                        }
                        FormulaModel re;
                        // model_5 is replaced for each matched slot, so every added record is a
                        // separate object.
                        WeighingRecordModel model_5 = new WeighingRecordModel();
                        // Each of the five upload slots is used only if its material id is above 0
                        // and matches a manual formula row. Other slots are dropped.
                        if (manualWeighingData.UpLoadWeighingData_1.Materialid > 0)
                        {
                            // If two slots carry the same material id, both match the same formula
                            // row and two records are added.
                            re = workCommandModel.listOutsideFormulaModels.Where(m => m.Materialid == manualWeighingData.UpLoadWeighingData_1.Materialid).FirstOrDefault();

                            if (re != null)
                            {
                                model_5 = new WeighingRecordModel();
                                model_5.Batch = manualWeighingData.CurrentBatch;
                                model_5.MaterialNo = re.MaterialNo;
                                model_5.MaterialName = re.MaterialName;
                                model_5.ChannelNo = re.ChannelNo;
                                model_5.SetValue = re.SetValue;
                                // Uploaded weight is divided by 1000 into the record; the sum
                                // below multiplies it back for the label.
                                model_5.WeighingValue = (decimal)manualWeighingData.UpLoadWeighingData_1.WeightValue / 1000;
                                model_5.IsError = 0;
                                model_5.ChannelNo_Sort = 0;
                                workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Add(model_5);
                            }
                        }
                        if (manualWeighingData.UpLoadWeighingData_2.Materialid > 0)
                        {
                            re = workCommandModel.listOutsideFormulaModels.Where(m => m.Materialid == manualWeighingData.UpLoadWeighingData_2.Materialid).FirstOrDefault();

                            if (re != null)
                            {
                                model_5 = new WeighingRecordModel();
                                model_5.Batch = manualWeighingData.CurrentBatch;
                                model_5.MaterialNo = re.MaterialNo;
                                model_5.MaterialName = re.MaterialName;
                                model_5.ChannelNo = re.ChannelNo;
                                model_5.SetValue = re.SetValue;
                                model_5.WeighingValue = (decimal)manualWeighingData.UpLoadWeighingData_2.WeightValue / 1000;
                                model_5.IsError = 0;
                                model_5.ChannelNo_Sort = 0;
                                workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Add(model_5);
                            }
                        }
                        if (manualWeighingData.UpLoadWeighingData_3.Materialid > 0)
                        {
                            re = workCommandModel.listOutsideFormulaModels.Where(m => m.Materialid == manualWeighingData.UpLoadWeighingData_3.Materialid).FirstOrDefault();

                            if (re != null)
                            {
                                model_5 = new WeighingRecordModel();
                                model_5.Batch = manualWeighingData.CurrentBatch;
                                model_5.MaterialNo = re.MaterialNo;
                                model_5.MaterialName = re.MaterialName;
                                model_5.ChannelNo = re.ChannelNo;
                                model_5.SetValue = re.SetValue;
                                model_5.WeighingValue = (decimal)manualWeighingData.UpLoadWeighingData_3.WeightValue / 1000;
                                model_5.IsError = 0;
                                model_5.ChannelNo_Sort = 0;
                                workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Add(model_5);
                            }
                        }
                        if (manualWeighingData.UpLoadWeighingData_4.Materialid > 0)
                        {
                            re = workCommandModel.listOutsideFormulaModels.Where(m => m.Materialid == manualWeighingData.UpLoadWeighingData_4.Materialid).FirstOrDefault();

                            if (re != null)
                            {
                                model_5 = new WeighingRecordModel();
                                model_5.Batch = manualWeighingData.CurrentBatch;
                                model_5.MaterialNo = re.MaterialNo;
                                model_5.MaterialName = re.MaterialName;
                                model_5.ChannelNo = re.ChannelNo;
                                model_5.SetValue = re.SetValue;
                                model_5.WeighingValue = (decimal)manualWeighingData.UpLoadWeighingData_4.WeightValue / 1000;
                                model_5.IsError = 0;
                                model_5.ChannelNo_Sort = 0;
                                workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Add(model_5);
                            }
                        }
                        if (manualWeighingData.UpLoadWeighingData_5.Materialid > 0)
                        {
                            re = workCommandModel.listOutsideFormulaModels.Where(m => m.Materialid == manualWeighingData.UpLoadWeighingData_5.Materialid).FirstOrDefault();

                            if (re != null)
                            {
                                model_5 = new WeighingRecordModel();
                                model_5.Batch = manualWeighingData.CurrentBatch;
                                model_5.MaterialNo = re.MaterialNo;
                                model_5.MaterialName = re.MaterialName;
                                model_5.ChannelNo = re.ChannelNo;
                                model_5.SetValue = re.SetValue;
                                model_5.WeighingValue = (decimal)manualWeighingData.UpLoadWeighingData_5.WeightValue / 1000;
                                model_5.IsError = 0;
                                model_5.ChannelNo_Sort = 0;
                                workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Add(model_5);
                            }
                        }
                        // Sum of the manual weights, scaled back by 1000. Example: upload weights
                        // 123.4 and 50 become 0.1234 and 0.05 in the records and 173.4 here.
                        double BatchWeight = workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels == null ? 0 : (double)workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum(w => w.WeighingValue) * 1000;
                        double AutoWeight = 0;
                        if (ExistAuto)
                        {
                            try
                            {
                                // For a mixed batch, the barcode and weight come from the stored
                                // auto record. The label then shows the auto plus the manual
                                // weight.
                                DataSet dsAuto = GetWorkOrderAutoBarcode(workOrderCompletionBarcodeModel);
                                // Only the first row of the first table is used.
                                if (dsAuto != null && dsAuto.Tables.Count > 0 && dsAuto.Tables[0].Rows.Count > 0)
                                {
                                    // The stored weight is scaled by 1000 to match the manual sum.
                                    // Example: 2.5 becomes 2500.
                                    AutoWeight = double.Parse(dsAuto.Tables[0].Rows[0]["WeighingValue"].ToString()) * 1000;
                                    // The manual part is filed under the barcode of the stored
                                    // auto record.
                                    workOrderCompletionBarcodeModel.Barcode = dsAuto.Tables[0].Rows[0]["Barcode"].ToString();
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.Database);
                            }
                        }
                        // Without a stored auto record the batch gets its own barcode, as a
                        // batch without auto materials does.
                        if (string.IsNullOrEmpty(workOrderCompletionBarcodeModel.Barcode))
                        {
                            // Same barcode rules as in On_AutoUpLoad. The composed form uses the
                            // work order's CurrentBatch from the database instead of the uploaded
                            // batch.
                            if (SysteSetting.MESExist)
                            {
                                workOrderCompletionBarcodeModel.Barcode = workCommandModel.WorkOrderNo + SysteSetting.MachineID.ToString() + workCommandModel.CurrentBatch.ToString("0000");
                                try
                                {
                                    workOrderCompletionBarcodeModel.Barcode = b_WeighingRecord.GetBarcode(SysteSetting.BU_Code + SysteSetting.MachineID.ToString(), "AWS_" + SysteSetting.MachineID.ToString());
                                }
                                catch (Exception ex)
                                {
                                    Log.GetIns().WriteErrorLog(ex, Log.LogType.Database);
                                }
                            }
                            else
                            {
                                if (SysteSetting.CreateBarcode)
                                {
                                    try
                                    {
                                        if (barcodePrinter != null)
                                        {
                                            workOrderCompletionBarcodeModel.Barcode = barcodePrinter.GetBarcode(SysteSetting.BU_Code, workOrderCompletionBarcodeModel);
                                        }
                                        else
                                        {
                                            workOrderCompletionBarcodeModel.Barcode = "Test0000001";
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        workOrderCompletionBarcodeModel.Barcode = "Test0000001";
                                    }
                                }
                                else
                                {
                                    workOrderCompletionBarcodeModel.Barcode = workCommandModel.WorkOrderNo + SysteSetting.MachineID.ToString() + workCommandModel.CurrentBatch.ToString("0000");
                                }
                            }
                        }
                        // Example: a manual sum of 173.4 plus a stored auto weight of 2.5 (2500
                        // after scaling) prints 2673.4.
                        if (barcodePrinter != null)
                        {
                            barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, manualWeighingData.CurrentBatch.ToString(),
                                         workOrderCompletionBarcodeModel.ProductNo, BatchWeight + AutoWeight, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
                        }

                        #endregion
                        // The combined weight is also stored on the record, as a decimal.
                        workOrderCompletionBarcodeModel.BatchWeight = (decimal)(BatchWeight + AutoWeight);
                        ///存储称量记录
                        AddWeighingRecordMS(workOrderCompletionBarcodeModel, ExistAuto);
                    }
                }
                else
                {
                    arrLog = new ArrayList();
                    // The log line carries the work-order id from the upload.
                    arrLog.Add(string.Format("未找到工单信息{0}", manualWeighingData.WorkOrderid));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Middle);
                }
                #endregion

                // A manual end signal stops the station only when no queued entry is still
                // weighing or waiting for an empty barrel.
                if (manualWeighingData.WeighingEnd == 1)
                {
                    // This check also runs when the work order was not found.
                    if (qScaleSchedulingModels.Where(w => w.isWeighing == true || w.isEmptyBarrel == true).Count() == 0)
                    {
                        #region 自动模式，称重结束，暂停需更改工单状态

                        this.WriteSysteReady("0");
                        MachineRealTime.Ready = false;
                        btnStart.Dispatcher.Invoke(new Action(() =>
                        {
                            MState = StateMachine.IDLE;
                        }));

                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }

        /// <summary>
        /// Database lookup of the stored auto record for this batch. Errors are logged under the
        /// Database log type.
        /// </summary>
        DataSet GetWorkOrderAutoBarcode(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            try
            {
                DataSet ds = b_WeighingRecord.GetWorkOrderAutoBarcode(workOrderCompletionBarcodeModel);
                return ds;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Database);
                // Returns null on failure; the caller then gives the batch its own barcode.
                return null;
            }
        }
    }
}
