/*
 * Backs a screen for the 24 weighing channels of station "MMicroScale2412" with change-notifying
 * properties, and ties some of them to PLC reads and weighing records. Switching a channel's
 * NO_Metering_n on loads its set weight from the scheduling queue in StationUI.MicroScale_2412;
 * switching it off asks that channel's FatekProtocol object to read one doubleword from the
 * channel's configured address. Each read result arrives in FpWeighing_ReadSeriesDataComplete,
 * which maps the returned register key to a channel and a ScaleIndex entry and passes the scaled
 * weight to WeighingComplete. WeighingComplete writes the value into the queued formula list,
 * saves a record through B_WeighingRecord and then calls MicroScale_2412.UpdateQueue. Channels
 * come in pairs (01-02, 03-04, … 23-24); each pair shares one NO_SetWeight_k and one ScaleIndex
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data;
using DeviceService;
using AutoScale.Model;
using Common;
using AutoScale.BLL.Forms;
using AutoScale.Business.StationUI;
using AutoScale.Business.Common.SystemClass;
using FormulaModel = AutoScale.Business.StationUI.FormulaModel;

namespace AutoScale.Business.PropertyUI
{
    /// <summary>
    /// View model for the station; most setters compare before notifying, so assigning the current
    /// value again raises nothing. Alarm_NO_1 and AlarmNum_NO_1 are the exceptions and notify on
    /// every assignment.
    /// </summary>
    public class RealTimeWeighingNotify_2412 : INotifyPropertyChanged
    {
        #region 事件代理实现
        /// <summary>
        /// Listeners, typically bindings, subscribe here; the setters below raise it with their own
        /// property name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name, or does nothing when no handler is attached.
        /// Listeners match on this string, so each setter must pass its exact property name; a
        /// misspelled name raises an event that no binding reacts to.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            // The null check keeps a setter from throwing when the object is used before any view
            // has subscribed.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region 读取重量
        //总控制台秤站号
        public string StationName = "MMicroScale2412";
        /// <summary>
        /// One protocol object per channel: FpWeighing_1 serves channel 01 and FpWeighing_24 serves
        /// channel 24, each used by the NO_Metering setter of the same number for its stop read.
        /// All 24 stay null if the constructor finds no device service for the station.
        /// </summary>
        FatekProtocol FpWeighing_1;
        /// <summary>
        /// Channel 02's reader, used only in the stop branch of NO_Metering_2.
        /// </summary>
        FatekProtocol FpWeighing_2;
        FatekProtocol FpWeighing_3;
        FatekProtocol FpWeighing_4;
        FatekProtocol FpWeighing_5;
        FatekProtocol FpWeighing_6;
        FatekProtocol FpWeighing_7;
        FatekProtocol FpWeighing_8;
        FatekProtocol FpWeighing_9;
        FatekProtocol FpWeighing_10;
        FatekProtocol FpWeighing_11;
        FatekProtocol FpWeighing_12;
        FatekProtocol FpWeighing_13;
        /// <summary>
        /// Channel 14's reader; like the others it reports through the shared completion handler.
        /// </summary>
        FatekProtocol FpWeighing_14;
        FatekProtocol FpWeighing_15;
        FatekProtocol FpWeighing_16;
        FatekProtocol FpWeighing_17;
        FatekProtocol FpWeighing_18;
        FatekProtocol FpWeighing_19;
        FatekProtocol FpWeighing_20;
        FatekProtocol FpWeighing_21;
        FatekProtocol FpWeighing_22;
        FatekProtocol FpWeighing_23;
        /// <summary>
        /// Last channel's reader; adding a channel needs another field, a construction and
        /// subscription in the constructor, a NO_Metering setter and a register case in the
        /// completion handler.
        /// </summary>
        FatekProtocol FpWeighing_24;

        /// <summary>
        /// Created by its field initialiser, so it exists even when the constructor returns early;
        /// it is subscribed to the shared handler only after the device-service check passes.
        /// </summary>
        FatekProtocol FpWeighing = new FatekProtocol();

        /// <summary>
        /// Station configuration matched by StationName; supplies IP, Port, StationNo and the
        /// "GetWeighing" device group for the stop reads. When it is null, every stop branch finds
        /// no device through its null-conditional lookup and skips the read.
        /// </summary>
        AutoScale.Business.Common.SystemClass.DeviceService deviceService;

        /// <summary>
        /// Saves one record per finished weighing in WeighingComplete; it is created before the
        /// device lookup, so it exists even without a station configuration.
        /// </summary>
        B_WeighingRecord bWeighingRecord;

        /// <summary>
        /// Builds the per-channel readers and attaches the completion handler. The order matters:
        /// the record writer first, then the device lookup, and the readers only when that lookup
        /// succeeds.
        /// </summary>
        public RealTimeWeighingNotify_2412()
        {
            // Sets the same name the field initialiser already holds; the lookup on the following
            // line matches on it, so changing the station means changing both places.
            StationName = "MMicroScale2412";
            bWeighingRecord = new B_WeighingRecord(); //初始化 B_WeighingRecord类 

            // Takes the first entry in LoadDeviceXml.listDeviceServices whose Name equals
            // StationName; FirstOrDefault gives null when none matches, and with duplicate names
            // only the first entry is used.
            deviceService = AutoScale.Business.Common.SystemClass.LoadDeviceXml.listDeviceServices.Where(N => N.Name == StationName).FirstOrDefault();
            // Returning here leaves FpWeighing_1 to FpWeighing_24 null and FpWeighing
            // unsubscribed. The metering setters stay usable because their device lookup begins
            // with deviceService?. and so never reaches those null readers.
            if (deviceService == null) return;

            // Each channel gets its own object, but every one subscribes the same handler, which
            // tells channels apart by the register key in the result dictionary rather than by
            // sender.
            FpWeighing_1 = new FatekProtocol();
            (FpWeighing_1 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            // Channel 02's reader, constructed and subscribed in the same way as channel 01's.
            FpWeighing_2 = new FatekProtocol();
            (FpWeighing_2 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_3 = new FatekProtocol();
            (FpWeighing_3 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_4 = new FatekProtocol();
            (FpWeighing_4 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_5 = new FatekProtocol();
            (FpWeighing_5 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_6 = new FatekProtocol();
            (FpWeighing_6 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_7 = new FatekProtocol();
            (FpWeighing_7 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_8 = new FatekProtocol();
            (FpWeighing_8 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_9 = new FatekProtocol();
            (FpWeighing_9 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_10 = new FatekProtocol();
            (FpWeighing_10 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_11 = new FatekProtocol();
            (FpWeighing_11 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_12 = new FatekProtocol();
            (FpWeighing_12 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            // Channel 13 starts the seventh pair; its reader follows the same
            // construct-then-subscribe step.
            FpWeighing_13 = new FatekProtocol();
            (FpWeighing_13 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_14 = new FatekProtocol();
            (FpWeighing_14 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_15 = new FatekProtocol();
            (FpWeighing_15 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_16 = new FatekProtocol();
            (FpWeighing_16 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_17 = new FatekProtocol();
            (FpWeighing_17 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_18 = new FatekProtocol();
            (FpWeighing_18 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_19 = new FatekProtocol();
            (FpWeighing_19 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_20 = new FatekProtocol();
            (FpWeighing_20 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_21 = new FatekProtocol();
            (FpWeighing_21 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_22 = new FatekProtocol();
            (FpWeighing_22 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_23 = new FatekProtocol();
            (FpWeighing_23 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            // Channel 24 is the last reader; after it the shared FpWeighing is subscribed too.
            FpWeighing_24 = new FatekProtocol();
            (FpWeighing_24 as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            (FpWeighing as FatekProtocolYH).ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
        }

        /// <summary>
        /// NO_1 to NO_12 hold decimal weights starting at 0; nothing in this class assigns them, so
        /// they change only when set from outside.
        /// </summary>
        decimal _NO_1 = 0;
        /// <summary>
        /// Notifies only on a real change of value.
        /// </summary>
        public decimal NO_1
        {
            get { return _NO_1; }
            set
            {
                // Decimal equality ignores trailing zeros, so assigning 1.00 when 1.0 is stored
                // raises no event.
                if (_NO_1 != value)
                {
                    // The field is updated before notifying so that a listener reading NO_1 during
                    // the event sees the new value.
                    _NO_1 = value;
                    OnPropertyChanged("NO_1");
                }
            }
        }
        decimal _NO_2 = 0;
        /// <summary>
        /// Same pattern as NO_1, with its own backing field and event name.
        /// </summary>
        public decimal NO_2
        {
            get { return _NO_2; }
            set
            {
                if (_NO_2 != value)
                {
                    _NO_2 = value;
                    OnPropertyChanged("NO_2");
                }
            }
        }
        decimal _NO_3 = 0;
        /// <summary>
        /// Third weight value; the event name string must stay "NO_3" for bindings to refresh.
        /// </summary>
        public decimal NO_3
        {
            get { return _NO_3; }
            set
            {
                if (_NO_3 != value)
                {
                    _NO_3 = value;
                    OnPropertyChanged("NO_3");
                }
            }
        }
        decimal _NO_4 = 0;
        public decimal NO_4
        {
            get { return _NO_4; }
            set
            {
                if (_NO_4 != value)
                {
                    _NO_4 = value;
                    OnPropertyChanged("NO_4");
                }
            }
        }
        decimal _NO_5 = 0;
        public decimal NO_5
        {
            get { return _NO_5; }
            set
            {
                if (_NO_5 != value)
                {
                    _NO_5 = value;
                    OnPropertyChanged("NO_5");
                }
            }
        }
        decimal _NO_6 = 0;
        /// <summary>
        /// Sixth weight value, notifying only on change.
        /// </summary>
        public decimal NO_6
        {
            get { return _NO_6; }
            set
            {
                if (_NO_6 != value)
                {
                    _NO_6 = value;
                    OnPropertyChanged("NO_6");
                }
            }
        }
        decimal _NO_7 = 0;
        public decimal NO_7
        {
            get { return _NO_7; }
            set
            {
                if (_NO_7 != value)
                {
                    _NO_7 = value;
                    OnPropertyChanged("NO_7");
                }
            }
        }
        decimal _NO_8 = 0;
        public decimal NO_8
        {
            get { return _NO_8; }
            set
            {
                if (_NO_8 != value)
                {
                    _NO_8 = value;
                    OnPropertyChanged("NO_8");
                }
            }
        }
        decimal _NO_9 = 0;
        /// <summary>
        /// Ninth weight value, notifying only on change.
        /// </summary>
        public decimal NO_9
        {
            get { return _NO_9; }
            set
            {
                if (_NO_9 != value)
                {
                    _NO_9 = value;
                    OnPropertyChanged("NO_9");
                }
            }
        }
        decimal _NO_10 = 0;
        public decimal NO_10
        {
            get { return _NO_10; }
            set
            {
                if (_NO_10 != value)
                {
                    _NO_10 = value;
                    OnPropertyChanged("NO_10");
                }
            }
        }
        decimal _NO_11 = 0;
        public decimal NO_11
        {
            get { return _NO_11; }
            set
            {
                if (_NO_11 != value)
                {
                    _NO_11 = value;
                    OnPropertyChanged("NO_11");
                }
            }
        }
        decimal _NO_12 = 0;
        /// <summary>
        /// Last of the twelve weight values; there is no NO_13 or higher.
        /// </summary>
        public decimal NO_12
        {
            get { return _NO_12; }
            set
            {
                if (_NO_12 != value)
                {
                    _NO_12 = value;
                    OnPropertyChanged("NO_12");
                }
            }
        }
        #endregion

        #region 投料开关
        /// <summary>
        /// 01投料开关
        /// </summary>
        bool _NO_Metering_1 = false;
        /// <summary>
        /// Start/stop switch for channel 01. On true it loads NO_SetWeight_1 from the scheduling
        /// queue; on false it asks FpWeighing_1 for a completion read and clears NO_SetWeight_1.
        /// All side effects finish before PropertyChanged for this property is raised.
        /// </summary>
        public bool NO_Metering_1
        {
            get { return _NO_Metering_1; }
            set
            {
                // Only a real change runs the side effects, so setting true twice loads the set
                // weight once and setting false twice reads the PLC once.
                if (_NO_Metering_1 != value)
                {
                    // The field changes before the branches run, so a listener reached through the
                    // NO_SetWeight_1 notification already sees the new switch state.
                    _NO_Metering_1 = value;

                    if (value == true)//开始投料
                    {
                        // Pair 1 (channels 01 and 02) needs at least one ScaleIndex entry; with an
                        // empty list the set weight falls back to 0.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 0)//上料10通道开启
                        {
                            // Requires qScaleSchedulingModels.Count >= ScaleIndex.Count(), which
                            // keeps the index used below within the queue. Example: 3 ScaleIndex
                            // entries and a queue of 2 give 2 < 3, so the set weight becomes 0;
                            // with a queue of 3 the lookup goes ahead.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count()))
                            {
                                // Index ScaleIndex.Count() - 1 counts back from the end of
                                // ScaleIndex's length: with 3 entries it reads queue element 2.
                                // Only the first formula with ChannelNo "NO.01" is used.
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 1).listFormulaModels.Where(w => w.ChannelNo == "NO.01").FirstOrDefault();
                                // A queue entry without a formula for this channel is not an
                                // error; the set weight is simply reset to 0.
                                if (m_FormulasNotify != null)
                                {
                                    // SetValue is scaled by 1000 and passed through string, double
                                    // and decimal, with both conversions using the current
                                    // culture. Example: SetValue 0.25 becomes 250, then "250",
                                    // double 250, decimal 250. The NO_SetWeight_1 setter notifies
                                    // only if this differs from its stored value.
                                    NO_SetWeight_1 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    // Missing formula: the set weight is cleared rather than left
                                    // from an earlier batch.
                                    NO_SetWeight_1 = 0;
                                }
                            }
                            else
                            {
                                // Queue shorter than ScaleIndex: no entry is read and the set
                                // weight is cleared.
                                NO_SetWeight_1 = 0;
                            }
                        }
                        else
                        {
                            // No ScaleIndex entries at all: nothing to look up for this pair.
                            NO_SetWeight_1 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 01秤投料开关
                        // Takes the first group named "GetWeighing" in the station configuration
                        // and, in it, the first device titled "01". When deviceService is null or
                        // no such group exists, the ?. steps end the lookup with null. Port must
                        // hold an integer string, because the read call parses it with int.Parse
                        // on every stop.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "01").FirstOrDefault();
                        // Without a configured device, stopping only clears the set weight and no
                        // read is requested.
                        if (device != null)//投料完成
                        {
                            (FpWeighing_1 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // The read result goes through FpWeighing_ReadSeriesDataComplete, which
                        // does not use NO_SetWeight_1, so clearing it here does not affect the
                        // weight that gets recorded.
                        NO_SetWeight_1 = 0;//设定重量
                    }
                    // Raised last, after the set weight and any read request have been handled.
                    OnPropertyChanged("NO_Metering_1");
                }
            }
        }
        /// <summary>
        /// 02投料开关
        /// </summary>
        bool _NO_Metering_2 = false;
        /// <summary>
        /// Channel 02 shares pair 1 with channel 01: same ScaleIndex threshold, same queue element
        /// and the same NO_SetWeight_1, so whichever of the two channels changed last decides that
        /// value. Its stop read uses FpWeighing_2 and the device titled "02".
        /// </summary>
        public bool NO_Metering_2
        {
            get { return _NO_Metering_2; }
            set
            {
                // Unchanged values skip both the set-weight load and the PLC read.
                if (_NO_Metering_2 != value)
                {
                    _NO_Metering_2 = value;
                    if (value == true)//开始投料
                    {
                        // Same threshold as channel 01: one ScaleIndex entry is enough.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 0)//上料10通道开启
                        {
                            // Same bound as channel 01: with 2 ScaleIndex entries the queue must
                            // hold at least 2.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count()))
                            {
                                // Reads the same queue element as channel 01 (ScaleIndex.Count() -
                                // 1) but picks the formula with ChannelNo "NO.02".
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 1).listFormulaModels.Where(w => w.ChannelNo == "NO.02").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 1.5 gives 1500 in NO_SetWeight_1,
                                    // overwriting whatever channel 01 stored there.
                                    NO_SetWeight_1 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_1 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_1 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_1 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 02秤投料开关
                        // First device titled "02" in the "GetWeighing" group; null when the
                        // configuration or group is missing.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "02").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_2 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // Clears the pair's shared set weight, including a value channel 01 may
                        // have loaded.
                        NO_SetWeight_1 = 0;//设定重量
                    }
                    // Notifies after the shared set weight has been updated.
                    OnPropertyChanged("NO_Metering_2");
                }
            }
        }
        /// <summary>
        /// 03投料开关
        /// </summary>
        bool _NO_Metering_3 = false;
        /// <summary>
        /// Channel 03, first of pair 2: it loads and clears NO_SetWeight_2 and uses FpWeighing_3
        /// with the device titled "03" for its stop read.
        /// </summary>
        public bool NO_Metering_3
        {
            get { return _NO_Metering_3; }
            set
            {
                if (_NO_Metering_3 != value)
                {
                    _NO_Metering_3 = value;
                    // Start branch; the lookups below are all offset by one from pair 1.
                    if (value == true)//开始投料
                    {
                        // Pair 2 needs at least two ScaleIndex entries.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 1)//上料11通道开启
                        {
                            // Requires queue length >= ScaleIndex.Count() - 1. Example: 4
                            // ScaleIndex entries and a queue of 3 give 3 < 3 false, so the lookup
                            // runs; with a queue of 2 it fails and the set weight becomes 0.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 1))
                            {
                                // Index ScaleIndex.Count() - 2; with 4 entries and a queue of 3
                                // this is element 2, the last in the queue. The bound above keeps
                                // it in range.
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 2).listFormulaModels.Where(w => w.ChannelNo == "NO.03").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 0.8 gives 800 in NO_SetWeight_2.
                                    NO_SetWeight_2 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_2 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_2 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_2 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 03秤投料开关
                        // Looks for the device titled "03" in the "GetWeighing" group.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "03").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_3 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // Clears pair 2's set weight whether or not a read was requested.
                        NO_SetWeight_2 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_3");
                }
            }
        }
        /// <summary>
        /// 04投料开关
        /// </summary>
        bool _NO_Metering_4 = false;
        /// <summary>
        /// Channel 04, second of pair 2: shares NO_SetWeight_2 and the queue element with channel
        /// 03, and reads through FpWeighing_4 with the device titled "04".
        /// </summary>
        public bool NO_Metering_4
        {
            get { return _NO_Metering_4; }
            set
            {
                if (_NO_Metering_4 != value)
                {
                    _NO_Metering_4 = value;
                    if (value == true)//开始投料
                    {
                        // Same two-entry threshold as channel 03.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 1)//上料11通道开启
                        {
                            // Same bound as channel 03: queue length must reach ScaleIndex.Count()
                            // - 1.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 1))
                            {
                                // Same queue element as channel 03, formula "NO.04".
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 2).listFormulaModels.Where(w => w.ChannelNo == "NO.04").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 2 gives 2000; this overwrites channel 03's
                                    // value in NO_SetWeight_2.
                                    NO_SetWeight_2 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_2 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_2 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_2 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 04秤投料开关
                        // Device titled "04"; the read is skipped when it is not configured.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "04").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_4 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // Clears pair 2's shared set weight.
                        NO_SetWeight_2 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_4");
                }
            }
        }
        /// <summary>
        /// 05投料开关
        /// </summary>
        bool _NO_Metering_5 = false;
        /// <summary>
        /// Channel 05, first of pair 3: uses NO_SetWeight_3, FpWeighing_5 and the device titled
        /// "05".
        /// </summary>
        public bool NO_Metering_5
        {
            get { return _NO_Metering_5; }
            set
            {
                if (_NO_Metering_5 != value)
                {
                    _NO_Metering_5 = value;
                    if (value == true)//开始投料
                    {
                        // Pair 3 needs at least three ScaleIndex entries.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 2)//上料12通道开启
                        {
                            // Requires queue length >= ScaleIndex.Count() - 2. Example: 5 entries
                            // and a queue of 3 pass (3 < 3 is false); a queue of 2 fails and gives
                            // a set weight of 0.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 2))
                            {
                                // Index ScaleIndex.Count() - 3; with 5 entries and a queue of 3
                                // this is element 2.
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 3).listFormulaModels.Where(w => w.ChannelNo == "NO.05").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 0.125 gives 125 in NO_SetWeight_3.
                                    NO_SetWeight_3 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_3 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_3 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_3 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 05秤投料开关
                        // Device titled "05" in the "GetWeighing" group.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "05").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_5 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // Clears pair 3's set weight after the optional read request.
                        NO_SetWeight_3 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_5");
                }
            }
        }
        /// <summary>
        /// 06投料开关
        /// </summary>
        bool _NO_Metering_6 = false;
        /// <summary>
        /// Channel 06, second of pair 3: shares NO_SetWeight_3 and the queue element with channel
        /// 05; stop reads go through FpWeighing_6.
        /// </summary>
        public bool NO_Metering_6
        {
            get { return _NO_Metering_6; }
            set
            {
                if (_NO_Metering_6 != value)
                {
                    _NO_Metering_6 = value;
                    if (value == true)//开始投料
                    {
                        // Same three-entry threshold as channel 05.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 2)//上料12通道开启
                        {
                            // Same bound as channel 05.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 2))
                            {
                                // Same queue element as channel 05, formula "NO.06".
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 3).listFormulaModels.Where(w => w.ChannelNo == "NO.06").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 3.2 gives 3200 in NO_SetWeight_3.
                                    NO_SetWeight_3 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_3 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_3 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_3 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 06秤投料开关
                        // Device titled "06"; a missing configuration skips the read.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "06").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_6 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // Clears pair 3's shared set weight.
                        NO_SetWeight_3 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_6");
                }
            }
        }
        /// <summary>
        /// 07投料开关
        /// </summary>
        bool _NO_Metering_7 = false;
        /// <summary>
        /// Channel 07, first of pair 4: uses NO_SetWeight_4, FpWeighing_7 and the device titled
        /// "07".
        /// </summary>
        public bool NO_Metering_7
        {
            get { return _NO_Metering_7; }
            set
            {
                if (_NO_Metering_7 != value)
                {
                    _NO_Metering_7 = value;
                    if (value == true)//开始投料
                    {
                        // Pair 4 needs at least four ScaleIndex entries.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 3)//上料13通道开启
                        {
                            // Requires queue length >= ScaleIndex.Count() - 3. Example: 6 entries
                            // need a queue of at least 3.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 3))
                            {
                                // Index ScaleIndex.Count() - 4; with 6 entries this is element 2,
                                // which the bound above keeps inside a queue of 3 or more.
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 4).listFormulaModels.Where(w => w.ChannelNo == "NO.07").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 0.05 gives 50 in NO_SetWeight_4.
                                    NO_SetWeight_4 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_4 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_4 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_4 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 07秤投料开关
                        // Device titled "07" in the "GetWeighing" group.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "07").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_7 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // Clears pair 4's set weight.
                        NO_SetWeight_4 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_7");
                }
            }
        }
        /// <summary>
        /// 08投料开关
        /// </summary>
        bool _NO_Metering_8 = false;
        /// <summary>
        /// Channel 08, second of pair 4: shares NO_SetWeight_4 with channel 07; stop reads use
        /// FpWeighing_8 and the device titled "08".
        /// </summary>
        public bool NO_Metering_8
        {
            get { return _NO_Metering_8; }
            set
            {
                if (_NO_Metering_8 != value)
                {
                    _NO_Metering_8 = value;
                    if (value == true)//开始投料
                    {
                        // Same four-entry threshold as channel 07.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 3)//上料13通道开启
                        {
                            // Same bound as channel 07.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 3))
                            {
                                // Same queue element as channel 07, formula "NO.08".
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 4).listFormulaModels.Where(w => w.ChannelNo == "NO.08").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 1.75 gives 1750 in NO_SetWeight_4.
                                    NO_SetWeight_4 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_4 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_4 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_4 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 08秤投料开关
                        // Device titled "08"; null skips the read.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "08").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_8 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // Clears pair 4's shared set weight.
                        NO_SetWeight_4 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_8");
                }
            }
        }
        /// <summary>
        /// 09投料开关
        /// </summary>
        bool _NO_Metering_9 = false;
        /// <summary>
        /// Channel 09, first of pair 5: uses NO_SetWeight_5, FpWeighing_9 and the device titled
        /// "09".
        /// </summary>
        public bool NO_Metering_9
        {
            get { return _NO_Metering_9; }
            set
            {
                if (_NO_Metering_9 != value)
                {
                    _NO_Metering_9 = value;
                    if (value == true)//开始投料
                    {
                        // Pair 5 needs at least five ScaleIndex entries.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 4)//上料14通道开启
                        {
                            // Requires queue length >= ScaleIndex.Count() - 4. Example: 5 entries
                            // need only 1 queued entry (1 < 1 is false).
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 4))
                            {
                                // Index ScaleIndex.Count() - 5; with 5 entries this is element 0,
                                // the first in the queue.
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 5).listFormulaModels.Where(w => w.ChannelNo == "NO.09").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 0.6 gives 600 in NO_SetWeight_5.
                                    NO_SetWeight_5 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_5 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_5 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_5 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 09秤投料开关
                        // Device titled "09" in the "GetWeighing" group.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "09").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_9 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // Clears pair 5's set weight.
                        NO_SetWeight_5 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_9");
                }
            }
        }
        /// <summary>
        /// 10投料开关
        /// </summary>
        bool _NO_Metering_10 = false;
        /// <summary>
        /// Channel 10, second of pair 5: shares NO_SetWeight_5 with channel 09; stop reads use
        /// FpWeighing_10 and the device titled "10".
        /// </summary>
        public bool NO_Metering_10
        {
            get { return _NO_Metering_10; }
            set
            {
                if (_NO_Metering_10 != value)
                {
                    _NO_Metering_10 = value;
                    if (value == true)//开始投料
                    {
                        // Same five-entry threshold as channel 09.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 4)//上料14通道开启
                        {
                            // Same bound as channel 09.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 4))
                            {
                                // Same queue element as channel 09, formula "NO.10".
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 5).listFormulaModels.Where(w => w.ChannelNo == "NO.10").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 4 gives 4000 in NO_SetWeight_5.
                                    NO_SetWeight_5 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_5 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_5 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_5 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 10秤投料开关
                        // Device titled "10"; a missing configuration skips the read.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "10").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_10 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // Clears pair 5's shared set weight.
                        NO_SetWeight_5 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_10");
                }
            }
        }
        /// <summary>
        /// 11投料开关
        /// </summary>
        bool _NO_Metering_11 = false;
        /// <summary>
        /// Channel 11, first of pair 6: uses NO_SetWeight_6, FpWeighing_11 and the device titled
        /// "11".
        /// </summary>
        public bool NO_Metering_11
        {
            get { return _NO_Metering_11; }
            set
            {
                if (_NO_Metering_11 != value)
                {
                    _NO_Metering_11 = value;
                    if (value == true)//开始投料
                    {
                        // Pair 6 needs at least six ScaleIndex entries.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 5)//上料15通道开启
                        {
                            // Requires queue length >= ScaleIndex.Count() - 5. Example: 8 entries
                            // need a queue of at least 3.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 5))
                            {
                                // Index ScaleIndex.Count() - 6; with 8 entries this is element 2.
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 6).listFormulaModels.Where(w => w.ChannelNo == "NO.11").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 0.9 gives 900 in NO_SetWeight_6.
                                    NO_SetWeight_6 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_6 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_6 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_6 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 11秤投料开关
                        // Device titled "11" in the "GetWeighing" group.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "11").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_11 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // Clears pair 6's set weight.
                        NO_SetWeight_6 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_11");
                }
            }
        }
        /// <summary>
        /// 12投料开关
        /// </summary>
        bool _NO_Metering_12 = false;
        /// <summary>
        /// Channel 12, second of pair 6: shares NO_SetWeight_6 with channel 11; stop reads use
        /// FpWeighing_12 and the device titled "12".
        /// </summary>
        public bool NO_Metering_12
        {
            get { return _NO_Metering_12; }
            set
            {
                if (_NO_Metering_12 != value)
                {
                    _NO_Metering_12 = value;
                    if (value == true)//开始投料
                    {
                        // Same six-entry threshold as channel 11.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 5)//上料15通道开启
                        {
                            // Same bound as channel 11.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 5))
                            {
                                // Same queue element as channel 11, formula "NO.12".
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 6).listFormulaModels.Where(w => w.ChannelNo == "NO.12").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 2.5 gives 2500 in NO_SetWeight_6.
                                    NO_SetWeight_6 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_6 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_6 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_6 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 12秤投料开关
                        // Device titled "12"; null skips the read.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "12").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_12 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // Clears pair 6's shared set weight.
                        NO_SetWeight_6 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_12");
                }
            }
        }
        /// <summary>
        /// 13投料开关
        /// </summary>
        bool _NO_Metering_13 = false;
        /// <summary>
        /// Channel 13, first of pair 7: uses NO_SetWeight_7, FpWeighing_13 and the device titled
        /// "13".
        /// </summary>
        public bool NO_Metering_13
        {
            get { return _NO_Metering_13; }
            set
            {
                if (_NO_Metering_13 != value)
                {
                    _NO_Metering_13 = value;
                    if (value == true)//开始投料
                    {
                        // Pair 7 needs at least seven ScaleIndex entries.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 6)//上料16通道开启
                        {
                            // Requires queue length >= ScaleIndex.Count() - 6. Example: 7 entries
                            // need only 1 queued entry.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 6))
                            {
                                // Index ScaleIndex.Count() - 7; with 7 entries this is element 0.
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 7).listFormulaModels.Where(w => w.ChannelNo == "NO.13").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 0.33 gives 330 in NO_SetWeight_7.
                                    NO_SetWeight_7 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_7 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_7 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_7 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 13秤投料开关
                        // Device titled "13" in the "GetWeighing" group.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "13").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_13 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion
                        // Clears pair 7's set weight.
                        NO_SetWeight_7 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_13");
                }
            }
        }
        /// <summary>
        /// 14投料开关
        /// </summary>
        bool _NO_Metering_14 = false;
        /// <summary>
        /// Channel 14, second of pair 7: shares NO_SetWeight_7 with channel 13; stop reads use
        /// FpWeighing_14 and the device titled "14".
        /// </summary>
        public bool NO_Metering_14
        {
            get { return _NO_Metering_14; }
            set
            {
                if (_NO_Metering_14 != value)
                {
                    _NO_Metering_14 = value;
                    if (value == true)//开始投料
                    {
                        // Same seven-entry threshold as channel 13.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 6)//上料16通道开启
                        {
                            // Same bound as channel 13.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 6))
                            {
                                // Same queue element as channel 13, formula "NO.14".
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 7).listFormulaModels.Where(w => w.ChannelNo == "NO.14").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 1.2 gives 1200 in NO_SetWeight_7.
                                    NO_SetWeight_7 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_7 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_7 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_7 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 14秤投料开关
                        // Device titled "14"; a missing configuration skips the read.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "14").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_14 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion
                        // Clears pair 7's shared set weight.
                        NO_SetWeight_7 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_14");
                }
            }
        }
        /// <summary>
        /// 15投料开关
        /// </summary>
        bool _NO_Metering_15 = false;
        /// <summary>
        /// Channel 15, first of pair 8: uses NO_SetWeight_8, FpWeighing_15 and the device titled
        /// "15".
        /// </summary>
        public bool NO_Metering_15
        {
            get { return _NO_Metering_15; }
            set
            {
                if (_NO_Metering_15 != value)
                {
                    _NO_Metering_15 = value;
                    if (value == true)//开始投料
                    {
                        // Pair 8 needs at least eight ScaleIndex entries.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 7)//上料17通道开启
                        {
                            // Requires queue length >= ScaleIndex.Count() - 7. Example: 10 entries
                            // and a queue of 2 give 2 < 3, so the set weight becomes 0; a queue of
                            // 3 passes.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 7))
                            {
                                // Index ScaleIndex.Count() - 8; with 10 entries and a queue of 3
                                // this is element 2.
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 8).listFormulaModels.Where(w => w.ChannelNo == "NO.15").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 0.45 gives 450 in NO_SetWeight_8.
                                    NO_SetWeight_8 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_8 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_8 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_8 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 15秤投料开关
                        // Device titled "15" in the "GetWeighing" group.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "15").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_15 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // Clears pair 8's set weight.
                        NO_SetWeight_8 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_15");
                }
            }
        }
        /// <summary>
        /// 16投料开关
        /// </summary>
        bool _NO_Metering_16 = false;
        /// <summary>
        /// Channel 16, second of pair 8: shares NO_SetWeight_8 with channel 15; stop reads use
        /// FpWeighing_16 and the device titled "16".
        /// </summary>
        public bool NO_Metering_16
        {
            get { return _NO_Metering_16; }
            set
            {
                if (_NO_Metering_16 != value)
                {
                    _NO_Metering_16 = value;
                    if (value == true)//开始投料
                    {
                        // Same eight-entry threshold as channel 15.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 7)//上料17通道开启
                        {
                            // Same bound as channel 15.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 7))
                            {
                                // Same queue element as channel 15, formula "NO.16".
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 8).listFormulaModels.Where(w => w.ChannelNo == "NO.16").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 5 gives 5000 in NO_SetWeight_8.
                                    NO_SetWeight_8 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_8 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_8 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_8 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 16秤投料开关
                        // Device titled "16"; null skips the read.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "16").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_16 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // Clears pair 8's shared set weight.
                        NO_SetWeight_8 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_16");
                }
            }
        }
        /// <summary>
        /// 17投料开关
        /// </summary>
        bool _NO_Metering_17 = false;
        /// <summary>
        /// Channel 17, first of pair 9: uses NO_SetWeight_9, FpWeighing_17 and the device titled
        /// "17".
        /// </summary>
        public bool NO_Metering_17
        {
            get { return _NO_Metering_17; }
            set
            {
                if (_NO_Metering_17 != value)
                {
                    _NO_Metering_17 = value;
                    if (value == true)//开始投料
                    {
                        // Pair 9 needs at least nine ScaleIndex entries.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 8)//上料18通道开启
                        {
                            // Requires queue length >= ScaleIndex.Count() - 8. Example: 9 entries
                            // need only 1 queued entry.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 8))
                            {
                                // Index ScaleIndex.Count() - 9; with 9 entries this is element 0.
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 9).listFormulaModels.Where(w => w.ChannelNo == "NO.17").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 0.7 gives 700 in NO_SetWeight_9.
                                    NO_SetWeight_9 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_9 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_9 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_9 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 17秤投料开关
                        // Device titled "17" in the "GetWeighing" group.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "17").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_17 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // Clears pair 9's set weight.
                        NO_SetWeight_9 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_17");
                }
            }
        }
        /// <summary>
        /// 18投料开关
        /// </summary>
        bool _NO_Metering_18 = false;
        /// <summary>
        /// Channel 18, second of pair 9: shares NO_SetWeight_9 with channel 17; stop reads use
        /// FpWeighing_18 and the device titled "18".
        /// </summary>
        public bool NO_Metering_18
        {
            get { return _NO_Metering_18; }
            set
            {
                if (_NO_Metering_18 != value)
                {
                    _NO_Metering_18 = value;
                    if (value == true)//开始投料
                    {
                        // Same nine-entry threshold as channel 17.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 8)//上料18通道开启
                        {
                            // Same bound as channel 17.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 8))
                            {
                                // Same queue element as channel 17, formula "NO.18".
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 9).listFormulaModels.Where(w => w.ChannelNo == "NO.18").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 1.05 gives 1050 in NO_SetWeight_9.
                                    NO_SetWeight_9 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_9 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_9 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_9 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 18秤投料开关
                        // Device titled "18"; a missing configuration skips the read.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "18").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_18 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // Clears pair 9's shared set weight.
                        NO_SetWeight_9 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_18");
                }
            }
        }
        /// <summary>
        /// 19投料开关
        /// </summary>
        bool _NO_Metering_19 = false;
        /// <summary>
        /// Channel 19, first of pair 10: uses NO_SetWeight_10, FpWeighing_19 and the device titled
        /// "19".
        /// </summary>
        public bool NO_Metering_19
        {
            get { return _NO_Metering_19; }
            set
            {
                if (_NO_Metering_19 != value)
                {
                    _NO_Metering_19 = value;
                    if (value == true)//开始投料
                    {
                        // Pair 10 needs at least ten ScaleIndex entries.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 9)//上料19通道开启
                        {
                            // Requires queue length >= ScaleIndex.Count() - 9. Example: 12 entries
                            // need a queue of at least 3.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 9))
                            {
                                // Index ScaleIndex.Count() - 10; with 12 entries this is element
                                // 2.
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 10).listFormulaModels.Where(w => w.ChannelNo == "NO.19").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 0.2 gives 200 in NO_SetWeight_10.
                                    NO_SetWeight_10 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_10 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_10 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_10 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 19秤投料开关
                        // Device titled "19" in the "GetWeighing" group.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "19").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_19 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // Clears pair 10's set weight.
                        NO_SetWeight_10 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_19");
                }
            }
        }
        /// <summary>
        /// 20投料开关
        /// </summary>
        bool _NO_Metering_20 = false;
        /// <summary>
        /// Channel 20, second of pair 10: shares NO_SetWeight_10 with channel 19; stop reads use
        /// FpWeighing_20 and the device titled "20".
        /// </summary>
        public bool NO_Metering_20
        {
            get { return _NO_Metering_20; }
            set
            {
                if (_NO_Metering_20 != value)
                {
                    _NO_Metering_20 = value;
                    if (value == true)//开始投料
                    {
                        // Same ten-entry threshold as channel 19.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 9)//上料19通道开启
                        {
                            // Same bound as channel 19.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 9))
                            {
                                // Same queue element as channel 19, formula "NO.20".
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 10).listFormulaModels.Where(w => w.ChannelNo == "NO.20").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 2.25 gives 2250 in NO_SetWeight_10.
                                    NO_SetWeight_10 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_10 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_10 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_10 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 20秤投料开关
                        // Device titled "20"; null skips the read.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "20").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_20 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion
                        // Clears pair 10's shared set weight.
                        NO_SetWeight_10 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_20");
                }
            }
        }
        /// <summary>
        /// 21投料开关
        /// </summary>
        bool _NO_Metering_21 = false;
        /// <summary>
        /// Channel 21, first of pair 11: uses NO_SetWeight_11, FpWeighing_21 and the device titled
        /// "21".
        /// </summary>
        public bool NO_Metering_21
        {
            get { return _NO_Metering_21; }
            set
            {
                if (_NO_Metering_21 != value)
                {
                    _NO_Metering_21 = value;
                    if (value == true)//开始投料
                    {
                        // Pair 11 needs at least eleven ScaleIndex entries.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 10)//上料20通道开启
                        {
                            // Requires queue length >= ScaleIndex.Count() - 10. Example: 11
                            // entries need only 1 queued entry.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 10))
                            {
                                // Index ScaleIndex.Count() - 11; with 11 entries this is element
                                // 0.
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 11).listFormulaModels.Where(w => w.ChannelNo == "NO.21").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 0.15 gives 150 in NO_SetWeight_11.
                                    NO_SetWeight_11 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_11 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_11 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_11 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 21秤投料开关
                        // Device titled "21" in the "GetWeighing" group.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "21").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_21 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // Clears pair 11's set weight.
                        NO_SetWeight_11 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_21");
                }
            }
        }
        /// <summary>
        /// 22投料开关
        /// </summary>
        bool _NO_Metering_22 = false;
        /// <summary>
        /// Channel 22, second of pair 11: shares NO_SetWeight_11 with channel 21; stop reads use
        /// FpWeighing_22 and the device titled "22".
        /// </summary>
        public bool NO_Metering_22
        {
            get { return _NO_Metering_22; }
            set
            {
                if (_NO_Metering_22 != value)
                {
                    _NO_Metering_22 = value;
                    if (value == true)//开始投料
                    {
                        // Same eleven-entry threshold as channel 21.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 10)//上料20通道开启
                        {
                            // Same bound as channel 21.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 10))
                            {
                                // Same queue element as channel 21, formula "NO.22".
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 11).listFormulaModels.Where(w => w.ChannelNo == "NO.22").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 3 gives 3000 in NO_SetWeight_11.
                                    NO_SetWeight_11 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_11 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_11 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_11 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 22秤投料开关
                        // Device titled "22"; a missing configuration skips the read.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "22").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_22 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // Clears pair 11's shared set weight.
                        NO_SetWeight_11 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_22");
                }
            }
        }
        /// <summary>
        /// 23投料开关
        /// </summary>
        bool _NO_Metering_23 = false;
        /// <summary>
        /// Channel 23, first of the last pair: uses NO_SetWeight_12, FpWeighing_23 and the device
        /// titled "23".
        /// </summary>
        public bool NO_Metering_23
        {
            get { return _NO_Metering_23; }
            set
            {
                if (_NO_Metering_23 != value)
                {
                    _NO_Metering_23 = value;
                    if (value == true)//开始投料
                    {
                        // The last pair needs at least twelve ScaleIndex entries.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 11)//上料12通道开启
                        {
                            // Requires queue length >= ScaleIndex.Count() - 11. Example: 12
                            // entries need only 1 queued entry; 13 entries need 2.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 11))
                            {
                                // Index ScaleIndex.Count() - 12; with 12 entries this is element
                                // 0.
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 12).listFormulaModels.Where(w => w.ChannelNo == "NO.23").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 0.4 gives 400 in NO_SetWeight_12.
                                    NO_SetWeight_12 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_12 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_12 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_12 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 23秤投料开关
                        // Device titled "23" in the "GetWeighing" group.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "23").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_23 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion
                        // Clears the last pair's set weight.
                        NO_SetWeight_12 = 0;//设定重量
                    }
                    OnPropertyChanged("NO_Metering_23");
                }
            }
        }
        /// <summary>
        /// 24投料开关
        /// </summary>
        bool _NO_Metering_24 = false;
        /// <summary>
        /// Channel 24, second of the last pair: shares NO_SetWeight_12 with channel 23; stop reads
        /// use FpWeighing_24 and the device titled "24".
        /// </summary>
        public bool NO_Metering_24
        {
            get { return _NO_Metering_24; }
            set
            {
                if (_NO_Metering_24 != value)
                {
                    _NO_Metering_24 = value;
                    if (value == true)//开始投料
                    {
                        // Same twelve-entry threshold as channel 23.
                        if (StationUI.MicroScale_2412.ScaleIndex.Count() > 11)//上料12通道开启
                        {
                            // Same bound as channel 23.
                            if (!(StationUI.MicroScale_2412.qScaleSchedulingModels.Count < StationUI.MicroScale_2412.ScaleIndex.Count() - 11))
                            {
                                // Same queue element as channel 23, formula "NO.24".
                                var m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.ScaleIndex.Count() - 12).listFormulaModels.Where(w => w.ChannelNo == "NO.24").FirstOrDefault();
                                if (m_FormulasNotify != null)
                                {
                                    // Example: SetValue 1.1 gives 1100 in NO_SetWeight_12.
                                    NO_SetWeight_12 = decimal.Parse((double.Parse((m_FormulasNotify.SetValue * 1000).ToString())).ToString());//设定重量
                                }
                                else
                                {
                                    NO_SetWeight_12 = 0;
                                }
                            }
                            else
                            {
                                NO_SetWeight_12 = 0;
                            }
                        }
                        else
                        {
                            NO_SetWeight_12 = 0;
                        }
                    }
                    else//停止投料
                    {
                        #region 24秤投料开关
                        // Device titled "24"; null skips the read.
                        var device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "24").FirstOrDefault();
                        if (device != null)//投料完成
                        {
                            (FpWeighing_24 as FatekProtocolYH).ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.ReadDoublewordDataAddress, device.IO_Address, 1);//投料完成
                        }
                        #endregion

                        // Clears the last pair's shared set weight.
                        NO_SetWeight_12 = 0;//设定重量
                    }
                    // Notifies after the set weight and the optional read request.
                    OnPropertyChanged("NO_Metering_24");
                }
            }
        }
        #endregion

        #region 斗料位开关
        /// <summary>
        /// 01斗料位开关
        /// </summary>
        bool _BucketLocking_NO1 = true;
        /// <summary>
        /// BucketLocking_NO1 to BucketLocking_NO24 start as true, unlike the other flags in this
        /// class, and are plain notifying values that no code here reads or writes.
        /// </summary>
        public bool BucketLocking_NO1
        {
            get { return _BucketLocking_NO1; }
            // Notifies only on a real change.
            set { if (_BucketLocking_NO1 != value) { _BucketLocking_NO1 = value; OnPropertyChanged("BucketLocking_NO1"); } }
        }
        /// <summary>
        /// 02斗料位开关
        /// </summary>
        bool _BucketLocking_NO2 = true;
        public bool BucketLocking_NO2
        {
            get { return _BucketLocking_NO2; }
            set { if (_BucketLocking_NO2 != value) { _BucketLocking_NO2 = value; OnPropertyChanged("BucketLocking_NO2"); } }
        }
        /// <summary>
        /// 03斗料位开关
        /// </summary>
        bool _BucketLocking_NO3 = true;
        public bool BucketLocking_NO3
        {
            get { return _BucketLocking_NO3; }
            set { if (_BucketLocking_NO3 != value) { _BucketLocking_NO3 = value; OnPropertyChanged("BucketLocking_NO3"); } }
        }
        /// <summary>
        /// 04斗料位开关
        /// </summary>
        bool _BucketLocking_NO4 = true;
        public bool BucketLocking_NO4
        {
            get { return _BucketLocking_NO4; }
            set { if (_BucketLocking_NO4 != value) { _BucketLocking_NO4 = value; OnPropertyChanged("BucketLocking_NO4"); } }
        }
        /// <summary>
        /// 05斗料位开关
        /// </summary>
        bool _BucketLocking_NO5 = true;
        public bool BucketLocking_NO5
        {
            get { return _BucketLocking_NO5; }
            set { if (_BucketLocking_NO5 != value) { _BucketLocking_NO5 = value; OnPropertyChanged("BucketLocking_NO5"); } }
        }
        /// <summary>
        /// 06斗料位开关
        /// </summary>
        bool _BucketLocking_NO6 = true;
        public bool BucketLocking_NO6
        {
            get { return _BucketLocking_NO6; }
            set { if (_BucketLocking_NO6 != value) { _BucketLocking_NO6 = value; OnPropertyChanged("BucketLocking_NO6"); } }
        }
        /// <summary>
        /// 07斗料位开关
        /// </summary>
        bool _BucketLocking_NO7 = true;
        public bool BucketLocking_NO7
        {
            get { return _BucketLocking_NO7; }
            set { if (_BucketLocking_NO7 != value) { _BucketLocking_NO7 = value; OnPropertyChanged("BucketLocking_NO7"); } }
        }
        /// <summary>
        /// 08斗料位开关
        /// </summary>
        bool _BucketLocking_NO8 = true;
        public bool BucketLocking_NO8
        {
            get { return _BucketLocking_NO8; }
            set { if (_BucketLocking_NO8 != value) { _BucketLocking_NO8 = value; OnPropertyChanged("BucketLocking_NO8"); } }
        }
        /// <summary>
        /// 09斗料位开关
        /// </summary>
        bool _BucketLocking_NO9 = true;
        /// <summary>
        /// Ninth bucket flag, same change-only notification.
        /// </summary>
        public bool BucketLocking_NO9
        {
            get { return _BucketLocking_NO9; }
            set { if (_BucketLocking_NO9 != value) { _BucketLocking_NO9 = value; OnPropertyChanged("BucketLocking_NO9"); } }
        }
        /// <summary>
        /// 10斗料位开关
        /// </summary>
        bool _BucketLocking_NO10 = true;
        public bool BucketLocking_NO10
        {
            get { return _BucketLocking_NO10; }
            set { if (_BucketLocking_NO10 != value) { _BucketLocking_NO10 = value; OnPropertyChanged("BucketLocking_NO10"); } }
        }
        /// <summary>
        /// 11斗料位开关
        /// </summary>
        bool _BucketLocking_NO11 = true;
        public bool BucketLocking_NO11
        {
            get { return _BucketLocking_NO11; }
            set { if (_BucketLocking_NO11 != value) { _BucketLocking_NO11 = value; OnPropertyChanged("BucketLocking_NO11"); } }
        }
        /// <summary>
        /// 12斗料位开关
        /// </summary>
        bool _BucketLocking_NO12 = true;
        public bool BucketLocking_NO12
        {
            get { return _BucketLocking_NO12; }
            set { if (_BucketLocking_NO12 != value) { _BucketLocking_NO12 = value; OnPropertyChanged("BucketLocking_NO12"); } }
        }
        /// <summary>
        /// 13斗料位开关
        /// </summary>
        bool _BucketLocking_NO13 = true;
        public bool BucketLocking_NO13
        {
            get { return _BucketLocking_NO13; }
            set { if (_BucketLocking_NO13 != value) { _BucketLocking_NO13 = value; OnPropertyChanged("BucketLocking_NO13"); } }
        }
        /// <summary>
        /// 14斗料位开关
        /// </summary>
        bool _BucketLocking_NO14 = true;
        public bool BucketLocking_NO14
        {
            get { return _BucketLocking_NO14; }
            set { if (_BucketLocking_NO14 != value) { _BucketLocking_NO14 = value; OnPropertyChanged("BucketLocking_NO14"); } }
        }
        /// <summary>
        /// 15斗料位开关
        /// </summary>
        bool _BucketLocking_NO15 = true;
        public bool BucketLocking_NO15
        {
            get { return _BucketLocking_NO15; }
            set { if (_BucketLocking_NO15 != value) { _BucketLocking_NO15 = value; OnPropertyChanged("BucketLocking_NO15"); } }
        }
        /// <summary>
        /// 16斗料位开关
        /// </summary>
        bool _BucketLocking_NO16 = true;
        /// <summary>
        /// Sixteenth bucket flag, same change-only notification.
        /// </summary>
        public bool BucketLocking_NO16
        {
            get { return _BucketLocking_NO16; }
            set { if (_BucketLocking_NO16 != value) { _BucketLocking_NO16 = value; OnPropertyChanged("BucketLocking_NO16"); } }
        }
        /// <summary>
        /// 17斗料位开关
        /// </summary>
        bool _BucketLocking_NO17 = true;
        public bool BucketLocking_NO17
        {
            get { return _BucketLocking_NO17; }
            set { if (_BucketLocking_NO17 != value) { _BucketLocking_NO17 = value; OnPropertyChanged("BucketLocking_NO17"); } }
        }
        /// <summary>
        /// 18斗料位开关
        /// </summary>
        bool _BucketLocking_NO18 = true;
        public bool BucketLocking_NO18
        {
            get { return _BucketLocking_NO18; }
            set { if (_BucketLocking_NO18 != value) { _BucketLocking_NO18 = value; OnPropertyChanged("BucketLocking_NO18"); } }
        }
        /// <summary>
        /// 19斗料位开关
        /// </summary>
        bool _BucketLocking_NO19 = true;
        public bool BucketLocking_NO19
        {
            get { return _BucketLocking_NO19; }
            set { if (_BucketLocking_NO19 != value) { _BucketLocking_NO19 = value; OnPropertyChanged("BucketLocking_NO19"); } }
        }
        /// <summary>
        /// 20斗料位开关
        /// </summary>
        bool _BucketLocking_NO20 = true;
        public bool BucketLocking_NO20
        {
            get { return _BucketLocking_NO20; }
            set { if (_BucketLocking_NO20 != value) { _BucketLocking_NO20 = value; OnPropertyChanged("BucketLocking_NO20"); } }
        }
        /// <summary>
        /// 21斗料位开关
        /// </summary>
        bool _BucketLocking_NO21 = true;
        public bool BucketLocking_NO21
        {
            get { return _BucketLocking_NO21; }
            set { if (_BucketLocking_NO21 != value) { _BucketLocking_NO21 = value; OnPropertyChanged("BucketLocking_NO21"); } }
        }
        /// <summary>
        /// 22斗料位开关
        /// </summary>
        bool _BucketLocking_NO22 = true;
        public bool BucketLocking_NO22
        {
            get { return _BucketLocking_NO22; }
            set { if (_BucketLocking_NO22 != value) { _BucketLocking_NO22 = value; OnPropertyChanged("BucketLocking_NO22"); } }
        }
        /// <summary>
        /// 23斗料位开关
        /// </summary>
        bool _BucketLocking_NO23 = true;
        public bool BucketLocking_NO23
        {
            get { return _BucketLocking_NO23; }
            set { if (_BucketLocking_NO23 != value) { _BucketLocking_NO23 = value; OnPropertyChanged("BucketLocking_NO23"); } }
        }
        /// <summary>
        /// 24斗料位开关
        /// </summary>
        bool _BucketLocking_NO24 = true;
        /// <summary>
        /// Last bucket flag; there is one per channel, 24 in all.
        /// </summary>
        public bool BucketLocking_NO24
        {
            get { return _BucketLocking_NO24; }
            set { if (_BucketLocking_NO24 != value) { _BucketLocking_NO24 = value; OnPropertyChanged("BucketLocking_NO24"); } }
        }

        #endregion

        #region 投料完成时候,显示完成的包装数量
        //秤一已完成包装数量
        string _NO_BucketQty_1 = "0";
        /// <summary>
        /// The finished counts are strings starting at "0" and are not updated by this class.
        /// Comparison is ordinal string equality, so "5" and "05" count as different values and
        /// switching between them raises an event.
        /// </summary>
        public string NO_BucketQty_1
        {
            get { return _NO_BucketQty_1; }
            set
            {
                if (_NO_BucketQty_1 != value)
                {
                    _NO_BucketQty_1 = value;
                    OnPropertyChanged("NO_BucketQty_1");
                }
            }
        }
        //秤二已完成包装数量
        string _NO_BucketQty_2 = "0";
        public string NO_BucketQty_2
        {
            get { return _NO_BucketQty_2; }
            set
            {
                if (_NO_BucketQty_2 != value)
                {
                    _NO_BucketQty_2 = value;
                    OnPropertyChanged("NO_BucketQty_2");
                }
            }
        }
        //秤三已完成包装数量
        string _NO_BucketQty_3 = "0";
        public string NO_BucketQty_3
        {
            get { return _NO_BucketQty_3; }
            set
            {
                if (_NO_BucketQty_3 != value)
                {
                    _NO_BucketQty_3 = value;
                    OnPropertyChanged("NO_BucketQty_3");
                }
            }
        }
        //秤四已完成包装数量
        string _NO_BucketQty_4 = "0";
        public string NO_BucketQty_4
        {
            get { return _NO_BucketQty_4; }
            set
            {
                if (_NO_BucketQty_4 != value)
                {
                    _NO_BucketQty_4 = value;
                    OnPropertyChanged("NO_BucketQty_4");
                }
            }
        }
        //秤五已完成包装数量
        string _NO_BucketQty_5 = "0";
        public string NO_BucketQty_5
        {
            get { return _NO_BucketQty_5; }
            set
            {
                if (_NO_BucketQty_5 != value)
                {
                    _NO_BucketQty_5 = value;
                    OnPropertyChanged("NO_BucketQty_5");
                }
            }
        }
        //秤六已完成包装数量
        string _NO_BucketQty_6 = "0";
        /// <summary>
        /// Sixth count, same string comparison rule as the first.
        /// </summary>
        public string NO_BucketQty_6
        {
            get { return _NO_BucketQty_6; }
            set
            {
                if (_NO_BucketQty_6 != value)
                {
                    _NO_BucketQty_6 = value;
                    OnPropertyChanged("NO_BucketQty_6");
                }
            }
        }
        //秤七已完成包装数量
        string _NO_BucketQty_7 = "0";
        public string NO_BucketQty_7
        {
            get { return _NO_BucketQty_7; }
            set
            {
                if (_NO_BucketQty_7 != value)
                {
                    _NO_BucketQty_7 = value;
                    OnPropertyChanged("NO_BucketQty_7");
                }
            }
        }
        //秤八已完成包装数量
        string _NO_BucketQty_8 = "0";
        public string NO_BucketQty_8
        {
            get { return _NO_BucketQty_8; }
            set
            {
                if (_NO_BucketQty_8 != value)
                {
                    _NO_BucketQty_8 = value;
                    OnPropertyChanged("NO_BucketQty_8");
                }
            }
        }
        //秤九已完成包装数量
        string _NO_BucketQty_9 = "0";
        public string NO_BucketQty_9
        {
            get { return _NO_BucketQty_9; }
            set
            {
                if (_NO_BucketQty_9 != value)
                {
                    _NO_BucketQty_9 = value;
                    OnPropertyChanged("NO_BucketQty_9");
                }
            }
        }
        //秤10已完成包装数量
        string _NO_BucketQty_10 = "0";
        public string NO_BucketQty_10
        {
            get { return _NO_BucketQty_10; }
            set
            {
                if (_NO_BucketQty_10 != value)
                {
                    _NO_BucketQty_10 = value;
                    OnPropertyChanged("NO_BucketQty_10");
                }
            }
        }
        //秤11已完成包装数量
        string _NO_BucketQty_11 = "0";
        public string NO_BucketQty_11
        {
            get { return _NO_BucketQty_11; }
            set
            {
                if (_NO_BucketQty_11 != value)
                {
                    _NO_BucketQty_11 = value;
                    OnPropertyChanged("NO_BucketQty_11");
                }
            }
        }
        //秤12已完成包装数量
        string _NO_BucketQty_12 = "0";
        /// <summary>
        /// Twelfth count; channels 13 to 24 follow with the same pattern.
        /// </summary>
        public string NO_BucketQty_12
        {
            get { return _NO_BucketQty_12; }
            set
            {
                if (_NO_BucketQty_12 != value)
                {
                    _NO_BucketQty_12 = value;
                    OnPropertyChanged("NO_BucketQty_12");
                }
            }
        }
        //秤13已完成包装数量
        string _NO_BucketQty_13 = "0";
        public string NO_BucketQty_13
        {
            get { return _NO_BucketQty_13; }
            set
            {
                if (_NO_BucketQty_13 != value)
                {
                    _NO_BucketQty_13 = value;
                    OnPropertyChanged("NO_BucketQty_13");
                }
            }
        }
        //秤14已完成包装数量
        string _NO_BucketQty_14 = "0";
        public string NO_BucketQty_14
        {
            get { return _NO_BucketQty_14; }
            set
            {
                if (_NO_BucketQty_14 != value)
                {
                    _NO_BucketQty_14 = value;
                    OnPropertyChanged("NO_BucketQty_14");
                }
            }
        }
        //秤15已完成包装数量
        string _NO_BucketQty_15 = "0";
        public string NO_BucketQty_15
        {
            get { return _NO_BucketQty_15; }
            set
            {
                if (_NO_BucketQty_15 != value)
                {
                    _NO_BucketQty_15 = value;
                    OnPropertyChanged("NO_BucketQty_15");
                }
            }
        }
        //秤16已完成包装数量
        string _NO_BucketQty_16 = "0";
        public string NO_BucketQty_16
        {
            get { return _NO_BucketQty_16; }
            set
            {
                if (_NO_BucketQty_16 != value)
                {
                    _NO_BucketQty_16 = value;
                    OnPropertyChanged("NO_BucketQty_16");
                }
            }
        }
        //秤17已完成包装数量
        string _NO_BucketQty_17 = "0";
        public string NO_BucketQty_17
        {
            get { return _NO_BucketQty_17; }
            set
            {
                if (_NO_BucketQty_17 != value)
                {
                    _NO_BucketQty_17 = value;
                    OnPropertyChanged("NO_BucketQty_17");
                }
            }
        }
        //秤18已完成包装数量
        string _NO_BucketQty_18 = "0";
        public string NO_BucketQty_18
        {
            get { return _NO_BucketQty_18; }
            set
            {
                if (_NO_BucketQty_18 != value)
                {
                    _NO_BucketQty_18 = value;
                    OnPropertyChanged("NO_BucketQty_18");
                }
            }
        }
        //秤19已完成包装数量
        string _NO_BucketQty_19 = "0";
        public string NO_BucketQty_19
        {
            get { return _NO_BucketQty_19; }
            set
            {
                if (_NO_BucketQty_19 != value)
                {
                    _NO_BucketQty_19 = value;
                    OnPropertyChanged("NO_BucketQty_19");
                }
            }
        }
        //秤20已完成包装数量
        string _NO_BucketQty_20 = "0";
        public string NO_BucketQty_20
        {
            get { return _NO_BucketQty_20; }
            set
            {
                if (_NO_BucketQty_20 != value)
                {
                    _NO_BucketQty_20 = value;
                    OnPropertyChanged("NO_BucketQty_20");
                }
            }
        }
        //秤21已完成包装数量
        string _NO_BucketQty_21 = "0";
        public string NO_BucketQty_21
        {
            get { return _NO_BucketQty_21; }
            set
            {
                if (_NO_BucketQty_21 != value)
                {
                    _NO_BucketQty_21 = value;
                    OnPropertyChanged("NO_BucketQty_21");
                }
            }
        }
        //秤22已完成包装数量
        string _NO_BucketQty_22 = "0";
        public string NO_BucketQty_22
        {
            get { return _NO_BucketQty_22; }
            set
            {
                if (_NO_BucketQty_22 != value)
                {
                    _NO_BucketQty_22 = value;
                    OnPropertyChanged("NO_BucketQty_22");
                }
            }
        }
        //秤23已完成包装数量
        string _NO_BucketQty_23 = "0";
        public string NO_BucketQty_23
        {
            get { return _NO_BucketQty_23; }
            set
            {
                if (_NO_BucketQty_23 != value)
                {
                    _NO_BucketQty_23 = value;
                    OnPropertyChanged("NO_BucketQty_23");
                }
            }
        }
        //秤24已完成包装数量
        string _NO_BucketQty_24 = "0";
        /// <summary>
        /// Last count, one per channel, 24 in all.
        /// </summary>
        public string NO_BucketQty_24
        {
            get { return _NO_BucketQty_24; }
            set
            {
                if (_NO_BucketQty_24 != value)
                {
                    _NO_BucketQty_24 = value;
                    OnPropertyChanged("NO_BucketQty_24");
                }
            }
        }

        #endregion

        #region 设定重量
        decimal _NO_SetWeight_1 = 0;
        /// <summary>
        /// Shared by channels 01 and 02; within this class it is written only by their NO_Metering
        /// setters, which store SetValue × 1000 on start and 0 on stop or when no formula is found.
        /// </summary>
        public decimal NO_SetWeight_1
        {
            get { return _NO_SetWeight_1; }
            set
            {
                // Prevents a repeat notification when both channels of the pair load the same
                // value.
                if (_NO_SetWeight_1 != value)
                {
                    _NO_SetWeight_1 = value;
                    OnPropertyChanged("NO_SetWeight_1");
                }
            }
        }
        decimal _NO_SetWeight_2 = 0;
        /// <summary>
        /// Shared by channels 03 and 04; written by their NO_Metering setters.
        /// </summary>
        public decimal NO_SetWeight_2
        {
            get { return _NO_SetWeight_2; }
            set
            {
                if (_NO_SetWeight_2 != value)
                {
                    _NO_SetWeight_2 = value;
                    OnPropertyChanged("NO_SetWeight_2");
                }
            }
        }
        decimal _NO_SetWeight_3 = 0;
        /// <summary>
        /// Shared by channels 05 and 06.
        /// </summary>
        public decimal NO_SetWeight_3
        {
            get { return _NO_SetWeight_3; }
            set
            {
                if (_NO_SetWeight_3 != value)
                {
                    _NO_SetWeight_3 = value;
                    OnPropertyChanged("NO_SetWeight_3");
                }
            }
        }
        decimal _NO_SetWeight_4 = 0;
        /// <summary>
        /// Shared by channels 07 and 08.
        /// </summary>
        public decimal NO_SetWeight_4
        {
            get { return _NO_SetWeight_4; }
            set
            {
                if (_NO_SetWeight_4 != value)
                {
                    _NO_SetWeight_4 = value;
                    OnPropertyChanged("NO_SetWeight_4");
                }
            }
        }
        decimal _NO_SetWeight_5 = 0;
        /// <summary>
        /// Shared by channels 09 and 10.
        /// </summary>
        public decimal NO_SetWeight_5
        {
            get { return _NO_SetWeight_5; }
            set
            {
                if (_NO_SetWeight_5 != value)
                {
                    _NO_SetWeight_5 = value;
                    OnPropertyChanged("NO_SetWeight_5");
                }
            }
        }
        decimal _NO_SetWeight_6 = 0;
        /// <summary>
        /// Shared by channels 11 and 12.
        /// </summary>
        public decimal NO_SetWeight_6
        {
            get { return _NO_SetWeight_6; }
            set
            {
                if (_NO_SetWeight_6 != value)
                {
                    _NO_SetWeight_6 = value;
                    OnPropertyChanged("NO_SetWeight_6");
                }
            }
        }
        decimal _NO_SetWeight_7 = 0;
        /// <summary>
        /// Shared by channels 13 and 14.
        /// </summary>
        public decimal NO_SetWeight_7
        {
            get { return _NO_SetWeight_7; }
            set
            {
                if (_NO_SetWeight_7 != value)
                {
                    _NO_SetWeight_7 = value;
                    OnPropertyChanged("NO_SetWeight_7");
                }
            }
        }
        decimal _NO_SetWeight_8 = 0;
        /// <summary>
        /// Shared by channels 15 and 16.
        /// </summary>
        public decimal NO_SetWeight_8
        {
            get { return _NO_SetWeight_8; }
            set
            {
                if (_NO_SetWeight_8 != value)
                {
                    _NO_SetWeight_8 = value;
                    OnPropertyChanged("NO_SetWeight_8");
                }
            }
        }
        decimal _NO_SetWeight_9 = 0;
        /// <summary>
        /// Shared by channels 17 and 18.
        /// </summary>
        public decimal NO_SetWeight_9
        {
            get { return _NO_SetWeight_9; }
            set
            {
                if (_NO_SetWeight_9 != value)
                {
                    _NO_SetWeight_9 = value;
                    OnPropertyChanged("NO_SetWeight_9");
                }
            }
        }
        decimal _NO_SetWeight_10 = 0;
        /// <summary>
        /// Shared by channels 19 and 20.
        /// </summary>
        public decimal NO_SetWeight_10
        {
            get { return _NO_SetWeight_10; }
            set
            {
                if (_NO_SetWeight_10 != value)
                {
                    _NO_SetWeight_10 = value;
                    OnPropertyChanged("NO_SetWeight_10");
                }
            }
        }
        decimal _NO_SetWeight_11 = 0;
        /// <summary>
        /// Shared by channels 21 and 22.
        /// </summary>
        public decimal NO_SetWeight_11
        {
            get { return _NO_SetWeight_11; }
            set
            {
                if (_NO_SetWeight_11 != value)
                {
                    _NO_SetWeight_11 = value;
                    OnPropertyChanged("NO_SetWeight_11");
                }
            }
        }
        decimal _NO_SetWeight_12 = 0;
        /// <summary>
        /// Shared by channels 23 and 24; NO_SetWeight_k always belongs to channels 2k-1 and 2k.
        /// </summary>
        public decimal NO_SetWeight_12
        {
            get { return _NO_SetWeight_12; }
            set
            {
                if (_NO_SetWeight_12 != value)
                {
                    _NO_SetWeight_12 = value;
                    OnPropertyChanged("NO_SetWeight_12");
                }
            }
        }

        #endregion

        #region 投料超时报警
        bool _Alarm_NO_1 = false;
        /// <summary>
        /// Unlike Alarm_NO_2 to Alarm_NO_12, this setter has no change check, so assigning the same
        /// value again still raises PropertyChanged.
        /// </summary>
        public bool Alarm_NO_1
        {
            get { return _Alarm_NO_1; }
            set
            {
                // Stores and notifies unconditionally, on every assignment.
                _Alarm_NO_1 = value; OnPropertyChanged("Alarm_NO_1");
            }
        }
        bool _Alarm_NO_2 = false;
        /// <summary>
        /// Notifies only on a change; no code in this class sets any of the alarm flags.
        /// </summary>
        public bool Alarm_NO_2
        {
            get { return _Alarm_NO_2; }
            set
            {
                if (_Alarm_NO_2 != value)
                {
                    _Alarm_NO_2 = value;
                    OnPropertyChanged("Alarm_NO_2");
                }
            }
        }
        bool _Alarm_NO_3 = false;
        public bool Alarm_NO_3
        {
            get { return _Alarm_NO_3; }
            set
            {
                if (_Alarm_NO_3 != value)
                {
                    _Alarm_NO_3 = value;
                    OnPropertyChanged("Alarm_NO_3");
                }
            }
        }
        bool _Alarm_NO_4 = false;
        public bool Alarm_NO_4
        {
            get { return _Alarm_NO_4; }
            set
            {
                if (_Alarm_NO_4 != value)
                {
                    _Alarm_NO_4 = value;
                    OnPropertyChanged("Alarm_NO_4");
                }
            }
        }
        bool _Alarm_NO_5 = false;
        public bool Alarm_NO_5
        {
            get { return _Alarm_NO_5; }
            set
            {
                if (_Alarm_NO_5 != value)
                {
                    _Alarm_NO_5 = value;
                    OnPropertyChanged("Alarm_NO_5");
                }
            }
        }
        bool _Alarm_NO_6 = false;
        public bool Alarm_NO_6
        {
            get { return _Alarm_NO_6; }
            set
            {
                if (_Alarm_NO_6 != value)
                {
                    _Alarm_NO_6 = value;
                    OnPropertyChanged("Alarm_NO_6");
                }
            }
        }
        bool _Alarm_NO_7 = false;
        public bool Alarm_NO_7
        {
            get { return _Alarm_NO_7; }
            set
            {
                if (_Alarm_NO_7 != value)
                {
                    _Alarm_NO_7 = value;
                    OnPropertyChanged("Alarm_NO_7");
                }
            }
        }
        bool _Alarm_NO_8 = false;
        public bool Alarm_NO_8
        {
            get { return _Alarm_NO_8; }
            set
            {
                if (_Alarm_NO_8 != value)
                {
                    _Alarm_NO_8 = value;
                    OnPropertyChanged("Alarm_NO_8");
                }
            }
        }
        bool _Alarm_NO_9 = false;
        public bool Alarm_NO_9
        {
            get { return _Alarm_NO_9; }
            set
            {
                if (_Alarm_NO_9 != value)
                {
                    _Alarm_NO_9 = value;
                    OnPropertyChanged("Alarm_NO_9");
                }
            }
        }
        bool _Alarm_NO_10 = false;
        /// <summary>
        /// Tenth alarm flag, with the change-only check.
        /// </summary>
        public bool Alarm_NO_10
        {
            get { return _Alarm_NO_10; }
            set
            {
                if (_Alarm_NO_10 != value)
                {
                    _Alarm_NO_10 = value;
                    OnPropertyChanged("Alarm_NO_10");
                }
            }
        }
        bool _Alarm_NO_11 = false;
        public bool Alarm_NO_11
        {
            get { return _Alarm_NO_11; }
            set
            {
                if (_Alarm_NO_11 != value)
                {
                    _Alarm_NO_11 = value;
                    OnPropertyChanged("Alarm_NO_11");
                }
            }
        }
        bool _Alarm_NO_12 = false;
        /// <summary>
        /// Last alarm flag; there are twelve, one per channel pair count rather than per channel.
        /// </summary>
        public bool Alarm_NO_12
        {
            get { return _Alarm_NO_12; }
            set
            {
                if (_Alarm_NO_12 != value)
                {
                    _Alarm_NO_12 = value;
                    OnPropertyChanged("Alarm_NO_12");
                }
            }
        }
        /// <summary>
        /// 秤01报警次数
        /// </summary>
        int _AlarmNum_NO_1 = 0;
        /// <summary>
        /// Like Alarm_NO_1, this counter has no change check and notifies on every assignment, even
        /// with an unchanged number.
        /// </summary>
        public int AlarmNum_NO_1
        {
            get { return _AlarmNum_NO_1; }
            set
            {
                _AlarmNum_NO_1 = value;
                OnPropertyChanged("AlarmNum_NO_1");
            }
        }

        /// <summary>
        /// 秤02报警次数
        /// </summary>
        int _AlarmNum_NO_2 = 0;
        /// <summary>
        /// From this counter onwards, notification happens only on a change.
        /// </summary>
        public int AlarmNum_NO_2
        {
            get { return _AlarmNum_NO_2; }
            set
            {
                if (_AlarmNum_NO_2 != value)
                {
                    _AlarmNum_NO_2 = value;
                    OnPropertyChanged("AlarmNum_NO_2");
                }
            }
        }
        /// <summary>
        /// 秤03报警次数
        /// </summary>
        int _AlarmNum_NO_3 = 0;
        public int AlarmNum_NO_3
        {
            get { return _AlarmNum_NO_3; }
            set
            {
                if (_AlarmNum_NO_3 != value)
                {
                    _AlarmNum_NO_3 = value;
                    OnPropertyChanged("AlarmNum_NO_3");
                }
            }
        }
        /// <summary>
        /// 秤04报警次数
        /// </summary>
        int _AlarmNum_NO_4 = 0;
        public int AlarmNum_NO_4
        {
            get { return _AlarmNum_NO_4; }
            set
            {
                if (_AlarmNum_NO_4 != value)
                {
                    _AlarmNum_NO_4 = value;
                    OnPropertyChanged("AlarmNum_NO_4");
                }
            }
        }
        /// <summary>
        /// 秤05报警次数
        /// </summary>
        int _AlarmNum_NO_5 = 0;
        public int AlarmNum_NO_5
        {
            get { return _AlarmNum_NO_5; }
            set
            {
                if (_AlarmNum_NO_5 != value)
                {
                    _AlarmNum_NO_5 = value;
                    OnPropertyChanged("AlarmNum_NO_5");
                }
            }
        }
        /// <summary>
        /// 秤06报警次数
        /// </summary>
        int _AlarmNum_NO_6 = 0;
        /// <summary>
        /// Sixth counter, notifying only on change.
        /// </summary>
        public int AlarmNum_NO_6
        {
            get { return _AlarmNum_NO_6; }
            set
            {
                if (_AlarmNum_NO_6 != value)
                {
                    _AlarmNum_NO_6 = value;
                    OnPropertyChanged("AlarmNum_NO_6");
                }
            }
        }
        /// <summary>
        /// 秤07报警次数
        /// </summary>
        int _AlarmNum_NO_7 = 0;
        public int AlarmNum_NO_7
        {
            get { return _AlarmNum_NO_7; }
            set
            {
                if (_AlarmNum_NO_7 != value)
                {
                    _AlarmNum_NO_7 = value;
                    OnPropertyChanged("AlarmNum_NO_7");
                }
            }
        }
        /// <summary>
        /// 秤08报警次数
        /// </summary>
        int _AlarmNum_NO_8 = 0;
        public int AlarmNum_NO_8
        {
            get { return _AlarmNum_NO_8; }
            set
            {
                if (_AlarmNum_NO_8 != value)
                {
                    _AlarmNum_NO_8 = value;
                    OnPropertyChanged("AlarmNum_NO_8");
                }
            }
        }
        /// <summary>
        /// 秤09报警次数
        /// </summary>
        int _AlarmNum_NO_9 = 0;
        public int AlarmNum_NO_9
        {
            get { return _AlarmNum_NO_9; }
            set
            {
                if (_AlarmNum_NO_9 != value)
                {
                    _AlarmNum_NO_9 = value;
                    OnPropertyChanged("AlarmNum_NO_9");
                }
            }
        }
        /// <summary>
        /// 秤10报警次数
        /// </summary>
        int _AlarmNum_NO_10 = 0;
        public int AlarmNum_NO_10
        {
            get { return _AlarmNum_NO_10; }
            set
            {
                if (_AlarmNum_NO_10 != value)
                {
                    _AlarmNum_NO_10 = value;
                    OnPropertyChanged("AlarmNum_NO_10");
                }
            }
        }
        /// <summary>
        /// 秤11报警次数
        /// </summary>
        int _AlarmNum_NO_11 = 0;
        public int AlarmNum_NO_11
        {
            get { return _AlarmNum_NO_11; }
            set
            {
                if (_AlarmNum_NO_11 != value)
                {
                    _AlarmNum_NO_11 = value;
                    OnPropertyChanged("AlarmNum_NO_11");
                }
            }
        }
        /// <summary>
        /// 秤12报警次数
        /// </summary>
        int _AlarmNum_NO_12 = 0;
        /// <summary>
        /// Last of the twelve alarm counters.
        /// </summary>
        public int AlarmNum_NO_12
        {
            get { return _AlarmNum_NO_12; }
            set
            {
                if (_AlarmNum_NO_12 != value)
                {
                    _AlarmNum_NO_12 = value;
                    OnPropertyChanged("AlarmNum_NO_12");
                }
            }
        }
        #endregion

        //当前泵正确的条码信息
        string _CorrectBarcode = "";
        /// <summary>
        /// Starts empty; the weighing logic in this class neither reads nor writes it.
        /// </summary>
        public string CorrectBarcode
        {
            get { return _CorrectBarcode; }
            set
            {
                // Ordinal string comparison; null and "" count as different values.
                if (_CorrectBarcode != value)
                {
                    _CorrectBarcode = value;
                    OnPropertyChanged("CorrectBarcode");
                }
            }
        }

        /// <summary>
        /// 读取方法返回值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue">返回值</param>
        private void FpWeighing_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Shared handler for every reader. It ignores the sender and identifies the channel
            // from each key of pointValue: keys DD02300, DD02302, … DD02346 step by two and map to
            // channels 01 … 24, and channels 2k-1 and 2k both use ScaleIndex[k-1]. Example:
            // DD02320 gives (2320 - 2300) / 2 + 1 = channel 11 and ScaleIndex[5]. An exception on
            // any key is logged and stops processing of the remaining keys.
            try
            {
                // Read on every call, so a change of Mtd.MeterDigits applies from the next result.
                // Example: a converted reading of 12345 stays 12345 with divisor 1 and becomes
                // 1234.5 with divisor 10.
                int divisor = (Mtd.MeterDigits == 3) ? 1 : 10;//毫克还是克

                // Results arriving while AutoModel is false are dropped before any key is
                // examined, so no formula value, record or queue update follows in manual mode.
                if (RealTimeValue_2412.AutoManualNotify.AutoModel == false)
                {
                    // Leaving here also skips MicroScale_2412.UpdateQueue, which otherwise runs
                    // through WeighingComplete.
                    return;
                }
                // An empty dictionary does nothing.
                if (pointValue.Keys.Count > 0)//读取保存成功
                {
                    // Reused across keys; each case assigns it before passing it on.
                    decimal weightValue = 0;
                    // A result may carry several keys; each is handled in turn and keys not listed
                    // below are ignored.
                    foreach (var key in pointValue.Keys)
                    {
                        switch (key)
                        {
                            // First register, channel 01.
                            case ("DD02300"):
                                // The Count guard keeps ScaleIndex[0] in range; with an empty
                                // ScaleIndex the reading is dropped.
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                                {
                                    // Convert16To10 turns the raw text into a number, which is
                                    // converted to text again, parsed as decimal and divided.
                                    // Example: a result of 2500 with divisor 10 gives 250.0. A
                                    // result that cannot be parsed throws and is caught below.
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    // Passes order 1, the queue index stored in ScaleIndex[0] and
                                    // the channel code "NO.01".
                                    WeighingComplete(1, StationUI.MicroScale_2412.ScaleIndex[0], "NO.01", weightValue);//称量完成
                                }
                                break;
                            // Channel 02 uses the same ScaleIndex entry as channel 01.
                            case ("DD02302"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 0)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    // Order 2 and code "NO.02", with the same queue index as
                                    // channel 01.
                                    WeighingComplete(2, StationUI.MicroScale_2412.ScaleIndex[0], "NO.02", weightValue);//称量完成
                                }
                                break;
                            // From here each pair of keys moves one ScaleIndex entry on: DD02304
                            // and DD02306 need at least two entries and use ScaleIndex[1].
                            case ("DD02304"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 1)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(3, StationUI.MicroScale_2412.ScaleIndex[1], "NO.03", weightValue);//称量完成
                                }
                                break;
                            // Channel 04, second key of the ScaleIndex[1] pair.
                            case ("DD02306"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 1)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(4, StationUI.MicroScale_2412.ScaleIndex[1], "NO.04", weightValue);//称量完成
                                }
                                break;
                            // Channel 05; needs three entries and uses ScaleIndex[2].
                            case ("DD02308"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 2)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(5, StationUI.MicroScale_2412.ScaleIndex[2], "NO.05", weightValue);//称量完成
                                }
                                break;
                            // Channel 06, sharing ScaleIndex[2] with channel 05.
                            case ("DD02310"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 2)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(6, StationUI.MicroScale_2412.ScaleIndex[2], "NO.06", weightValue);//称量完成
                                }
                                break;
                            // Channel 07; needs four entries and uses ScaleIndex[3].
                            case ("DD02312"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 3)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(7, StationUI.MicroScale_2412.ScaleIndex[3], "NO.07", weightValue);//称量完成
                                }
                                break;
                            // Channel 08, sharing ScaleIndex[3].
                            case ("DD02314"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 3)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(8, StationUI.MicroScale_2412.ScaleIndex[3], "NO.08", weightValue);//称量完成
                                }
                                break;
                            // Channel 09; needs five entries and uses ScaleIndex[4].
                            case ("DD02316"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 4)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(9, StationUI.MicroScale_2412.ScaleIndex[4], "NO.09", weightValue);//称量完成
                                }
                                break;
                            // Channel 10, sharing ScaleIndex[4].
                            case ("DD02318"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 4)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(10, StationUI.MicroScale_2412.ScaleIndex[4], "NO.10", weightValue);//称量完成
                                }
                                break;
                            // Channel 11; needs six entries and uses ScaleIndex[5].
                            case ("DD02320"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 5)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(11, StationUI.MicroScale_2412.ScaleIndex[5], "NO.11", weightValue);//称量完成
                                }
                                break;
                            // Channel 12, sharing ScaleIndex[5].
                            case ("DD02322"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 5)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(12, StationUI.MicroScale_2412.ScaleIndex[5], "NO.12", weightValue);//称量完成
                                }
                                break;
                            // Channel 13; needs seven entries and uses ScaleIndex[6].
                            case ("DD02324"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 6)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(13, StationUI.MicroScale_2412.ScaleIndex[6], "NO.13", weightValue);//称量完成
                                }
                                break;
                            // Channel 14, sharing ScaleIndex[6].
                            case ("DD02326"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 6)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(14, StationUI.MicroScale_2412.ScaleIndex[6], "NO.14", weightValue);//称量完成
                                }
                                break;
                            // Channel 15; needs eight entries and uses ScaleIndex[7].
                            case ("DD02328"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 7)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(15, StationUI.MicroScale_2412.ScaleIndex[7], "NO.15", weightValue);//称量完成
                                }
                                break;
                            // Channel 16, sharing ScaleIndex[7].
                            case ("DD02330"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 7)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(16, StationUI.MicroScale_2412.ScaleIndex[7], "NO.16", weightValue);//称量完成
                                }
                                break;
                            // Channel 17; needs nine entries and uses ScaleIndex[8].
                            case ("DD02332"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 8)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(17, StationUI.MicroScale_2412.ScaleIndex[8], "NO.17", weightValue);//称量完成
                                }
                                break;
                            // Channel 18, sharing ScaleIndex[8].
                            case ("DD02334"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 8)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(18, StationUI.MicroScale_2412.ScaleIndex[8], "NO.18", weightValue);//称量完成
                                }
                                break;
                            // Channel 19; needs ten entries and uses ScaleIndex[9].
                            case ("DD02336"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 9)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(19, StationUI.MicroScale_2412.ScaleIndex[9], "NO.19", weightValue);//称量完成
                                }
                                break;
                            // Channel 20, sharing ScaleIndex[9].
                            case ("DD02338"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 9)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(20, StationUI.MicroScale_2412.ScaleIndex[9], "NO.20", weightValue);//称量完成
                                }
                                break;
                            // Channel 21; needs eleven entries and uses ScaleIndex[10].
                            case ("DD02340"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 10)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(21, StationUI.MicroScale_2412.ScaleIndex[10], "NO.21", weightValue);//称量完成
                                }
                                break;
                            // Channel 22, sharing ScaleIndex[10].
                            case ("DD02342"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 10)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(22, StationUI.MicroScale_2412.ScaleIndex[10], "NO.22", weightValue);//称量完成
                                }
                                break;
                            // Channel 23; needs twelve entries and uses ScaleIndex[11].
                            case ("DD02344"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 11)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(23, StationUI.MicroScale_2412.ScaleIndex[11], "NO.23", weightValue);//称量完成
                                }
                                break;
                            // Last register, channel 24, sharing ScaleIndex[11]; the highest key
                            // handled is DD02346.
                            case ("DD02346"):
                                if (StationUI.MicroScale_2412.ScaleIndex.Count() > 11)
                                {
                                    weightValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / divisor;
                                    WeighingComplete(24, StationUI.MicroScale_2412.ScaleIndex[11], "NO.24", weightValue);//称量完成
                                }
                                break;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Logged as a PLC error and swallowed, so the code raising the event receives no
                // exception.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.PLC);
            }
        }

        /// <summary>
        /// 加料称量完成
        /// </summary>
        /// <param name="ChannelNo_Sort">通道序号</param>
        /// <param name="indexScale">秤下标</param>
        /// <param name="strChannelNo">通道编号</param>
        /// <param name="WeighingValue">称量值</param>
        private void WeighingComplete(int ChannelNo_Sort, int indexScale, string strChannelNo, decimal WeighingValue)
        {
            // Stores one finished weighing. If indexScale is not below the queue length nothing is
            // written, but UpdateQueue still runs. If the channel's formula exists, every formula
            // with that ChannelNo gets the new WeighingValue and one record is saved; otherwise a
            // new formula holding only code, order and weight is added and no record is saved.
            try
            {
                // Guards ElementAt: with 3 queued entries, indexScale 0 to 2 are processed and 3
                // is skipped.
                if (StationUI.MicroScale_2412.qScaleSchedulingModels.Count > indexScale)
                {
                    // A null list is replaced with an empty one so that the lookup and Add below
                    // can run; in that case the add branch follows.
                    if (StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels == null)
                    {
                        StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels = new System.Collections.Generic.List<FormulaModel>();
                    }
                    // The first formula whose ChannelNo equals strChannelNo; its ChannelNo and
                    // MaterialNo feed the record.
                    FormulaModel m_FormulasNotify = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.Where(w => w.ChannelNo == strChannelNo).FirstOrDefault();//根据通道编号获取配方
                    // No formula for the channel yet: the weight is kept in a new entry instead of
                    // being recorded.
                    if (m_FormulasNotify == null)
                    {
                        // The new entry has no MaterialNo or SetValue; a later result for the same
                        // channel finds it and then saves a record.
                        StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.Add(new FormulaModel()
                        {
                            ChannelNo = strChannelNo,
                            ChannelNo_Sort = ChannelNo_Sort,
                            WeighingValue = WeighingValue,
                        });
                    }
                    else
                    {
                        // Updates every entry with the channel code, so duplicates all receive the
                        // value, while the record below uses only the first match.
                        StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.ForEach(wv =>
                        {
                            // Plain string equality on the channel code, as in the lookup above.
                            if (wv.ChannelNo == strChannelNo)
                                wv.WeighingValue = WeighingValue;
                        });
                        #region 保存称量信息到数据库

                        // Own try block, so a database failure is logged as a DB error and the
                        // method still reaches UpdateQueue.
                        try
                        {
                            // A fresh record per weighing; values are copied from the queue entry
                            // and the matched formula.
                            WeighingRecordModel _WeighingRecordModel = new WeighingRecordModel();
                            // WorkOrderNo and the batch come from the queue entry at indexScale.
                            _WeighingRecordModel.WorkOrderNo = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(indexScale).WorkOrderNo;//工单编号
                            // CurrentBatch is read at save time, so it reflects the entry's batch
                            // when the result arrives.
                            _WeighingRecordModel.Batch = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(indexScale).CurrentBatch;//批次
                            _WeighingRecordModel.ChannelNo = m_FormulasNotify.ChannelNo;//通道编号
                            _WeighingRecordModel.MaterialNo = m_FormulasNotify.MaterialNo;//物料编号
                            // Stored as one thousandth of the handler's value. Example: 1234.5 is
                            // recorded as 1.2345.
                            _WeighingRecordModel.WeighingValue = WeighingValue / 1000;//称量值
                            // One record per received result; a repeated read of the same channel
                            // adds another record.
                            bWeighingRecord.AddRealTimeWeighingRecord(_WeighingRecordModel);//增加称量信息
                        }
                        catch (Exception ex)
                        {
                            // Logged as a DB error; the formula list already holds the new weight.
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.DB);
                        }
                        #endregion

                    }
                }
                // Runs after every result that reaches this method, also when indexScale was out
                // of range; it is skipped only when an exception outside the database block ends
                // the method.
                MicroScale_2412.UpdateQueue();
            }
            catch (Exception ex)
            {
                // Logged as a PLC error and swallowed; when this catch runs, UpdateQueue has not
                // been called for this result.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.PLC);
            }
        }
    }
}
