/*
 * Keeps the bindable state of a twenty-channel micro-batching scale, grouped into ten pairs of
 * channels, and records each channel's final weight when its metering stops. Switching a channel's
 * metering flag on copies the channel's formula SetValue × 1000 from a queued scheduling element
 * into the pair's set weight. Switching it off clears that set weight and, unless MachineType is
 * 99, sends a one-word read through that channel's FatekProtocol reader. Every reader reports to
 * one handler, which routes each reply by point key and scales the value by MeterDigits. The
 * handler then hands the value to WeighingComplete, which updates or adds the queued formula line,
 * stores a record when the line existed and refreshes the queue, and afterwards rewrites the
 * channel's set/actual text. Readers are created and subscribed only when the constructor finds a
 * device service named StationName.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Data;
using DeviceService;
using System.Collections.Generic;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.StationUI;
using Common;
using AutoScale.BLL.Forms;
using AutoScale.Model;
using System.Linq;
using AutoScale.Business.StationUI.OnLineManual;
using DeviceServiceEx;
using OPC.MicroScale;
using AutoScale.Business.Common;
using PCManualScale;
using System.Timers;
using FormulaModel = AutoScale.Business.StationUI.FormulaModel;

namespace AutoScale.Business.PropertyUI
{
    /// <summary>
    /// 微配料，实时称重提示
    /// </summary>
    public class MSRealTimeWeighingNotify : INotifyPropertyChanged
    {
        #region 

        /// <summary>
        /// FpWeighing gets the shared completion handler only at the end of the constructor. No
        /// setter here sends a request through it.
        /// </summary>
        FatekProtocol FpWeighing = new FatekProtocol();//称重数据读取       
        /// <summary>
        /// Each channel has its own reader for its stop-metering read. All twenty report to
        /// FpWeighing_ReadSeriesDataComplete, which tells channels apart by point key, not by
        /// sender.
        /// </summary>
        FatekProtocol FpWeighing_1 = null;
        /// <summary>
        /// FpWeighing_2 to FpWeighing_20 follow the same scheme. The number is the channel, and
        /// each reader is called only from the stop branch of the metering setter with that number,
        /// never from the other channel of its pair.
        /// </summary>
        FatekProtocol FpWeighing_2 = null;
        FatekProtocol FpWeighing_3 = null;
        FatekProtocol FpWeighing_4 = null;
        FatekProtocol FpWeighing_5 = null;
        FatekProtocol FpWeighing_6 = null;
        FatekProtocol FpWeighing_7 = null;
        FatekProtocol FpWeighing_8 = null;
        FatekProtocol FpWeighing_9 = null;
        FatekProtocol FpWeighing_10 = null;
        FatekProtocol FpWeighing_11 = null;
        FatekProtocol FpWeighing_12 = null;
        FatekProtocol FpWeighing_13 = null;
        FatekProtocol FpWeighing_14 = null;
        FatekProtocol FpWeighing_15 = null;
        FatekProtocol FpWeighing_16 = null;
        FatekProtocol FpWeighing_17 = null;
        FatekProtocol FpWeighing_18 = null;
        FatekProtocol FpWeighing_19 = null;
        /// <summary>
        /// If the constructor returns early, these readers stay null, yet no call reaches them.
        /// Each stop branch first looks up its device through deviceService?., which yields a null
        /// device when deviceService is null, so the read is skipped.
        /// </summary>
        FatekProtocol FpWeighing_20 = null;

        /// <summary>
        /// This holds the IP, Port, StationNo and "GetWeighing" group used for the channel reads.
        /// It stays null when no configured service is named StationName.
        /// </summary>
        AutoScale.Business.Common.SystemClass.DeviceService deviceService;
        /// <summary>
        /// This is used only in WeighingComplete, to store a reading for a channel that already has
        /// a formula line.
        /// </summary>
        B_WeighingRecord bWeighingRecord;

        #endregion

        #region Notify接口

        /// <summary>
        /// Channels come in ten pairs. Channels 2k-1 and 2k share NO_k, NO_SetWeight_k, Alarm_NO_k,
        /// AlarmNum_NO_k and one ScaleIndex slot. Each channel has its own metering flag, hopper
        /// flags, BucketQty and SetTargetValue. For example, channels 5 and 6 both show NO_3 and
        /// NO_SetWeight_3.
        /// </summary>
        public MSRealTimeWeighingNotify()
        {
            // This repeats the field initializer. The lookup below matches this exact string, case
            // included.
            StationName = "MMicroScale01";
            // This is created before the service lookup, so WeighingComplete has its record writer
            // however the constructor ends.
            bWeighingRecord = new B_WeighingRecord();
            // LINQ's Where throws when listDeviceServices is null, so the device list must be
            // loaded before this object is built. If several services carry the same name,
            // FirstOrDefault takes the first one in list order.
            deviceService = LoadDeviceXml.listDeviceServices.Where(N => N.Name == StationName).FirstOrDefault();

            // With no matching service the constructor returns before any reader is created or
            // subscribed, FpWeighing included. FpWeighing_1 to FpWeighing_20 and deviceService
            // then stay null, and no reply reaches FpWeighing_ReadSeriesDataComplete.
            if (deviceService == null) return;
            #region 固定日给料仓称重数据读取

            // Each reader is subscribed once. A second subscription elsewhere would run the
            // handler twice per reply and write each reading and record twice.
            FpWeighing_1 = new FatekProtocol();
            FpWeighing_1.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_2 = new FatekProtocol();
            FpWeighing_2.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_3 = new FatekProtocol();
            FpWeighing_3.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_4 = new FatekProtocol();
            FpWeighing_4.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_5 = new FatekProtocol();
            FpWeighing_5.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_6 = new FatekProtocol();
            FpWeighing_6.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_7 = new FatekProtocol();
            FpWeighing_7.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_8 = new FatekProtocol();
            FpWeighing_8.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_9 = new FatekProtocol();
            FpWeighing_9.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_10 = new FatekProtocol();
            FpWeighing_10.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_11 = new FatekProtocol();
            FpWeighing_11.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_12 = new FatekProtocol();
            FpWeighing_12.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_13 = new FatekProtocol();
            FpWeighing_13.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_14 = new FatekProtocol();
            FpWeighing_14.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_15 = new FatekProtocol();
            FpWeighing_15.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_16 = new FatekProtocol();
            FpWeighing_16.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_17 = new FatekProtocol();
            FpWeighing_17.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_18 = new FatekProtocol();
            FpWeighing_18.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_19 = new FatekProtocol();
            FpWeighing_19.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
            FpWeighing_20 = new FatekProtocol();
            FpWeighing_20.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;

            #endregion

            #region 称重数据读取

            // FpWeighing shares the handler, so any reply it delivers is routed by key like the
            // per-channel replies.
            FpWeighing.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;

            #endregion
        }

        /// <summary>
        /// Views bound to this object subscribe here. This class raises the event only through
        /// OnPropertyChanged, always with this instance as sender.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every setter except Alarm_NO_1 and AlarmNum_NO_1 calls this only after a real change.
        /// Names are string literals and must match the property names, or bindings won't refresh.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscriber the event field is null. A change made before any view binds is
            // stored but announced to no one.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        //摊拨单独准备     
        #region NO

        public string StationName = "MMicroScale01";

        /// <summary>
        /// _NO_k holds the live weight for channels 2k-1 and 2k: ten fields serve twenty channels.
        /// </summary>
        private decimal _NO_1 = 0;
        /// <summary>
        /// _NO_2 to _NO_10 continue the scheme, with _NO_10 serving channels 19 and 20. Each starts
        /// at 0, so a first live weight of 0 raises no change and rebuilds no text.
        /// </summary>
        private decimal _NO_2 = 0;
        private decimal _NO_3 = 0;
        private decimal _NO_4 = 0;
        private decimal _NO_5 = 0;
        private decimal _NO_6 = 0;
        private decimal _NO_7 = 0;
        private decimal _NO_8 = 0;
        private decimal _NO_9 = 0;
        private decimal _NO_10 = 0;

        /*执行称量与否 一行最多2个磅*/
        private bool _NO_Metering_1 = false;
        /// <summary>
        /// All metering flags start false. The first true on any channel runs its start branch,
        /// while a first false equals the stored value and sends no read.
        /// </summary>
        private bool _NO_Metering_2 = false;
        private bool _NO_Metering_3 = false;
        private bool _NO_Metering_4 = false;
        private bool _NO_Metering_5 = false;
        private bool _NO_Metering_6 = false;
        private bool _NO_Metering_7 = false;
        private bool _NO_Metering_8 = false;
        private bool _NO_Metering_9 = false;
        private bool _NO_Metering_10 = false;
        private bool _NO_Metering_11 = false;
        private bool _NO_Metering_12 = false;
        private bool _NO_Metering_13 = false;
        private bool _NO_Metering_14 = false;
        private bool _NO_Metering_15 = false;
        private bool _NO_Metering_16 = false;
        private bool _NO_Metering_17 = false;
        private bool _NO_Metering_18 = false;
        private bool _NO_Metering_19 = false;
        private bool _NO_Metering_20 = false;

        /*称量斗电磁阀开启关闭--防止用。*/
        private bool _BucketLocking_NO1 = true;
        /// <summary>
        /// Lock flags exist per channel, twenty for twenty channels, and all start true.
        /// </summary>
        private bool _BucketLocking_NO2 = true;
        private bool _BucketLocking_NO3 = true;
        private bool _BucketLocking_NO4 = true;
        private bool _BucketLocking_NO5 = true;
        private bool _BucketLocking_NO6 = true;
        private bool _BucketLocking_NO7 = true;
        private bool _BucketLocking_NO8 = true;
        private bool _BucketLocking_NO9 = true;
        private bool _BucketLocking_NO10 = true;
        private bool _BucketLocking_NO11 = true;
        private bool _BucketLocking_NO12 = true;
        private bool _BucketLocking_NO13 = true;
        private bool _BucketLocking_NO14 = true;
        private bool _BucketLocking_NO15 = true;
        private bool _BucketLocking_NO16 = true;
        private bool _BucketLocking_NO17 = true;
        private bool _BucketLocking_NO18 = true;
        private bool _BucketLocking_NO19 = true;
        private bool _BucketLocking_NO20 = true;

        /*给料斗余量 一行最多2个磅*/
        private string _NO_BucketQty_1 = "0";
        /// <summary>
        /// Hopper quantities are text starting as "0" and are compared as strings. "0" and "0.0"
        /// count as different values, so swapping one for the other is announced.
        /// </summary>
        private string _NO_BucketQty_2 = "0";
        private string _NO_BucketQty_3 = "0";
        private string _NO_BucketQty_4 = "0";
        private string _NO_BucketQty_5 = "0";
        private string _NO_BucketQty_6 = "0";
        private string _NO_BucketQty_7 = "0";
        private string _NO_BucketQty_8 = "0";
        private string _NO_BucketQty_9 = "0";
        private string _NO_BucketQty_10 = "0";
        private string _NO_BucketQty_11 = "0";
        private string _NO_BucketQty_12 = "0";
        private string _NO_BucketQty_13 = "0";
        private string _NO_BucketQty_14 = "0";
        private string _NO_BucketQty_15 = "0";
        private string _NO_BucketQty_16 = "0";
        private string _NO_BucketQty_17 = "0";
        private string _NO_BucketQty_18 = "0";
        private string _NO_BucketQty_19 = "0";
        private string _NO_BucketQty_20 = "0";

        /*"称量斗锁关"表示处于行车状态，不允许操作执行，退出称量状态 一行最多2个磅*/
        private bool _DischargeBucketLocking_NO1 = true;
        /// <summary>
        /// There are twenty of these, one per channel, whereas set weights and live weights exist
        /// once per pair.
        /// </summary>
        private bool _DischargeBucketLocking_NO2 = true;
        private bool _DischargeBucketLocking_NO3 = true;
        private bool _DischargeBucketLocking_NO4 = true;
        private bool _DischargeBucketLocking_NO5 = true;
        private bool _DischargeBucketLocking_NO6 = true;
        private bool _DischargeBucketLocking_NO7 = true;
        private bool _DischargeBucketLocking_NO8 = true;
        private bool _DischargeBucketLocking_NO9 = true;
        private bool _DischargeBucketLocking_NO10 = true;
        private bool _DischargeBucketLocking_NO11 = true;
        private bool _DischargeBucketLocking_NO12 = true;
        private bool _DischargeBucketLocking_NO13 = true;
        private bool _DischargeBucketLocking_NO14 = true;
        private bool _DischargeBucketLocking_NO15 = true;
        private bool _DischargeBucketLocking_NO16 = true;
        private bool _DischargeBucketLocking_NO17 = true;
        private bool _DischargeBucketLocking_NO18 = true;
        private bool _DischargeBucketLocking_NO19 = true;
        private bool _DischargeBucketLocking_NO20 = true;

        /*设定重量 一行最多2个磅*/
        private decimal _NO_SetWeight_1 = 0;
        /// <summary>
        /// _NO_SetWeight_k starts at 0. Within this class only the two metering setters of pair k
        /// write it: SetValue × 1000 on start and 0 on stop.
        /// </summary>
        private decimal _NO_SetWeight_2 = 0;
        private decimal _NO_SetWeight_3 = 0;
        private decimal _NO_SetWeight_4 = 0;
        private decimal _NO_SetWeight_5 = 0;
        private decimal _NO_SetWeight_6 = 0;
        private decimal _NO_SetWeight_7 = 0;
        private decimal _NO_SetWeight_8 = 0;
        private decimal _NO_SetWeight_9 = 0;
        private decimal _NO_SetWeight_10 = 0;

        /*实际重量/设定重量 一行最多2个磅*/
        private string _NO_SetTargetValue_1 = "0/0";
        /// <summary>
        /// Each channel has its own text even though its numbers come from fields its pair shares.
        /// Channels 1 and 2 therefore show different texts once their own final readings arrive.
        /// </summary>
        private string _NO_SetTargetValue_2 = "0/0";
        private string _NO_SetTargetValue_3 = "0/0";
        private string _NO_SetTargetValue_4 = "0/0";
        private string _NO_SetTargetValue_5 = "0/0";
        private string _NO_SetTargetValue_6 = "0/0";
        private string _NO_SetTargetValue_7 = "0/0";
        private string _NO_SetTargetValue_8 = "0/0";
        private string _NO_SetTargetValue_9 = "0/0";
        private string _NO_SetTargetValue_10 = "0/0";
        private string _NO_SetTargetValue_11 = "0/0";
        private string _NO_SetTargetValue_12 = "0/0";
        private string _NO_SetTargetValue_13 = "0/0";
        private string _NO_SetTargetValue_14 = "0/0";
        private string _NO_SetTargetValue_15 = "0/0";
        private string _NO_SetTargetValue_16 = "0/0";
        private string _NO_SetTargetValue_17 = "0/0";
        private string _NO_SetTargetValue_18 = "0/0";
        private string _NO_SetTargetValue_19 = "0/0";
        private string _NO_SetTargetValue_20 = "0/0";

        //报警信号  一行最多2个磅
        private bool _Alarm_NO_1 = false;
        /// <summary>
        /// Ten alarm flags cover twenty channels, one flag per pair, and all start false.
        /// </summary>
        private bool _Alarm_NO_2 = false;
        private bool _Alarm_NO_3 = false;
        private bool _Alarm_NO_4 = false;
        private bool _Alarm_NO_5 = false;
        private bool _Alarm_NO_6 = false;
        private bool _Alarm_NO_7 = false;
        private bool _Alarm_NO_8 = false;
        private bool _Alarm_NO_9 = false;
        private bool _Alarm_NO_10 = false;

        /// <summary>
        /// 控制报警次数 一行最多2个磅
        /// </summary>
        private int _AlarmNum_NO_1 = 0;
        /// <summary>
        /// Counts start at 0 and the setters put no bound on them, so any int is stored, negatives
        /// included.
        /// </summary>
        private int _AlarmNum_NO_2 = 0;
        private int _AlarmNum_NO_3 = 0;
        private int _AlarmNum_NO_4 = 0;
        private int _AlarmNum_NO_5 = 0;
        private int _AlarmNum_NO_6 = 0;
        private int _AlarmNum_NO_7 = 0;
        private int _AlarmNum_NO_8 = 0;
        private int _AlarmNum_NO_9 = 0;
        private int _AlarmNum_NO_10 = 0;
        #region 属性
        /// <summary>
        /// This is the live weight for channels 1 and 2. A new value rebuilds the set/actual text
        /// of whichever of the two is metering. An equal value does nothing, so repeated identical
        /// readings don't rebuild the text.
        /// </summary>
        public decimal NO_1
        {
            set
            {
                // Decimal equality ignores trailing zeros. After 123.4, assigning 123.40 counts as
                // equal, so nothing is stored, announced or rebuilt, and the stored scale stays
                // that of 123.4.
                if (_NO_1 != value)
                {
                    // The field is written before the notice and the rebuild, so both use the new
                    // weight.
                    _NO_1 = value;
                    // NO_1 is announced before either text changes. A listener that reads
                    // NO_SetTargetValue_1 from inside this notice still gets the previous text.
                    OnPropertyChanged("NO_1");

                    // The text is the set weight, then a slash, then the live weight.
                    // NO_SetWeight_1 = 250 with NO_1 = 123.4 gives "250/123.4".
                    if (this.NO_Metering_1)
                    {
                        // The concatenation formats both decimals with the current culture, so
                        // under a comma-decimal culture the text reads "250/123,4". The completion
                        // handler splits only on '/', so the separator doesn't affect it.
                        NO_SetTargetValue_1 = NO_SetWeight_1 + "/" + _NO_1;

                    }
                    // This test is separate, not an else of channel 1's test. With both flags true
                    // both texts are rebuilt, and with both false neither is.
                    if (this.NO_Metering_2)
                    {
                        // Channel 2 takes the same NO_SetWeight_1 and NO_1 as channel 1, so both
                        // texts match when both channels are metering.
                        NO_SetTargetValue_2 = NO_SetWeight_1 + "/" + _NO_1;

                    }
                }
            }
            get
            {
                return _NO_1;
            }
        }

        /// <summary>
        /// Pair 2 (channels 3 and 4) follows the same rule, and so does every NO_k: only metering
        /// channels of pair k are refreshed.
        /// </summary>
        public decimal NO_2
        {
            set
            {
                if (_NO_2 != value)
                {
                    _NO_2 = value;
                    OnPropertyChanged("NO_2");
                    // Channel 3 is the first channel of pair 2. With NO_SetWeight_2 = 100 and a
                    // new NO_2 of 98.5, its text becomes "100/98.5".
                    if (this.NO_Metering_3)
                    {
                        NO_SetTargetValue_3 = NO_SetWeight_2 + "/" + _NO_2;

                    }
                    // Channel 4 is built from the same two numbers, so while both channels meter
                    // their texts match until a final reading replaces one of them.
                    if (this.NO_Metering_4)
                    {
                        NO_SetTargetValue_4 = NO_SetWeight_2 + "/" + _NO_2;

                    }
                }
            }
            get
            {
                return _NO_2;
            }
        }

        /// <summary>
        /// NO_3 serves pair 3, channels 5 and 6, and takes its set part from NO_SetWeight_3.
        /// </summary>
        public decimal NO_3
        {
            set
            {
                // The metering setters change only the set weight, never the text. After channel 5
                // starts with 250, its text keeps the old set part until NO_3 next changes, and
                // then reads "250/" followed by the new weight.
                if (_NO_3 != value)
                {
                    _NO_3 = value;
                    OnPropertyChanged("NO_3");
                    if (this.NO_Metering_5)
                    {
                        NO_SetTargetValue_5 = NO_SetWeight_3 + "/" + _NO_3;

                    }
                    if (this.NO_Metering_6)
                    {
                        NO_SetTargetValue_6 = NO_SetWeight_3 + "/" + _NO_3;

                    }
                }
            }
            get
            {
                return _NO_3;
            }
        }

        /// <summary>
        /// NO_4 serves pair 4, channels 7 and 8, with NO_SetWeight_4 as the set part.
        /// </summary>
        public decimal NO_4
        {
            set
            {
                if (_NO_4 != value)
                {
                    _NO_4 = value;
                    OnPropertyChanged("NO_4");

                    // A stopped channel is skipped, so after its final reading channel 7's text
                    // keeps that reading instead of following the live NO_4.
                    if (this.NO_Metering_7)
                    {
                        NO_SetTargetValue_7 = NO_SetWeight_4 + "/" + _NO_4;

                    }
                    if (this.NO_Metering_8)
                    {
                        NO_SetTargetValue_8 = NO_SetWeight_4 + "/" + _NO_4;

                    }
                }
            }
            get
            {
                return _NO_4;
            }
        }

        /// <summary>
        /// NO_5 serves pair 5, channels 9 and 10, with NO_SetWeight_5 as the set part.
        /// </summary>
        public decimal NO_5
        {
            set
            {

                if (_NO_5 != value)
                {
                    _NO_5 = value;
                    OnPropertyChanged("NO_5");
                    if (this.NO_Metering_9)
                    {
                        // With NO_SetWeight_5 = 40 and NO_5 = 39.2, channel 9 shows "40/39.2".
                        NO_SetTargetValue_9 = NO_SetWeight_5 + "/" + _NO_5;

                    }
                    if (this.NO_Metering_10)
                    {
                        NO_SetTargetValue_10 = NO_SetWeight_5 + "/" + _NO_5;

                    }
                }
            }
            get
            {
                return _NO_5;
            }
        }

        /// <summary>
        /// NO_6 serves pair 6, channels 11 and 12, with NO_SetWeight_6 as the set part.
        /// </summary>
        public decimal NO_6
        {
            set
            {
                if (_NO_6 != value)
                {
                    _NO_6 = value;
                    OnPropertyChanged("NO_6");

                    if (this.NO_Metering_11)
                    {
                        NO_SetTargetValue_11 = NO_SetWeight_6 + "/" + _NO_6;

                    }
                    if (this.NO_Metering_12)
                    {
                        // Channel 12 reuses NO_SetWeight_6. If channel 11's start loaded 600 and
                        // channel 12's start then loaded 450, both texts show "450/..." on the
                        // next change of NO_6.
                        NO_SetTargetValue_12 = NO_SetWeight_6 + "/" + _NO_6;

                    }
                }
            }
            get
            {
                return _NO_6;
            }
        }

        /// <summary>
        /// NO_7 serves pair 7, channels 13 and 14, with NO_SetWeight_7 as the set part.
        /// </summary>
        public decimal NO_7
        {
            set
            {
                if (_NO_7 != value)
                {
                    _NO_7 = value;
                    OnPropertyChanged("NO_7");

                    if (this.NO_Metering_13)
                    {
                        NO_SetTargetValue_13 = NO_SetWeight_7 + "/" + _NO_7;

                    }
                    if (this.NO_Metering_14)
                    {
                        NO_SetTargetValue_14 = NO_SetWeight_7 + "/" + _NO_7;

                    }
                }
            }
            get
            {
                return _NO_7;
            }
        }

        /// <summary>
        /// NO_8 serves pair 8, channels 15 and 16, with NO_SetWeight_8 as the set part.
        /// </summary>
        public decimal NO_8
        {
            set
            {
                if (_NO_8 != value)
                {
                    _NO_8 = value;
                    OnPropertyChanged("NO_8");

                    if (this.NO_Metering_15)
                    {
                        NO_SetTargetValue_15 = NO_SetWeight_8 + "/" + _NO_8;

                    }
                    if (this.NO_Metering_16)
                    {
                        // After channel 15 stops, NO_SetWeight_8 is 0. If channel 16 still meters,
                        // its next rebuild reads "0/" followed by NO_8.
                        NO_SetTargetValue_16 = NO_SetWeight_8 + "/" + _NO_8;

                    }
                }
            }
            get
            {
                return _NO_8;
            }
        }

        /// <summary>
        /// NO_9 serves pair 9, channels 17 and 18, with NO_SetWeight_9 as the set part.
        /// </summary>
        public decimal NO_9
        {
            set
            {
                if (_NO_9 != value)
                {
                    _NO_9 = value;
                    OnPropertyChanged("NO_9");

                    if (this.NO_Metering_17)
                    {
                        // NO_SetWeight_9 = 900 and NO_9 = 875.5 give "900/875.5" for channel 17.
                        NO_SetTargetValue_17 = NO_SetWeight_9 + "/" + _NO_9;

                    }
                    if (this.NO_Metering_18)
                    {
                        NO_SetTargetValue_18 = NO_SetWeight_9 + "/" + _NO_9;

                    }
                }
            }
            get
            {
                return _NO_9;
            }
        }

        /// <summary>
        /// NO_10 serves pair 10, channels 19 and 20, the last pair, with NO_SetWeight_10 as the set
        /// part.
        /// </summary>
        public decimal NO_10
        {
            set
            {
                if (_NO_10 != value)
                {
                    _NO_10 = value;
                    OnPropertyChanged("NO_10");

                    if (this.NO_Metering_19)
                    {
                        NO_SetTargetValue_19 = NO_SetWeight_10 + "/" + _NO_10;

                    }
                    if (this.NO_Metering_20)
                    {
                        // No NO_k setter touches a channel outside its own pair, so channel 20's
                        // text changes here only through NO_10.
                        NO_SetTargetValue_20 = NO_SetWeight_10 + "/" + _NO_10;
                    }
                }
            }
            get
            {
                return _NO_10;
            }
        }

        /// <summary>
        /// This is channel 1's metering flag. Switching it on loads the channel's set weight from
        /// the batch queue. Switching it off requests the final weight from the PLC and clears the
        /// set weight. The field is stored first, and the NO_SetWeight_1 change is announced before
        /// the flag's own change. An equal value does nothing.
        /// </summary>
        public bool NO_Metering_1
        {
            set
            {
                // The check is against the stored flag. A second true doesn't reload the set
                // weight, and a false on a stopped channel sends no read, so picking up an edited
                // formula line takes a stop and a new start.
                if (_NO_Metering_1 != value)
                {
                    // The flag is stored before the branches. If the set-weight conversion below
                    // throws, the flag stays changed and no NO_Metering_1 notice is raised.
                    _NO_Metering_1 = value;
                    // The start branch reads ScaleIndex and the batch queue. The stop branch reads
                    // only the device configuration, then clears the set weight.
                    if (value)
                    {
                        // Pair 1 needs at least one ScaleIndex entry. With none, or a null
                        // ScaleIndex, the set weight is 0.
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            // A queue at least as long as ScaleIndex keeps ElementAt(Count() - 1)
                            // in range. A shorter queue sets the weight to 0 instead of throwing.
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count())
                            {
                                // Pair k reads queue element ScaleIndex.Count() - k. With 3
                                // ScaleIndex entries, pair 1 reads element 2 and pair 3 reads
                                // element 0. Only the formula line whose ChannelNo is "NO.01" is
                                // used, and a missing line gives a set weight of 0.
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 1).listFormulaModels.Where(w => w.ChannelNo == "NO.01").FirstOrDefault();

                                // FirstOrDefault took the first "NO.01" line, so any further line
                                // with that ChannelNo in the element plays no part in the set
                                // weight.
                                if (FormulaModelT != null)
                                {
                                    // SetValue is scaled by 1000 and then passed through double
                                    // text, which drops trailing decimal zeros. SetValue 0.2500
                                    // gives 250.0000, then "250.0000", then 250, so the text reads
                                    // "250/..." rather than "250.0000/...". Double keeps about 15
                                    // significant digits, so longer values are rounded. A result
                                    // below 0.0001 prints in exponent form, which Decimal.Parse
                                    // rejects, and the setter throws.
                                    NO_SetWeight_1 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // This is reached when the element has no "NO.01" line. The
                                    // pair's shared set weight is zeroed even if channel 2 had
                                    // loaded a value.
                                    NO_SetWeight_1 = 0;
                                }
                            }
                            else
                            {
                                // This is reached when the queue is shorter than ScaleIndex, for
                                // example 3 entries with only 2 queued elements.
                                NO_SetWeight_1 = 0;
                            }
                        }
                        else
                        {
                            // This is reached when ScaleIndex is null or has no entries.
                            NO_SetWeight_1 = 0;
                        }
                    }
                    else
                    {
                        // The final weight is requested only when MachineType isn't 99. With 99
                        // the set weight is just cleared, and no reading or record comes from this
                        // path.
                        if (Mtd.MachineType != 99)//手动
                        {
                            // A missing device service, "GetWeighing" group or device titled "01"
                            // only skips the read.
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "01").FirstOrDefault();
                            // deviceService can't be null here. A null service makes the ?. chain
                            // yield a null device, so the dereferences on the next line run only
                            // with a configured service.
                            if (device != null)
                            {
                                // The request is asynchronous. One word at device.IO_Address is
                                // requested here, and the value arrives later in
                                // FpWeighing_ReadSeriesDataComplete, keyed by the point the reader
                                // returns. Port must be numeric text or int.Parse throws before
                                // anything is sent.
                                FpWeighing_1.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // The set weight is cleared right after the request, without waiting for
                        // the reply. The handler keeps the set weight already in the set/actual
                        // text, not this 0.
                        NO_SetWeight_1 = 0;
                    }
                    // This is reached only when the flag changed and no step above threw. Its
                    // notice comes after any set-weight notice.
                    OnPropertyChanged("NO_Metering_1");
                }
            }
            get
            {
                return _NO_Metering_1;
            }
        }

        /// <summary>
        /// Channel 2 fills NO_SetWeight_1, which it shares with channel 1, from the "NO.02" line of
        /// the same queue element. Whichever channel of the pair changes last decides the shared
        /// set weight, and stopping either channel clears it for both.
        /// </summary>
        public bool NO_Metering_2
        {
            set
            {
                // Only channel 2's stored flag is compared; channel 1's state plays no part.
                // Starting channel 2 while channel 1 meters therefore reloads the shared weight.
                if (_NO_Metering_2 != value)
                {
                    _NO_Metering_2 = value;
                    if (value)
                    {
                        // This is the same entry test as channel 1, because both channels read the
                        // same queue element.
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 0)
                        {
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count())
                            {
                                // With 2 entries and 2 queued elements this reads element 1, the
                                // element channel 1 reads, and looks for the "NO.02" line in it.
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 1).listFormulaModels.Where(w => w.ChannelNo == "NO.02").FirstOrDefault();

                                if (FormulaModelT != null)
                                {
                                    // If channel 1 had loaded 250 and this line's SetValue is
                                    // 0.125, NO_SetWeight_1 becomes 125. Channel 1's text then
                                    // also shows "125/..." on the next NO_1 change.
                                    NO_SetWeight_1 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // An element without a "NO.02" line zeroes the pair's set
                                    // weight, even if channel 1's line had a value.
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
                    else
                    {
                        if (Mtd.MachineType != 99)//手动
                        {
                            // Title "02" selects channel 2's device in the first "GetWeighing"
                            // group. If several devices share that title, the first one is used.
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "02").FirstOrDefault();
                            if (device != null)
                            {
                                // The request goes through FpWeighing_2. In the shared handler,
                                // only the reply's key decides which channel's record and text it
                                // updates.
                                FpWeighing_2.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // This also zeroes channel 1's set weight. If channel 1 still meters, its
                        // next NO_1 change shows "0/" followed by the weight until a start reloads
                        // it.
                        NO_SetWeight_1 = 0;
                    }
                    OnPropertyChanged("NO_Metering_2");
                }
            }
            get
            {
                return _NO_Metering_2;
            }
        }

        /// <summary>
        /// Channel 3 opens pair 2. It needs more than one ScaleIndex entry and a queue of at least
        /// Count() - 1 elements, then reads element Count() - 2. With 2 entries that is element 0.
        /// It fills NO_SetWeight_2 from line "NO.03", and stopping reads device "03" through
        /// FpWeighing_3.
        /// </summary>
        public bool NO_Metering_3
        {
            set
            {
                if (_NO_Metering_3 != value)
                {
                    // The flag is stored first, so while NO_SetWeight_2's notice is raised below,
                    // the getter already reports channel 3 as metering.
                    _NO_Metering_3 = value;
                    if (value)
                    {
                        // Count() > 1 is needed because pair 2 reads element Count() - 2. With a
                        // single entry the set weight is 0.
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 1)
                        {
                            // Queue length ≥ Count() - 1 keeps ElementAt(Count() - 2) in range. In
                            // general pair k requires length ≥ Count() - (k - 1) for element
                            // Count() - k.
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count() - 1)
                            {
                                // With 5 entries and at least 4 queued elements, this reads
                                // element 3 and looks for line "NO.03".
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 2).listFormulaModels.Where(w => w.ChannelNo == "NO.03").FirstOrDefault();

                                if (FormulaModelT != null)
                                {
                                    // SetValue 0.375 gives 375 here.
                                    NO_SetWeight_2 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_2 = 0;
                                }
                            }
                            else
                            {
                                // Five entries with only 3 queued elements land here.
                                NO_SetWeight_2 = 0;
                            }
                        }
                        else
                        {
                            // A null ScaleIndex, or one with fewer than two entries, lands here.
                            NO_SetWeight_2 = 0;
                        }
                    }
                    else
                    {
                        if (Mtd.MachineType != 99)//手动
                        {
                            // The group and device are looked up again on each stop, so a change
                            // to the loaded device list applies from the next stop on.
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "03").FirstOrDefault();
                            if (device != null)
                            {
                                FpWeighing_3.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // This zeroes NO_SetWeight_2 for channel 4 too. Channel 4's text keeps its
                        // previous set part until NO_2 next changes while it meters.
                        NO_SetWeight_2 = 0;
                    }
                    // This is raised after the NO_SetWeight_2 notice, so listeners see the set
                    // weight become 0 before they see channel 3 stop.
                    OnPropertyChanged("NO_Metering_3");
                }
            }
            get
            {
                return _NO_Metering_3;
            }
        }

        /// <summary>
        /// Channel 4 uses the same queue element as channel 3 but its own "NO.04" line and device
        /// "04". The last writer of NO_SetWeight_2 wins, and stopping either channel clears it.
        /// </summary>
        public bool NO_Metering_4
        {
            set
            {
                if (_NO_Metering_4 != value)
                {
                    _NO_Metering_4 = value;
                    if (value)
                    {
                        // This is the same Count() > 1 test as channel 3. Pair 2 never reads
                        // element Count() - 1, which belongs to pair 1.
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 1)
                        {
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count() - 1)
                            {
                                // With exactly 2 entries this reads element 0, the element channel
                                // 3 reads, and finds line "NO.04".
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 2).listFormulaModels.Where(w => w.ChannelNo == "NO.04").FirstOrDefault();

                                if (FormulaModelT != null)
                                {
                                    // SetValue 0.5 yields 500. If channel 3 had loaded 250, the
                                    // next NO_2 change shows 500 as the set part for both
                                    // channels.
                                    NO_SetWeight_2 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.04" line in the element gives 0 for the whole pair.
                                    NO_SetWeight_2 = 0;
                                }
                            }
                            else
                            {
                                // A queue shorter than Count() - 1 lands here, for example 4
                                // entries with only 2 queued elements.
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
                        if (Mtd.MachineType != 99)//手动
                        {
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "04").FirstOrDefault();
                            if (device != null)
                            {
                                // FpWeighing_4 carries this request for one word at device "04"'s
                                // address.
                                FpWeighing_4.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // This clears the pair's target whether or not channel 3 is still
                        // metering.
                        NO_SetWeight_2 = 0;
                    }
                    OnPropertyChanged("NO_Metering_4");
                }
            }
            get
            {
                return _NO_Metering_4;
            }
        }

        /// <summary>
        /// Channel 5 opens pair 3. It needs more than two ScaleIndex entries and a queue of at
        /// least Count() - 2, reads element Count() - 3 and line "NO.05", and fills NO_SetWeight_3.
        /// Stopping reads device "05" through FpWeighing_5.
        /// </summary>
        public bool NO_Metering_5
        {
            set
            {
                if (_NO_Metering_5 != value)
                {
                    _NO_Metering_5 = value;
                    if (value)
                    {
                        // Count() > 2 is needed because element Count() - 3 requires a third
                        // entry. With exactly 3 entries, element 0 is read.
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 2)
                        {
                            // With 6 entries the queue needs at least 4 elements, and element 3 is
                            // read.
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count() - 2)
                            {
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 3).listFormulaModels.Where(w => w.ChannelNo == "NO.05").FirstOrDefault();

                                if (FormulaModelT != null)
                                {
                                    // SetValue 0.0625 gives 62.5 for NO_SetWeight_3, which channel
                                    // 6 shares.
                                    NO_SetWeight_3 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_3 = 0;
                                }
                            }
                            else
                            {
                                // This is reached when, for example, 6 entries meet a queue of
                                // only 3 elements.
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
                        if (Mtd.MachineType != 99)//手动
                        {
                            // Device "05" in the first "GetWeighing" group supplies channel 5's
                            // address.
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "05").FirstOrDefault();
                            if (device != null)
                            {
                                FpWeighing_5.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // This zeroes the value for channel 6 too, while channel 6's own flag
                        // stays as it is.
                        NO_SetWeight_3 = 0;
                    }
                    // The flag notice follows the set-weight notice, as in each metering setter.
                    OnPropertyChanged("NO_Metering_5");
                }
            }
            get
            {
                return _NO_Metering_5;
            }
        }

        /// <summary>
        /// Channel 6 shares NO_SetWeight_3 and queue element Count() - 3 with channel 5 and reads
        /// line "NO.06" and device "06".
        /// </summary>
        public bool NO_Metering_6
        {
            set
            {
                if (_NO_Metering_6 != value)
                {
                    _NO_Metering_6 = value;
                    if (value)
                    {
                        // This is the same Count() > 2 test as channel 5.
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 2)
                        {
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count() - 2)
                            {
                                // This reads the element channel 5 reads, but line "NO.06".
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 3).listFormulaModels.Where(w => w.ChannelNo == "NO.06").FirstOrDefault();

                                if (FormulaModelT != null)
                                {
                                    // This overwrites any value channel 5 loaded. A later start of
                                    // channel 5 would overwrite it again.
                                    NO_SetWeight_3 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.06" line gives 0 for the pair.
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
                    else
                    {
                        if (Mtd.MachineType != 99)//手动
                        {
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "06").FirstOrDefault();
                            if (device != null)
                            {
                                // The request goes through FpWeighing_6. Its reply is told apart
                                // from channel 5's only by its key.
                                FpWeighing_6.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // After this, channel 5's next rebuild while metering shows "0/" followed
                        // by NO_3.
                        NO_SetWeight_3 = 0;
                    }
                    OnPropertyChanged("NO_Metering_6");
                }
            }
            get
            {
                return _NO_Metering_6;
            }
        }

        /// <summary>
        /// Channel 7 opens pair 4. It needs more than three entries and a queue of at least Count()
        /// - 3, reads element Count() - 4 and line "NO.07", and fills NO_SetWeight_4. Stopping
        /// reads device "07".
        /// </summary>
        public bool NO_Metering_7
        {
            set
            {
                if (_NO_Metering_7 != value)
                {
                    _NO_Metering_7 = value;
                    if (value)
                    {
                        // Four entries are the minimum for pair 4. With exactly 4 entries, element
                        // 0 is read.
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 3)
                        {
                            // With 7 entries the queue needs at least 4 elements, and element 3 is
                            // read.
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count() - 3)
                            {
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 4).listFormulaModels.Where(w => w.ChannelNo == "NO.07").FirstOrDefault();

                                if (FormulaModelT != null)
                                {
                                    // SetValue 0.75 gives 750 for NO_SetWeight_4.
                                    NO_SetWeight_4 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_4 = 0;
                                }
                            }
                            else
                            {
                                // Seven entries with only 3 queued elements land here.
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
                        if (Mtd.MachineType != 99)//手动
                        {
                            // Title "07" picks channel 7's device in the group.
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "07").FirstOrDefault();
                            if (device != null)
                            {
                                FpWeighing_7.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // Channel 8 loses its set weight too, while its own flag stays as it was.
                        NO_SetWeight_4 = 0;
                    }
                    OnPropertyChanged("NO_Metering_7");
                }
            }
            get
            {
                return _NO_Metering_7;
            }
        }

        /// <summary>
        /// Channel 8 shares NO_SetWeight_4 and element Count() - 4 with channel 7 and uses line
        /// "NO.08" and device "08".
        /// </summary>
        public bool NO_Metering_8
        {
            set
            {
                if (_NO_Metering_8 != value)
                {
                    _NO_Metering_8 = value;
                    if (value)
                    {
                        // This is the same Count() > 3 test as channel 7.
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 3)
                        {
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count() - 3)
                            {
                                // This reads element Count() - 4, as channel 7 does, but line
                                // "NO.08".
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 4).listFormulaModels.Where(w => w.ChannelNo == "NO.08").FirstOrDefault();

                                if (FormulaModelT != null)
                                {
                                    // SetValue 0.3125 gives 312.5 and replaces whatever channel 7
                                    // loaded.
                                    NO_SetWeight_4 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.08" line gives 0 for the pair.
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
                    else
                    {
                        if (Mtd.MachineType != 99)//手动
                        {
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "08").FirstOrDefault();
                            if (device != null)
                            {
                                // FpWeighing_8 requests one word at device "08"'s address.
                                FpWeighing_8.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // This zeroes pair 4's target for channel 7 as well.
                        NO_SetWeight_4 = 0;
                    }
                    OnPropertyChanged("NO_Metering_8");
                }
            }
            get
            {
                return _NO_Metering_8;
            }
        }

        /// <summary>
        /// Channel 9 opens pair 5. It needs more than four entries and a queue of at least Count()
        /// - 4, reads element Count() - 5 and line "NO.09", and fills NO_SetWeight_5. Stopping
        /// reads device "09".
        /// </summary>
        public bool NO_Metering_9
        {
            set
            {
                if (_NO_Metering_9 != value)
                {
                    _NO_Metering_9 = value;
                    if (value)
                    {
                        // Five entries are the minimum for pair 5. With exactly 5 entries, element
                        // 0 is read.
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 4)
                        {
                            // With 8 entries the queue needs at least 4 elements, and element 3 is
                            // read.
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count() - 4)
                            {
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 5).listFormulaModels.Where(w => w.ChannelNo == "NO.09").FirstOrDefault();

                                if (FormulaModelT != null)
                                {
                                    // SetValue 2 gives 2000 for NO_SetWeight_5.
                                    NO_SetWeight_5 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_5 = 0;
                                }
                            }
                            else
                            {
                                // Eight entries with only 3 queued elements land here.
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
                        if (Mtd.MachineType != 99)//手动
                        {
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "09").FirstOrDefault();
                            if (device != null)
                            {
                                // FpWeighing_9 carries channel 9's request.
                                FpWeighing_9.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // Channel 10's set weight is the same field and is cleared too.
                        NO_SetWeight_5 = 0;
                    }
                    OnPropertyChanged("NO_Metering_9");
                }
            }
            get
            {
                return _NO_Metering_9;
            }
        }

        /// <summary>
        /// Channel 10 shares NO_SetWeight_5 and element Count() - 5 with channel 9 and uses line
        /// "NO.10" and device "10".
        /// </summary>
        public bool NO_Metering_10
        {
            set
            {
                if (_NO_Metering_10 != value)
                {
                    _NO_Metering_10 = value;
                    if (value)
                    {
                        // This is the same Count() > 4 test as channel 9.
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 4)
                        {
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count() - 4)
                            {
                                // This reads the same element as channel 9, but line "NO.10".
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 5).listFormulaModels.Where(w => w.ChannelNo == "NO.10").FirstOrDefault();

                                if (FormulaModelT != null)
                                {
                                    // SetValue 0.25 gives 250. Whichever of channels 9 and 10
                                    // starts later decides the pair's value.
                                    NO_SetWeight_5 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.10" line gives 0 for the pair.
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
                    else
                    {
                        if (Mtd.MachineType != 99)//手动
                        {
                            // Title "10" picks channel 10's device.
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "10").FirstOrDefault();
                            if (device != null)
                            {
                                FpWeighing_10.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // From here on channel 9 also reads 0 as its set weight.
                        NO_SetWeight_5 = 0;
                    }
                    OnPropertyChanged("NO_Metering_10");
                }
            }
            get
            {
                return _NO_Metering_10;
            }
        }

        /// <summary>
        /// Channel 11 opens pair 6. It needs more than five entries and a queue of at least Count()
        /// - 5, reads element Count() - 6 and line "NO.11", and fills NO_SetWeight_6. Stopping
        /// reads device "11".
        /// </summary>
        public bool NO_Metering_11
        {
            set
            {
                if (_NO_Metering_11 != value)
                {
                    _NO_Metering_11 = value;
                    if (value)
                    {
                        // Six entries are the minimum for pair 6. With exactly 6 entries, element
                        // 0 is read.
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 5)
                        {
                            // With 10 entries the queue needs at least 5 elements, and element 4
                            // is read.
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count() - 5)
                            {
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 6).listFormulaModels.Where(w => w.ChannelNo == "NO.11").FirstOrDefault();

                                if (FormulaModelT != null)
                                {
                                    // SetValue 0.625 gives 625 for NO_SetWeight_6.
                                    NO_SetWeight_6 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_6 = 0;
                                }
                            }
                            else
                            {
                                // Ten entries with only 4 queued elements land here.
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
                        if (Mtd.MachineType != 99)//手动
                        {
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "11").FirstOrDefault();
                            if (device != null)
                            {
                                // FpWeighing_11 carries channel 11's request.
                                FpWeighing_11.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // Pair 6's target drops to 0 for channel 12 as well.
                        NO_SetWeight_6 = 0;
                    }
                    OnPropertyChanged("NO_Metering_11");
                }
            }
            get
            {
                return _NO_Metering_11;
            }
        }

        /// <summary>
        /// Channel 12 shares NO_SetWeight_6 and element Count() - 6 with channel 11 and uses line
        /// "NO.12" and device "12".
        /// </summary>
        public bool NO_Metering_12
        {
            set
            {
                if (_NO_Metering_12 != value)
                {
                    _NO_Metering_12 = value;
                    if (value)
                    {
                        // This is the same Count() > 5 test as channel 11.
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 5)
                        {
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count() - 5)
                            {
                                // This reads the same element as channel 11, but line "NO.12".
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 6).listFormulaModels.Where(w => w.ChannelNo == "NO.12").FirstOrDefault();

                                if (FormulaModelT != null)
                                {
                                    // SetValue 0.4375 gives 437.5.
                                    NO_SetWeight_6 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.12" line gives 0 for the pair.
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
                    else
                    {
                        if (Mtd.MachineType != 99)//手动
                        {
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "12").FirstOrDefault();
                            if (device != null)
                            {
                                // FpWeighing_12 carries channel 12's request.
                                FpWeighing_12.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // Channel 11's target is cleared along with it.
                        NO_SetWeight_6 = 0;
                    }
                    OnPropertyChanged("NO_Metering_12");
                }
            }
            get
            {
                return _NO_Metering_12;
            }
        }

        /// <summary>
        /// Channel 13 opens pair 7. It needs more than six entries and a queue of at least Count()
        /// - 6, reads element Count() - 7 and line "NO.13", and fills NO_SetWeight_7. Stopping
        /// reads device "13".
        /// </summary>
        public bool NO_Metering_13
        {
            set
            {
                if (_NO_Metering_13 != value)
                {
                    _NO_Metering_13 = value;
                    if (value)
                    {
                        // Seven entries are the minimum for pair 7. With exactly 7 entries,
                        // element 0 is read.
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 6)
                        {
                            // With 9 entries the queue needs at least 3 elements, and element 2 is
                            // read.
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count() - 6)
                            {
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 7).listFormulaModels.Where(w => w.ChannelNo == "NO.13").FirstOrDefault();

                                if (FormulaModelT != null)
                                {
                                    // SetValue 0.03125 gives 31.25.
                                    NO_SetWeight_7 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_7 = 0;
                                }
                            }
                            else
                            {
                                // Nine entries with only 2 queued elements land here.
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
                        if (Mtd.MachineType != 99)//手动
                        {
                            // Title "13" picks channel 13's device.
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "13").FirstOrDefault();
                            if (device != null)
                            {
                                FpWeighing_13.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // Pair 7's target drops to 0 for channel 14 too.
                        NO_SetWeight_7 = 0;
                    }
                    OnPropertyChanged("NO_Metering_13");
                }
            }
            get
            {
                return _NO_Metering_13;
            }
        }

        /// <summary>
        /// Channel 14 shares NO_SetWeight_7 and element Count() - 7 with channel 13 and uses line
        /// "NO.14" and device "14".
        /// </summary>
        public bool NO_Metering_14
        {
            set
            {
                if (_NO_Metering_14 != value)
                {
                    _NO_Metering_14 = value;
                    if (value)
                    {
                        // This is the same Count() > 6 test as channel 13.
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 6)
                        {
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count() - 6)
                            {
                                // This reads the same element as channel 13, but line "NO.14".
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 7).listFormulaModels.Where(w => w.ChannelNo == "NO.14").FirstOrDefault();

                                if (FormulaModelT != null)
                                {
                                    // SetValue 0.1875 gives 187.5 and replaces what channel 13
                                    // loaded.
                                    NO_SetWeight_7 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.14" line gives 0 for the pair.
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
                    else
                    {
                        if (Mtd.MachineType != 99)//手动
                        {
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "14").FirstOrDefault();
                            if (device != null)
                            {
                                // FpWeighing_14 carries channel 14's request.
                                FpWeighing_14.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // From its next rebuild on, channel 13 shows 0 as its set part.
                        NO_SetWeight_7 = 0;
                    }
                    OnPropertyChanged("NO_Metering_14");
                }
            }
            get
            {
                return _NO_Metering_14;
            }
        }

        /// <summary>
        /// Channel 15 opens pair 8. It needs more than seven entries and a queue of at least
        /// Count() - 7, reads element Count() - 8 and line "NO.15", and fills NO_SetWeight_8.
        /// Stopping reads device "15".
        /// </summary>
        public bool NO_Metering_15
        {
            set
            {
                if (_NO_Metering_15 != value)
                {
                    _NO_Metering_15 = value;
                    if (value)
                    {
                        // Eight entries are the minimum for pair 8. With exactly 8 entries,
                        // element 0 is read.
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 7)
                        {
                            // With 12 entries the queue needs at least 5 elements, and element 4
                            // is read.
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count() - 7)
                            {
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 8).listFormulaModels.Where(w => w.ChannelNo == "NO.15").FirstOrDefault();

                                if (FormulaModelT != null)
                                {
                                    // SetValue 1.25 gives 1250.
                                    NO_SetWeight_8 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_8 = 0;
                                }
                            }
                            else
                            {
                                // Twelve entries with only 4 queued elements land here.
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
                        if (Mtd.MachineType != 99)//手动
                        {
                            // Title "15" picks channel 15's device.
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "15").FirstOrDefault();
                            if (device != null)
                            {
                                FpWeighing_15.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // Channel 16's target drops to 0 as well.
                        NO_SetWeight_8 = 0;
                    }
                    OnPropertyChanged("NO_Metering_15");
                }
            }
            get
            {
                return _NO_Metering_15;
            }
        }

        /// <summary>
        /// Channel 16 shares NO_SetWeight_8 and element Count() - 8 with channel 15 and uses line
        /// "NO.16" and device "16".
        /// </summary>
        public bool NO_Metering_16
        {
            set
            {
                if (_NO_Metering_16 != value)
                {
                    _NO_Metering_16 = value;
                    if (value)
                    {
                        // This is the same Count() > 7 test as channel 15.
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 7)
                        {
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count() - 7)
                            {
                                // This reads the same element as channel 15, but line "NO.16".
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 8).listFormulaModels.Where(w => w.ChannelNo == "NO.16").FirstOrDefault();

                                if (FormulaModelT != null)
                                {
                                    // SetValue 0.875 gives 875.
                                    NO_SetWeight_8 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.16" line gives 0 for the pair.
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
                    else
                    {
                        if (Mtd.MachineType != 99)//手动
                        {
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "16").FirstOrDefault();
                            if (device != null)
                            {
                                // FpWeighing_16 carries channel 16's request.
                                FpWeighing_16.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // Channel 15's target drops to 0 as well.
                        NO_SetWeight_8 = 0;
                    }
                    OnPropertyChanged("NO_Metering_16");
                }
            }
            get
            {
                return _NO_Metering_16;
            }
        }

        /// <summary>
        /// Channel 17 opens pair 9. It needs more than eight entries and a queue of at least
        /// Count() - 8, reads element Count() - 9 and line "NO.17", and fills NO_SetWeight_9.
        /// Stopping reads device "17".
        /// </summary>
        public bool NO_Metering_17
        {
            set
            {
                if (_NO_Metering_17 != value)
                {
                    _NO_Metering_17 = value;
                    if (value)
                    {
                        // Nine entries are the minimum for pair 9. With exactly 9 entries, element
                        // 0 is read.
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 8)
                        {
                            // With 11 entries the queue needs at least 3 elements, and element 2
                            // is read.
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count() - 8)
                            {
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 9).listFormulaModels.Where(w => w.ChannelNo == "NO.17").FirstOrDefault();

                                if (FormulaModelT != null)
                                {
                                    // SetValue 1.5 gives 1500.
                                    NO_SetWeight_9 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_9 = 0;
                                }
                            }
                            else
                            {
                                // Eleven entries with only 2 queued elements land here.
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
                        if (Mtd.MachineType != 99)//手动
                        {
                            // Title "17" picks channel 17's device.
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "17").FirstOrDefault();
                            if (device != null)
                            {
                                FpWeighing_17.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // Channel 18's target is cleared too.
                        NO_SetWeight_9 = 0;
                    }
                    OnPropertyChanged("NO_Metering_17");
                }
            }
            get
            {
                return _NO_Metering_17;
            }
        }

        /// <summary>
        /// Channel 18 shares NO_SetWeight_9 and element Count() - 9 with channel 17 and uses line
        /// "NO.18" and device "18".
        /// </summary>
        public bool NO_Metering_18
        {
            set
            {
                if (_NO_Metering_18 != value)
                {
                    _NO_Metering_18 = value;
                    if (value)
                    {
                        // This is the same Count() > 8 test as channel 17.
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 8)
                        {
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count() - 8)
                            {
                                // This reads the same element as channel 17, but line "NO.18".
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 9).listFormulaModels.Where(w => w.ChannelNo == "NO.18").FirstOrDefault();

                                if (FormulaModelT != null)
                                {
                                    // SetValue 0.15625 gives 156.25.
                                    NO_SetWeight_9 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.18" line gives 0 for the pair.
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
                    else
                    {
                        if (Mtd.MachineType != 99)//手动
                        {
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "18").FirstOrDefault();
                            if (device != null)
                            {
                                // FpWeighing_18 carries channel 18's request.
                                FpWeighing_18.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // Channel 17's target is cleared along with it.
                        NO_SetWeight_9 = 0;
                    }
                    OnPropertyChanged("NO_Metering_18");
                }
            }
            get
            {
                return _NO_Metering_18;
            }
        }

        /// <summary>
        /// Channel 19 opens pair 10. It needs at least ten entries and a queue of at least Count()
        /// - 9, reads element Count() - 10 and line "NO.19", and fills NO_SetWeight_10. With
        /// exactly ten entries that is element 0. Stopping reads device "19".
        /// </summary>
        public bool NO_Metering_19
        {
            set
            {
                if (_NO_Metering_19 != value)
                {
                    _NO_Metering_19 = value;
                    if (value)
                    {
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 9)
                        {
                            // With 12 entries the queue needs at least 3 elements, and element 2
                            // is read.
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count() - 9)
                            {
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 10).listFormulaModels.Where(w => w.ChannelNo == "NO.19").FirstOrDefault();

                                if (FormulaModelT != null)
                                {
                                    // SetValue 0.5625 gives 562.5.
                                    NO_SetWeight_10 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_10 = 0;
                                }
                            }
                            else
                            {
                                // Twelve entries with only 2 queued elements land here.
                                NO_SetWeight_10 = 0;
                            }
                        }
                        else
                        {
                            // Fewer than ten entries, or a null ScaleIndex, lands here.
                            NO_SetWeight_10 = 0;
                        }
                    }
                    else
                    {
                        if (Mtd.MachineType != 99)//手动
                        {
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "19").FirstOrDefault();
                            if (device != null)
                            {
                                // FpWeighing_19 carries channel 19's request.
                                FpWeighing_19.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // Channel 20's target drops to 0 as well.
                        NO_SetWeight_10 = 0;
                    }
                    OnPropertyChanged("NO_Metering_19");
                }
            }
            get
            {
                return _NO_Metering_19;
            }
        }

        /// <summary>
        /// Channel 20 shares NO_SetWeight_10 and element Count() - 10 with channel 19 and uses line
        /// "NO.20" and device "20".
        /// </summary>
        public bool NO_Metering_20
        {
            set
            {
                if (_NO_Metering_20 != value)
                {
                    _NO_Metering_20 = value;
                    if (value)
                    {
                        // This is the same Count() > 9 test as channel 19.
                        if (MicroScalePCMS.ScaleIndex != null && MicroScalePCMS.ScaleIndex.Count() > 9)
                        {
                            if (MicroScalePCMS.qScaleSchedulingModels.Count >= MicroScalePCMS.ScaleIndex.Count() - 9)
                            {
                                // This reads the same element as channel 19, but line "NO.20".
                                // With 10 entries that is element 0.
                                FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(MicroScalePCMS.ScaleIndex.Count() - 10).listFormulaModels.Where(w => w.ChannelNo == "NO.20").FirstOrDefault();

                                if (FormulaModelT != null)
                                {
                                    // SetValue 3 gives 3000.
                                    NO_SetWeight_10 = Decimal.Parse(Double.Parse((FormulaModelT.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.20" line gives 0 for the pair.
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
                    else
                    {
                        if (Mtd.MachineType != 99)//手动
                        {
                            Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "20").FirstOrDefault();
                            if (device != null)
                            {
                                // FpWeighing_20 carries channel 20's request.
                                FpWeighing_20.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.RD, device.IO_Address, 1);
                            }
                        }
                        // Channel 19's target drops to 0 as well.
                        NO_SetWeight_10 = 0;
                    }
                    // This is the last metering flag's notice, raised after the NO_SetWeight_10
                    // notice.
                    OnPropertyChanged("NO_Metering_20");
                }
            }
            get
            {
                return _NO_Metering_20;
            }
        }

        /// <summary>
        /// The BucketLocking, DischargeBucketLocking and BucketQty properties only store and
        /// announce. Nothing in this class reads them. The locks start true and the quantities
        /// start "0".
        /// </summary>
        public bool BucketLocking_NO1
        {
            set
            {
                // The lock starts true, so a first write of true is skipped and only a change to
                // false is announced.
                if (_BucketLocking_NO1 != value)
                {
                    _BucketLocking_NO1 = value;
                    OnPropertyChanged("BucketLocking_NO1");
                }
            }
            get
            {
                return _BucketLocking_NO1;
            }
        }

        /// <summary>
        /// BucketLocking_NO2 belongs to channel 2 alone, although channel 2 shares its live weight
        /// with channel 1.
        /// </summary>
        public bool BucketLocking_NO2
        {
            set
            {
                if (_BucketLocking_NO2 != value)
                {
                    _BucketLocking_NO2 = value;
                    OnPropertyChanged("BucketLocking_NO2");
                }
            }
            get
            {
                return _BucketLocking_NO2;
            }
        }

        public bool BucketLocking_NO3
        {
            set
            {
                if (_BucketLocking_NO3 != value)
                {
                    _BucketLocking_NO3 = value;
                    OnPropertyChanged("BucketLocking_NO3");
                }
            }
            get
            {
                return _BucketLocking_NO3;
            }
        }

        public bool BucketLocking_NO4
        {
            set
            {
                if (_BucketLocking_NO4 != value)
                {
                    _BucketLocking_NO4 = value;
                    OnPropertyChanged("BucketLocking_NO4");
                }
            }
            get
            {
                return _BucketLocking_NO4;
            }
        }

        public bool BucketLocking_NO5
        {
            set
            {
                if (_BucketLocking_NO5 != value)
                {
                    _BucketLocking_NO5 = value;
                    OnPropertyChanged("BucketLocking_NO5");
                }
            }
            get
            {
                return _BucketLocking_NO5;
            }
        }

        public bool BucketLocking_NO6
        {
            set
            {
                if (_BucketLocking_NO6 != value)
                {
                    _BucketLocking_NO6 = value;
                    OnPropertyChanged("BucketLocking_NO6");
                }
            }
            get
            {
                return _BucketLocking_NO6;
            }
        }

        public bool BucketLocking_NO7
        {
            set
            {
                if (_BucketLocking_NO7 != value)
                {
                    _BucketLocking_NO7 = value;
                    OnPropertyChanged("BucketLocking_NO7");
                }
            }
            get
            {
                return _BucketLocking_NO7;
            }
        }

        public bool BucketLocking_NO8
        {
            set
            {
                if (_BucketLocking_NO8 != value)
                {
                    _BucketLocking_NO8 = value;
                    OnPropertyChanged("BucketLocking_NO8");
                }
            }
            get
            {
                return _BucketLocking_NO8;
            }
        }

        public bool BucketLocking_NO9
        {
            set
            {
                if (_BucketLocking_NO9 != value)
                {
                    _BucketLocking_NO9 = value;
                    OnPropertyChanged("BucketLocking_NO9");
                }
            }
            get
            {
                return _BucketLocking_NO9;
            }
        }

        public bool BucketLocking_NO10
        {
            set
            {
                if (_BucketLocking_NO10 != value)
                {
                    _BucketLocking_NO10 = value;
                    OnPropertyChanged("BucketLocking_NO10");
                }
            }
            get
            {
                return _BucketLocking_NO10;
            }
        }

        public bool BucketLocking_NO11
        {
            set
            {
                if (_BucketLocking_NO11 != value)
                {
                    _BucketLocking_NO11 = value;
                    OnPropertyChanged("BucketLocking_NO11");
                }
            }
            get
            {
                return _BucketLocking_NO11;
            }
        }

        public bool BucketLocking_NO12
        {
            set
            {
                if (_BucketLocking_NO12 != value)
                {
                    _BucketLocking_NO12 = value;
                    OnPropertyChanged("BucketLocking_NO12");
                }
            }
            get
            {
                return _BucketLocking_NO12;
            }
        }

        public bool BucketLocking_NO13
        {
            set
            {
                if (_BucketLocking_NO13 != value)
                {
                    _BucketLocking_NO13 = value;
                    OnPropertyChanged("BucketLocking_NO13");
                }
            }
            get
            {
                return _BucketLocking_NO13;
            }
        }

        public bool BucketLocking_NO14
        {
            set
            {
                if (_BucketLocking_NO14 != value)
                {
                    _BucketLocking_NO14 = value;
                    OnPropertyChanged("BucketLocking_NO14");
                }
            }
            get
            {
                return _BucketLocking_NO14;
            }
        }

        public bool BucketLocking_NO15
        {
            set
            {
                if (_BucketLocking_NO15 != value)
                {
                    _BucketLocking_NO15 = value;
                    OnPropertyChanged("BucketLocking_NO15");
                }
            }
            get
            {
                return _BucketLocking_NO15;
            }
        }

        public bool BucketLocking_NO16
        {
            set
            {
                if (_BucketLocking_NO16 != value)
                {
                    _BucketLocking_NO16 = value;
                    OnPropertyChanged("BucketLocking_NO16");
                }
            }
            get
            {
                return _BucketLocking_NO16;
            }
        }

        public bool BucketLocking_NO17
        {
            set
            {
                if (_BucketLocking_NO17 != value)
                {
                    _BucketLocking_NO17 = value;
                    OnPropertyChanged("BucketLocking_NO17");
                }
            }
            get
            {
                return _BucketLocking_NO17;
            }
        }

        public bool BucketLocking_NO18
        {
            set
            {
                if (_BucketLocking_NO18 != value)
                {
                    _BucketLocking_NO18 = value;
                    OnPropertyChanged("BucketLocking_NO18");
                }
            }
            get
            {
                return _BucketLocking_NO18;
            }
        }

        public bool BucketLocking_NO19
        {
            set
            {
                if (_BucketLocking_NO19 != value)
                {
                    _BucketLocking_NO19 = value;
                    OnPropertyChanged("BucketLocking_NO19");
                }
            }
            get
            {
                return _BucketLocking_NO19;
            }
        }

        public bool BucketLocking_NO20
        {
            set
            {
                if (_BucketLocking_NO20 != value)
                {
                    _BucketLocking_NO20 = value;
                    OnPropertyChanged("BucketLocking_NO20");
                }
            }
            get
            {
                return _BucketLocking_NO20;
            }
        }

        /// <summary>
        /// The value is stored as given, null included. A null then compares unequal to any text,
        /// so the next non-null value is announced.
        /// </summary>
        public string NO_BucketQty_1
        {
            set
            {
                // The comparison is ordinal, so "5" and "5.0" differ, and each is stored and
                // announced.
                if (_NO_BucketQty_1 != value)
                {
                    _NO_BucketQty_1 = value;
                    OnPropertyChanged("NO_BucketQty_1");
                }
            }
            get
            {
                return _NO_BucketQty_1;
            }
        }

        public string NO_BucketQty_2
        {
            set
            {
                if (_NO_BucketQty_2 != value)
                {
                    _NO_BucketQty_2 = value;
                    OnPropertyChanged("NO_BucketQty_2");
                }
            }
            get
            {
                return _NO_BucketQty_2;
            }
        }

        public string NO_BucketQty_3
        {
            set
            {
                if (_NO_BucketQty_3 != value)
                {
                    _NO_BucketQty_3 = value;
                    OnPropertyChanged("NO_BucketQty_3");
                }
            }
            get
            {
                return _NO_BucketQty_3;
            }
        }

        public string NO_BucketQty_4
        {
            set
            {
                if (_NO_BucketQty_4 != value)
                {
                    _NO_BucketQty_4 = value;
                    OnPropertyChanged("NO_BucketQty_4");
                }
            }
            get
            {
                return _NO_BucketQty_4;
            }
        }

        public string NO_BucketQty_5
        {
            set
            {
                if (_NO_BucketQty_5 != value)
                {
                    _NO_BucketQty_5 = value;
                    OnPropertyChanged("NO_BucketQty_5");
                }
            }
            get
            {
                return _NO_BucketQty_5;
            }
        }

        public string NO_BucketQty_6
        {
            set
            {
                if (_NO_BucketQty_6 != value)
                {
                    _NO_BucketQty_6 = value;
                    OnPropertyChanged("NO_BucketQty_6");
                }
            }
            get
            {
                return _NO_BucketQty_6;
            }
        }

        public string NO_BucketQty_7
        {
            set
            {
                if (_NO_BucketQty_7 != value)
                {
                    _NO_BucketQty_7 = value;
                    OnPropertyChanged("NO_BucketQty_7");
                }
            }
            get
            {
                return _NO_BucketQty_7;
            }
        }

        public string NO_BucketQty_8
        {
            set
            {
                if (_NO_BucketQty_8 != value)
                {
                    _NO_BucketQty_8 = value;
                    OnPropertyChanged("NO_BucketQty_8");
                }
            }
            get
            {
                return _NO_BucketQty_8;
            }
        }

        public string NO_BucketQty_9
        {
            set
            {
                if (_NO_BucketQty_9 != value)
                {
                    _NO_BucketQty_9 = value;
                    OnPropertyChanged("NO_BucketQty_9");
                }
            }
            get
            {
                return _NO_BucketQty_9;
            }
        }

        public string NO_BucketQty_10
        {
            set
            {
                if (_NO_BucketQty_10 != value)
                {
                    _NO_BucketQty_10 = value;
                    OnPropertyChanged("NO_BucketQty_10");
                }
            }
            get
            {
                return _NO_BucketQty_10;
            }
        }

        public string NO_BucketQty_11
        {
            set
            {
                if (_NO_BucketQty_11 != value)
                {
                    _NO_BucketQty_11 = value;
                    OnPropertyChanged("NO_BucketQty_11");
                }
            }
            get
            {
                return _NO_BucketQty_11;
            }
        }

        public string NO_BucketQty_12
        {
            set
            {
                if (_NO_BucketQty_12 != value)
                {
                    _NO_BucketQty_12 = value;
                    OnPropertyChanged("NO_BucketQty_12");
                }
            }
            get
            {
                return _NO_BucketQty_12;
            }
        }

        public string NO_BucketQty_13
        {
            set
            {
                if (_NO_BucketQty_13 != value)
                {
                    _NO_BucketQty_13 = value;
                    OnPropertyChanged("NO_BucketQty_13");
                }
            }
            get
            {
                return _NO_BucketQty_13;
            }
        }

        public string NO_BucketQty_14
        {
            set
            {
                if (_NO_BucketQty_14 != value)
                {
                    _NO_BucketQty_14 = value;
                    OnPropertyChanged("NO_BucketQty_14");
                }
            }
            get
            {
                return _NO_BucketQty_14;
            }
        }

        public string NO_BucketQty_15
        {
            set
            {
                if (_NO_BucketQty_15 != value)
                {
                    _NO_BucketQty_15 = value;
                    OnPropertyChanged("NO_BucketQty_15");
                }
            }
            get
            {
                return _NO_BucketQty_15;
            }
        }

        public string NO_BucketQty_16
        {
            set
            {
                if (_NO_BucketQty_16 != value)
                {
                    _NO_BucketQty_16 = value;
                    OnPropertyChanged("NO_BucketQty_16");
                }
            }
            get
            {
                return _NO_BucketQty_16;
            }
        }

        public string NO_BucketQty_17
        {
            set
            {
                if (_NO_BucketQty_17 != value)
                {
                    _NO_BucketQty_17 = value;
                    OnPropertyChanged("NO_BucketQty_17");
                }
            }
            get
            {
                return _NO_BucketQty_17;
            }
        }

        public string NO_BucketQty_18
        {
            set
            {
                if (_NO_BucketQty_18 != value)
                {
                    _NO_BucketQty_18 = value;
                    OnPropertyChanged("NO_BucketQty_18");
                }
            }
            get
            {
                return _NO_BucketQty_18;
            }
        }

        public string NO_BucketQty_19
        {
            set
            {
                if (_NO_BucketQty_19 != value)
                {
                    _NO_BucketQty_19 = value;
                    OnPropertyChanged("NO_BucketQty_19");
                }
            }
            get
            {
                return _NO_BucketQty_19;
            }
        }

        public string NO_BucketQty_20
        {
            set
            {
                if (_NO_BucketQty_20 != value)
                {
                    _NO_BucketQty_20 = value;
                    OnPropertyChanged("NO_BucketQty_20");
                }
            }
            get
            {
                return _NO_BucketQty_20;
            }
        }

        /// <summary>
        /// These start true, so every channel reads as locked until something outside this class
        /// sets the flag.
        /// </summary>
        public bool DischargeBucketLocking_NO1
        {
            set
            {
                // Repeated writes of the same lock state raise no notice. Only a change of state
                // is stored and announced.
                if (_DischargeBucketLocking_NO1 != value)
                {
                    _DischargeBucketLocking_NO1 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO1");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO1;
            }
        }

        /// <summary>
        /// DischargeBucketLocking_NO2 belongs to channel 2 alone, unlike the set weight it shares
        /// with channel 1.
        /// </summary>
        public bool DischargeBucketLocking_NO2
        {
            set
            {
                if (_DischargeBucketLocking_NO2 != value)
                {
                    _DischargeBucketLocking_NO2 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO2");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO2;
            }
        }

        public bool DischargeBucketLocking_NO3
        {
            set
            {
                if (_DischargeBucketLocking_NO3 != value)
                {
                    _DischargeBucketLocking_NO3 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO3");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO3;
            }
        }

        public bool DischargeBucketLocking_NO4
        {
            set
            {
                if (_DischargeBucketLocking_NO4 != value)
                {
                    _DischargeBucketLocking_NO4 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO4");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO4;
            }
        }

        public bool DischargeBucketLocking_NO5
        {
            set
            {
                if (_DischargeBucketLocking_NO5 != value)
                {
                    _DischargeBucketLocking_NO5 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO5");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO5;
            }
        }

        public bool DischargeBucketLocking_NO6
        {
            set
            {
                if (_DischargeBucketLocking_NO6 != value)
                {
                    _DischargeBucketLocking_NO6 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO6");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO6;
            }
        }

        public bool DischargeBucketLocking_NO7
        {
            set
            {
                if (_DischargeBucketLocking_NO7 != value)
                {
                    _DischargeBucketLocking_NO7 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO7");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO7;
            }
        }

        public bool DischargeBucketLocking_NO8
        {
            set
            {
                if (_DischargeBucketLocking_NO8 != value)
                {
                    _DischargeBucketLocking_NO8 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO8");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO8;
            }
        }

        public bool DischargeBucketLocking_NO9
        {
            set
            {
                if (_DischargeBucketLocking_NO9 != value)
                {
                    _DischargeBucketLocking_NO9 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO9");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO9;
            }
        }

        public bool DischargeBucketLocking_NO10
        {
            set
            {
                if (_DischargeBucketLocking_NO10 != value)
                {
                    _DischargeBucketLocking_NO10 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO10");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO10;
            }
        }

        public bool DischargeBucketLocking_NO11
        {
            set
            {
                if (_DischargeBucketLocking_NO11 != value)
                {
                    _DischargeBucketLocking_NO11 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO11");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO11;
            }
        }

        public bool DischargeBucketLocking_NO12
        {
            set
            {
                if (_DischargeBucketLocking_NO12 != value)
                {
                    _DischargeBucketLocking_NO12 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO12");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO12;
            }
        }

        public bool DischargeBucketLocking_NO13
        {
            set
            {
                if (_DischargeBucketLocking_NO13 != value)
                {
                    _DischargeBucketLocking_NO13 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO13");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO13;
            }
        }

        public bool DischargeBucketLocking_NO14
        {
            set
            {
                if (_DischargeBucketLocking_NO14 != value)
                {
                    _DischargeBucketLocking_NO14 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO14");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO14;
            }
        }

        public bool DischargeBucketLocking_NO15
        {
            set
            {
                if (_DischargeBucketLocking_NO15 != value)
                {
                    _DischargeBucketLocking_NO15 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO15");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO15;
            }
        }

        public bool DischargeBucketLocking_NO16
        {
            set
            {
                if (_DischargeBucketLocking_NO16 != value)
                {
                    _DischargeBucketLocking_NO16 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO16");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO16;
            }
        }

        public bool DischargeBucketLocking_NO17
        {
            set
            {
                if (_DischargeBucketLocking_NO17 != value)
                {
                    _DischargeBucketLocking_NO17 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO17");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO17;
            }
        }

        public bool DischargeBucketLocking_NO18
        {
            set
            {
                if (_DischargeBucketLocking_NO18 != value)
                {
                    _DischargeBucketLocking_NO18 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO18");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO18;
            }
        }

        public bool DischargeBucketLocking_NO19
        {
            set
            {
                if (_DischargeBucketLocking_NO19 != value)
                {
                    _DischargeBucketLocking_NO19 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO19");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO19;
            }
        }

        public bool DischargeBucketLocking_NO20
        {
            set
            {
                if (_DischargeBucketLocking_NO20 != value)
                {
                    _DischargeBucketLocking_NO20 = value;
                    OnPropertyChanged("DischargeBucketLocking_NO20");
                }
            }
            get
            {
                return _DischargeBucketLocking_NO20;
            }
        }

        /// <summary>
        /// NO_SetWeight_1 is shared by channels 1 and 2 and written by both of their metering
        /// setters. It holds formula SetValue × 1000, or 0 after a stop or a failed lookup.
        /// </summary>
        public decimal NO_SetWeight_1
        {
            set
            {

                // If channel 2 starts and loads the same 250 that channel 1 already loaded,
                // nothing is stored or announced.
                if (_NO_SetWeight_1 != value)
                {
                    _NO_SetWeight_1 = value;
                    OnPropertyChanged("NO_SetWeight_1");
                }
            }
            get
            {
                return _NO_SetWeight_1;
            }
        }

        /// <summary>
        /// NO_SetWeight_2 is pair 2's target, written by NO_Metering_3 and NO_Metering_4.
        /// </summary>
        public decimal NO_SetWeight_2
        {
            set
            {

                if (_NO_SetWeight_2 != value)
                {
                    _NO_SetWeight_2 = value;
                    OnPropertyChanged("NO_SetWeight_2");
                }
            }
            get
            {
                return _NO_SetWeight_2;
            }
        }

        public decimal NO_SetWeight_3
        {
            set
            {
                if (_NO_SetWeight_3 != value)
                {
                    _NO_SetWeight_3 = value;
                    OnPropertyChanged("NO_SetWeight_3");
                }
            }
            get
            {
                return _NO_SetWeight_3;
            }
        }

        public decimal NO_SetWeight_4
        {
            set
            {
                if (_NO_SetWeight_4 != value)
                {
                    _NO_SetWeight_4 = value;
                    OnPropertyChanged("NO_SetWeight_4");
                }
            }
            get
            {
                return _NO_SetWeight_4;
            }
        }

        public decimal NO_SetWeight_5
        {
            set
            {
                if (_NO_SetWeight_5 != value)
                {
                    _NO_SetWeight_5 = value;
                    OnPropertyChanged("NO_SetWeight_5");
                }
            }
            get
            {
                return _NO_SetWeight_5;
            }
        }

        public decimal NO_SetWeight_6
        {
            set
            {
                if (_NO_SetWeight_6 != value)
                {
                    _NO_SetWeight_6 = value;
                    OnPropertyChanged("NO_SetWeight_6");
                }
            }
            get
            {
                return _NO_SetWeight_6;
            }
        }

        public decimal NO_SetWeight_7
        {
            set
            {
                if (_NO_SetWeight_7 != value)
                {
                    _NO_SetWeight_7 = value;
                    OnPropertyChanged("NO_SetWeight_7");
                }
            }
            get
            {
                return _NO_SetWeight_7;
            }
        }

        public decimal NO_SetWeight_8
        {
            set
            {
                if (_NO_SetWeight_8 != value)
                {
                    _NO_SetWeight_8 = value;
                    OnPropertyChanged("NO_SetWeight_8");
                }
            }
            get
            {
                return _NO_SetWeight_8;
            }
        }

        public decimal NO_SetWeight_9
        {
            set
            {
                if (_NO_SetWeight_9 != value)
                {
                    _NO_SetWeight_9 = value;
                    OnPropertyChanged("NO_SetWeight_9");
                }
            }
            get
            {
                return _NO_SetWeight_9;
            }
        }

        /// <summary>
        /// NO_SetWeight_10 is pair 10's target, written by NO_Metering_19 and NO_Metering_20.
        /// </summary>
        public decimal NO_SetWeight_10
        {
            set
            {
                if (_NO_SetWeight_10 != value)
                {
                    _NO_SetWeight_10 = value;
                    OnPropertyChanged("NO_SetWeight_10");
                }
            }
            get
            {
                return _NO_SetWeight_10;
            }
        }

        /// <summary>
        /// This starts as "0/0". The completion handler splits on '/' and keeps the first part as
        /// the set weight, so that part must not contain a slash.
        /// </summary>
        public string NO_SetTargetValue_1
        {
            set
            {
                // The comparison is ordinal. A rebuild that produces the same text, such as a
                // repeated identical final reading, raises nothing.
                if (_NO_SetTargetValue_1 != value)
                {
                    _NO_SetTargetValue_1 = value;
                    OnPropertyChanged("NO_SetTargetValue_1");
                }
            }
            get
            {
                return _NO_SetTargetValue_1;
            }
        }

        /// <summary>
        /// Within this class, the NO_1 setter and the handler's "DD02302" case are the only writers
        /// of channel 2's text.
        /// </summary>
        public string NO_SetTargetValue_2
        {
            set
            {
                if (_NO_SetTargetValue_2 != value)
                {
                    _NO_SetTargetValue_2 = value;
                    OnPropertyChanged("NO_SetTargetValue_2");
                }
            }
            get
            {
                return _NO_SetTargetValue_2;
            }
        }

        public string NO_SetTargetValue_3
        {
            set
            {
                if (_NO_SetTargetValue_3 != value)
                {
                    _NO_SetTargetValue_3 = value;
                    OnPropertyChanged("NO_SetTargetValue_3");
                }
            }
            get
            {
                return _NO_SetTargetValue_3;
            }
        }

        public string NO_SetTargetValue_4
        {
            set
            {
                if (_NO_SetTargetValue_4 != value)
                {
                    _NO_SetTargetValue_4 = value;
                    OnPropertyChanged("NO_SetTargetValue_4");
                }
            }
            get
            {
                return _NO_SetTargetValue_4;
            }
        }

        public string NO_SetTargetValue_5
        {
            set
            {
                if (_NO_SetTargetValue_5 != value)
                {
                    _NO_SetTargetValue_5 = value;
                    OnPropertyChanged("NO_SetTargetValue_5");
                }
            }
            get
            {
                return _NO_SetTargetValue_5;
            }
        }

        public string NO_SetTargetValue_6
        {
            set
            {
                if (_NO_SetTargetValue_6 != value)
                {
                    _NO_SetTargetValue_6 = value;
                    OnPropertyChanged("NO_SetTargetValue_6");
                }
            }
            get
            {
                return _NO_SetTargetValue_6;
            }
        }

        public string NO_SetTargetValue_7
        {
            set
            {
                if (_NO_SetTargetValue_7 != value)
                {
                    _NO_SetTargetValue_7 = value;
                    OnPropertyChanged("NO_SetTargetValue_7");
                }
            }
            get
            {
                return _NO_SetTargetValue_7;
            }
        }

        public string NO_SetTargetValue_8
        {
            set
            {
                if (_NO_SetTargetValue_8 != value)
                {
                    _NO_SetTargetValue_8 = value;
                    OnPropertyChanged("NO_SetTargetValue_8");
                }
            }
            get
            {
                return _NO_SetTargetValue_8;
            }
        }

        public string NO_SetTargetValue_9
        {
            set
            {
                if (_NO_SetTargetValue_9 != value)
                {
                    _NO_SetTargetValue_9 = value;
                    OnPropertyChanged("NO_SetTargetValue_9");
                }
            }
            get
            {
                return _NO_SetTargetValue_9;
            }
        }

        public string NO_SetTargetValue_10
        {
            set
            {
                if (_NO_SetTargetValue_10 != value)
                {
                    _NO_SetTargetValue_10 = value;
                    OnPropertyChanged("NO_SetTargetValue_10");
                }
            }
            get
            {
                return _NO_SetTargetValue_10;
            }
        }

        public string NO_SetTargetValue_11
        {
            set
            {
                if (_NO_SetTargetValue_11 != value)
                {
                    _NO_SetTargetValue_11 = value;
                    OnPropertyChanged("NO_SetTargetValue_11");
                }
            }
            get
            {
                return _NO_SetTargetValue_11;
            }
        }

        public string NO_SetTargetValue_12
        {
            set
            {
                if (_NO_SetTargetValue_12 != value)
                {
                    _NO_SetTargetValue_12 = value;
                    OnPropertyChanged("NO_SetTargetValue_12");
                }
            }
            get
            {
                return _NO_SetTargetValue_12;
            }
        }

        public string NO_SetTargetValue_13
        {
            set
            {
                if (_NO_SetTargetValue_13 != value)
                {
                    _NO_SetTargetValue_13 = value;
                    OnPropertyChanged("NO_SetTargetValue_13");
                }
            }
            get
            {
                return _NO_SetTargetValue_13;
            }
        }

        public string NO_SetTargetValue_14
        {
            set
            {
                if (_NO_SetTargetValue_14 != value)
                {
                    _NO_SetTargetValue_14 = value;
                    OnPropertyChanged("NO_SetTargetValue_14");
                }
            }
            get
            {
                return _NO_SetTargetValue_14;
            }
        }

        public string NO_SetTargetValue_15
        {
            set
            {
                if (_NO_SetTargetValue_15 != value)
                {
                    _NO_SetTargetValue_15 = value;
                    OnPropertyChanged("NO_SetTargetValue_15");
                }
            }
            get
            {
                return _NO_SetTargetValue_15;
            }
        }

        public string NO_SetTargetValue_16
        {
            set
            {
                if (_NO_SetTargetValue_16 != value)
                {
                    _NO_SetTargetValue_16 = value;
                    OnPropertyChanged("NO_SetTargetValue_16");
                }
            }
            get
            {
                return _NO_SetTargetValue_16;
            }
        }

        public string NO_SetTargetValue_17
        {
            set
            {
                if (_NO_SetTargetValue_17 != value)
                {
                    _NO_SetTargetValue_17 = value;
                    OnPropertyChanged("NO_SetTargetValue_17");
                }
            }
            get
            {
                return _NO_SetTargetValue_17;
            }
        }

        public string NO_SetTargetValue_18
        {
            set
            {
                if (_NO_SetTargetValue_18 != value)
                {
                    _NO_SetTargetValue_18 = value;
                    OnPropertyChanged("NO_SetTargetValue_18");
                }
            }
            get
            {
                return _NO_SetTargetValue_18;
            }
        }

        public string NO_SetTargetValue_19
        {
            set
            {
                if (_NO_SetTargetValue_19 != value)
                {
                    _NO_SetTargetValue_19 = value;
                    OnPropertyChanged("NO_SetTargetValue_19");
                }
            }
            get
            {
                return _NO_SetTargetValue_19;
            }
        }

        /// <summary>
        /// Within this class, the NO_10 setter and the handler's "DD02338" case write channel 20's
        /// text.
        /// </summary>
        public string NO_SetTargetValue_20
        {
            set
            {
                if (_NO_SetTargetValue_20 != value)
                {
                    _NO_SetTargetValue_20 = value;
                    OnPropertyChanged("NO_SetTargetValue_20");
                }
            }
            get
            {
                return _NO_SetTargetValue_20;
            }
        }

        /// <summary>
        /// Unlike Alarm_NO_2 to Alarm_NO_10, this setter has no equality check and raises
        /// PropertyChanged on every assignment, repeated values included.
        /// </summary>
        public bool Alarm_NO_1
        {
            set
            {

                _Alarm_NO_1 = value;
                OnPropertyChanged("Alarm_NO_1");

            }
            get
            {
                return _Alarm_NO_1;
            }
        }

        /// <summary>
        /// Alarm_NO_2 is pair 2's flag, shared by channels 3 and 4.
        /// </summary>
        public bool Alarm_NO_2
        {
            set
            {

                if (_Alarm_NO_2 != value)
                {
                    _Alarm_NO_2 = value;
                    OnPropertyChanged("Alarm_NO_2");

                }
            }
            get
            {
                return _Alarm_NO_2;
            }
        }

        public bool Alarm_NO_3
        {
            set
            {

                if (_Alarm_NO_3 != value)
                {
                    _Alarm_NO_3 = value;
                    OnPropertyChanged("Alarm_NO_3");

                }
            }
            get
            {
                return _Alarm_NO_3;
            }
        }

        public bool Alarm_NO_4
        {
            set
            {

                if (_Alarm_NO_4 != value)
                {
                    _Alarm_NO_4 = value;
                    OnPropertyChanged("Alarm_NO_4");

                }
            }
            get
            {
                return _Alarm_NO_4;
            }
        }

        public bool Alarm_NO_5
        {
            set
            {

                if (_Alarm_NO_5 != value)
                {
                    _Alarm_NO_5 = value;
                    OnPropertyChanged("Alarm_NO_5");

                }
            }
            get
            {
                return _Alarm_NO_5;
            }
        }

        public bool Alarm_NO_6
        {
            set
            {

                if (_Alarm_NO_6 != value)
                {
                    _Alarm_NO_6 = value;
                    OnPropertyChanged("Alarm_NO_6");

                }
            }
            get
            {
                return _Alarm_NO_6;
            }
        }

        public bool Alarm_NO_7
        {
            set
            {

                if (_Alarm_NO_7 != value)
                {
                    _Alarm_NO_7 = value;
                    OnPropertyChanged("Alarm_NO_7");

                }
            }
            get
            {
                return _Alarm_NO_7;
            }
        }

        public bool Alarm_NO_8
        {
            set
            {

                if (_Alarm_NO_8 != value)
                {
                    _Alarm_NO_8 = value;
                    OnPropertyChanged("Alarm_NO_8");

                }
            }
            get
            {
                return _Alarm_NO_8;
            }
        }

        public bool Alarm_NO_9
        {
            set
            {

                if (_Alarm_NO_9 != value)
                {
                    _Alarm_NO_9 = value;
                    OnPropertyChanged("Alarm_NO_9");

                }
            }
            get
            {
                return _Alarm_NO_9;
            }
        }

        /// <summary>
        /// Alarm_NO_10 covers pair 10, channels 19 and 20.
        /// </summary>
        public bool Alarm_NO_10
        {
            set
            {

                if (_Alarm_NO_10 != value)
                {
                    _Alarm_NO_10 = value;
                    OnPropertyChanged("Alarm_NO_10");

                }
            }
            get
            {
                return _Alarm_NO_10;
            }
        }

        /// <summary>
        /// As with Alarm_NO_1, this setter raises PropertyChanged on every assignment, even when
        /// the count is unchanged.
        /// </summary>
        public int AlarmNum_NO_1
        {
            set
            {
                _AlarmNum_NO_1 = value;
                OnPropertyChanged("AlarmNum_NO_1");
            }
            get
            {
                return _AlarmNum_NO_1;
            }
        }

        /// <summary>
        /// This is pair 2's alarm count. Any int is stored, with no bound.
        /// </summary>
        public int AlarmNum_NO_2
        {
            set
            {
                if (_AlarmNum_NO_2 != value)
                {
                    _AlarmNum_NO_2 = value;
                    OnPropertyChanged("AlarmNum_NO_2");
                }
            }
            get
            {
                return _AlarmNum_NO_2;
            }
        }

        public int AlarmNum_NO_3
        {
            set
            {
                if (_AlarmNum_NO_3 != value)
                {
                    _AlarmNum_NO_3 = value;
                    OnPropertyChanged("AlarmNum_NO_3");
                }
            }
            get
            {
                return _AlarmNum_NO_3;
            }
        }

        public int AlarmNum_NO_4
        {
            set
            {
                if (_AlarmNum_NO_4 != value)
                {
                    _AlarmNum_NO_4 = value;
                    OnPropertyChanged("AlarmNum_NO_4");
                }
            }
            get
            {
                return _AlarmNum_NO_4;
            }
        }

        public int AlarmNum_NO_5
        {
            set
            {
                if (_AlarmNum_NO_5 != value)
                {
                    _AlarmNum_NO_5 = value;
                    OnPropertyChanged("AlarmNum_NO_5");
                }
            }
            get
            {
                return _AlarmNum_NO_5;
            }
        }

        public int AlarmNum_NO_6
        {
            set
            {
                if (_AlarmNum_NO_6 != value)
                {
                    _AlarmNum_NO_6 = value;
                    OnPropertyChanged("AlarmNum_NO_6");
                }
            }
            get
            {
                return _AlarmNum_NO_6;
            }
        }
        public int AlarmNum_NO_7
        {
            set
            {
                if (_AlarmNum_NO_7 != value)
                {
                    _AlarmNum_NO_7 = value;
                    OnPropertyChanged("AlarmNum_NO_7");
                }
            }
            get
            {
                return _AlarmNum_NO_7;
            }
        }

        public int AlarmNum_NO_8
        {
            set
            {
                if (_AlarmNum_NO_8 != value)
                {
                    _AlarmNum_NO_8 = value;
                    OnPropertyChanged("AlarmNum_NO_8");
                }
            }
            get
            {
                return _AlarmNum_NO_8;
            }
        }

        public int AlarmNum_NO_9
        {
            set
            {
                if (_AlarmNum_NO_9 != value)
                {
                    _AlarmNum_NO_9 = value;
                    OnPropertyChanged("AlarmNum_NO_9");
                }
            }
            get
            {
                return _AlarmNum_NO_9;
            }
        }

        /// <summary>
        /// This is pair 10's alarm count, for channels 19 and 20.
        /// </summary>
        public int AlarmNum_NO_10
        {
            set
            {
                if (_AlarmNum_NO_10 != value)
                {
                    _AlarmNum_NO_10 = value;
                    OnPropertyChanged("AlarmNum_NO_10");
                }
            }
            get
            {
                return _AlarmNum_NO_10;
            }
        }
        #endregion
        #endregion

        /// <summary>称重完成数据采集</summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpWeighing_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // One reply can carry several keys. Each known key is the weight address of one
            // channel, stepping by two from "DD02300" for channel 1 to "DD02338" for channel 20.
            // Unknown keys are ignored. An exception on any key is logged below and ends the loop,
            // so later keys in the same reply are dropped.
            try
            {
                // The divisor is 1 when MeterDigits is 3 and 10 otherwise. A converted count of
                // 1234 stays 1234 with 3 digits and becomes 123.4 otherwise.
                int Digits = Mtd.MeterDigits == 3 ? 1 : 10;
                // Replies that arrive outside automatic mode are dropped whole, with no queue
                // update, record or display change.
                if (RealTimeValueMS.AutoManualNotify.AutoModel)
                {
                    // A null or empty reply does nothing.
                    if (pointValue != null && pointValue.Keys.Count > 0)
                    {
                        // The same variable is reused for every key, and each case overwrites it
                        // before use.
                        decimal WeighiValue = 0;

                        // Keys are handled in the order the dictionary enumerates them. A reply
                        // covering several channels updates them in that order, each with its own
                        // WeighingComplete and UpdateQueue call.
                        foreach (string key in pointValue.Keys)
                        {
                            // The match is exact and ordinal. A key that differs in letter case or
                            // padding falls through every case and is ignored.
                            switch (key)
                            {
                                //NO.1
                                case "DD02300":
                                    {
                                        // Channels 1 and 2 need at least one ScaleIndex entry.
                                        // Without one the reading is dropped with no record or
                                        // display change.
                                        if (MicroScalePCMS.ScaleIndex.Count() > 0)
                                        {
                                            // The converted value passes through its text into
                                            // decimal before the divide. Text that isn't a plain
                                            // number throws FormatException into the outer catch,
                                            // ending this reply.
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // Here the value stored in ScaleIndex[0] is the queue
                                            // index. The metering setters instead count back from
                                            // ScaleIndex.Count(), so the two lookups agree only
                                            // when ScaleIndex's contents line up with that count.
                                            WeighingComplete(1, MicroScalePCMS.ScaleIndex[0], "NO.01", WeighiValue);

                                            // Split on '/' always yields at least one part. The
                                            // set weight before the first slash is kept and only
                                            // the actual part is replaced, so "250/123.4" with a
                                            // reading of 249.8 becomes "250/249.8". Text with no
                                            // slash becomes "text/reading".
                                            var NO_SetTargetValue_1_tg = NO_SetTargetValue_1.Split('/');
                                            // The set part kept here is whatever the NO_1 setter
                                            // last wrote while channel 1 metered, or "0" from the
                                            // starting "0/0".
                                            if (NO_SetTargetValue_1_tg != null && NO_SetTargetValue_1_tg.Length > 0)
                                            {
                                                // This runs after WeighingComplete, which catches
                                                // its own failures, so the display still changes
                                                // when the queue update or the record fails.
                                                NO_SetTargetValue_1 = NO_SetTargetValue_1_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    // break ends only this key, and the loop goes on with the next
                                    // key of the same reply.
                                    break;
                                //NO.2
                                case "DD02302":
                                    {
                                        // A null ScaleIndex makes Count() throw here. The outer
                                        // catch logs it, and the rest of the reply is dropped.
                                        if (MicroScalePCMS.ScaleIndex.Count() > 0)
                                        {
                                            // With MeterDigits 3, a converted 512 stays 512; with
                                            // any other setting it becomes 51.2.
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // Channel 2 uses the same slot, ScaleIndex[0], as
                                            // channel 1 but its own "NO.02" formula line.
                                            WeighingComplete(2, MicroScalePCMS.ScaleIndex[0], "NO.02", WeighiValue);


                                            // Split runs on the current text. If
                                            // NO_SetTargetValue_2 had been set to null, it throws
                                            // after WeighingComplete has already run, so the
                                            // reading is recorded but the text isn't updated.
                                            var NO_SetTargetValue_2_tg = NO_SetTargetValue_2.Split('/');
                                            if (NO_SetTargetValue_2_tg != null && NO_SetTargetValue_2_tg.Length > 0)
                                            {
                                                // Channel 2's set part was written from
                                                // NO_SetWeight_1 by the NO_1 setter, so it matches
                                                // channel 1's when both metered through the same
                                                // changes.
                                                NO_SetTargetValue_2 = NO_SetTargetValue_2_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    break;
                                //NO.3
                                case "DD02304":
                                    {
                                        // Pair 2 needs two ScaleIndex entries and uses
                                        // ScaleIndex[1]. In general channels 2k-1 and 2k need more
                                        // than k-1 entries and use ScaleIndex[k-1].
                                        if (MicroScalePCMS.ScaleIndex.Count() > 1)
                                        {
                                            // A conversion failure throws before WeighingComplete.
                                            // Channel 3 then gets neither a record nor a text
                                            // change, and the keys after this one in the reply are
                                            // skipped.
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // ScaleIndex[1] is passed as the queue position.
                                            // WeighingComplete compares it with the queue length
                                            // before it touches any element.
                                            WeighingComplete(3, MicroScalePCMS.ScaleIndex[1], "NO.03", WeighiValue);

                                            var NO_SetTargetValue_3_tg = NO_SetTargetValue_3.Split('/');
                                            if (NO_SetTargetValue_3_tg != null && NO_SetTargetValue_3_tg.Length > 0)
                                            {
                                                // With "100/97.5" shown and a reading of 99.6, the
                                                // text becomes "100/99.6".
                                                NO_SetTargetValue_3 = NO_SetTargetValue_3_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    break;
                                //NO.4
                                case "DD02306":
                                    {
                                        if (MicroScalePCMS.ScaleIndex.Count() > 1)
                                        {
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // Channel 4 shares queue position ScaleIndex[1] with
                                            // channel 3. The two readings land in different lines
                                            // of that element, "NO.03" and "NO.04".
                                            WeighingComplete(4, MicroScalePCMS.ScaleIndex[1], "NO.04", WeighiValue);
                                            var NO_SetTargetValue_4_tg = NO_SetTargetValue_4.Split('/');
                                            if (NO_SetTargetValue_4_tg != null && NO_SetTargetValue_4_tg.Length > 0)
                                            {
                                                // No metering flag is checked. If channel 4 is
                                                // metering again by now, this reading is still
                                                // written, and the next NO_2 change overwrites it.
                                                NO_SetTargetValue_4 = NO_SetTargetValue_4_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    break;
                                //NO.5
                                case "DD02308":
                                    {
                                        // Pair 3 (channels 5 and 6) needs three entries and uses
                                        // ScaleIndex[2].
                                        if (MicroScalePCMS.ScaleIndex.Count() > 2)
                                        {
                                            // With MeterDigits 3, a converted 87 stays 87;
                                            // otherwise it becomes 8.7.
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // Pair 3's position is ScaleIndex[2]. ChannelNo_Sort 5
                                            // matters only if a new "NO.05" line is added.
                                            WeighingComplete(5, MicroScalePCMS.ScaleIndex[2], "NO.05", WeighiValue);
                                            var NO_SetTargetValue_5_tg = NO_SetTargetValue_5.Split('/');
                                            if (NO_SetTargetValue_5_tg != null && NO_SetTargetValue_5_tg.Length > 0)
                                            {
                                                // A text of "50/48" with a reading of 49.5 becomes
                                                // "50/49.5".
                                                NO_SetTargetValue_5 = NO_SetTargetValue_5_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    break;
                                //NO.6
                                case "DD02310":
                                    {
                                        if (MicroScalePCMS.ScaleIndex.Count() > 2)
                                        {
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // An existing "NO.06" line keeps its own
                                            // ChannelNo_Sort, and only its reading is replaced.
                                            WeighingComplete(6, MicroScalePCMS.ScaleIndex[2], "NO.06", WeighiValue);
                                            var NO_SetTargetValue_6_tg = NO_SetTargetValue_6.Split('/');
                                            if (NO_SetTargetValue_6_tg != null && NO_SetTargetValue_6_tg.Length > 0)
                                            {
                                                NO_SetTargetValue_6 = NO_SetTargetValue_6_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    break;
                                //NO.7
                                case "DD02312":
                                    {
                                        // Pair 4 (channels 7 and 8) needs four entries and uses
                                        // ScaleIndex[3].
                                        if (MicroScalePCMS.ScaleIndex.Count() > 3)
                                        {

                                            // The value is converted only after the entry test
                                            // passes, so a malformed value that arrives with too
                                            // few entries is never parsed.
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // This uses position ScaleIndex[3]. If that position
                                            // is at or past the queue end, WeighingComplete only
                                            // refreshes the queue, yet the text below still
                                            // changes.
                                            WeighingComplete(7, MicroScalePCMS.ScaleIndex[3], "NO.07", WeighiValue);
                                            var NO_SetTargetValue_7_tg = NO_SetTargetValue_7.Split('/');
                                            if (NO_SetTargetValue_7_tg != null && NO_SetTargetValue_7_tg.Length > 0)
                                            {
                                                NO_SetTargetValue_7 = NO_SetTargetValue_7_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    break;
                                //NO.8
                                case "DD02314":
                                    {
                                        if (MicroScalePCMS.ScaleIndex.Count() > 3)
                                        {
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // Channel 8 records under line "NO.08" in the element
                                            // at ScaleIndex[3], the element channel 7 also uses.
                                            WeighingComplete(8, MicroScalePCMS.ScaleIndex[3], "NO.08", WeighiValue);
                                            var NO_SetTargetValue_8_tg = NO_SetTargetValue_8.Split('/');
                                            if (NO_SetTargetValue_8_tg != null && NO_SetTargetValue_8_tg.Length > 0)
                                            {
                                                NO_SetTargetValue_8 = NO_SetTargetValue_8_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    break;
                                //NO.9
                                case "DD02316":
                                    {
                                        // Pair 5 (channels 9 and 10) needs five entries and uses
                                        // ScaleIndex[4].
                                        if (MicroScalePCMS.ScaleIndex.Count() > 4)
                                        {
                                            // A reply holding both "DD02316" and "DD02318" runs
                                            // this case and the next, and each case parses its own
                                            // value.
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // This uses position ScaleIndex[4] and line "NO.09",
                                            // with sort value 9 for a new line.
                                            WeighingComplete(9, MicroScalePCMS.ScaleIndex[4], "NO.09", WeighiValue);

                                            var NO_SetTargetValue_9_tg = NO_SetTargetValue_9.Split('/');
                                            if (NO_SetTargetValue_9_tg != null && NO_SetTargetValue_9_tg.Length > 0)
                                            {
                                                NO_SetTargetValue_9 = NO_SetTargetValue_9_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    break;
                                //NO.10
                                case "DD02318":
                                    {
                                        if (MicroScalePCMS.ScaleIndex.Count() > 4)
                                        {
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // Channel 10 records into the same element as channel
                                            // 9, under line "NO.10".
                                            WeighingComplete(10, MicroScalePCMS.ScaleIndex[4], "NO.10", WeighiValue);

                                            var NO_SetTargetValue_10_tg = NO_SetTargetValue_10.Split('/');
                                            if (NO_SetTargetValue_10_tg != null && NO_SetTargetValue_10_tg.Length > 0)
                                            {
                                                NO_SetTargetValue_10 = NO_SetTargetValue_10_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    break;
                                //NO.11
                                case "DD02320":
                                    {
                                        // Pair 6 (channels 11 and 12) needs six entries and uses
                                        // ScaleIndex[5].
                                        if (MicroScalePCMS.ScaleIndex.Count() > 5)
                                        {
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // Pair 6 uses ScaleIndex[5]. The record's WorkOrderNo
                                            // and Batch come from that element.
                                            WeighingComplete(11, MicroScalePCMS.ScaleIndex[5], "NO.11", WeighiValue);


                                            var NO_SetTargetValue_11_tg = NO_SetTargetValue_11.Split('/');
                                            if (NO_SetTargetValue_11_tg != null && NO_SetTargetValue_11_tg.Length > 0)
                                            {
                                                // With "450/430" shown and a reading of 448.8, the
                                                // text becomes "450/448.8".
                                                NO_SetTargetValue_11 = NO_SetTargetValue_11_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    break;
                                //NO.12
                                case "DD02322":
                                    {
                                        if (MicroScalePCMS.ScaleIndex.Count() > 5)
                                        {
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // Channel 12 records under "NO.12" in the element
                                            // channel 11 uses.
                                            WeighingComplete(12, MicroScalePCMS.ScaleIndex[5], "NO.12", WeighiValue);


                                            var NO_SetTargetValue_12_tg = NO_SetTargetValue_12.Split('/');
                                            if (NO_SetTargetValue_12_tg != null && NO_SetTargetValue_12_tg.Length > 0)
                                            {
                                                NO_SetTargetValue_12 = NO_SetTargetValue_12_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    break;
                                //NO.13
                                case "DD02324":
                                    {
                                        // Pair 7 (channels 13 and 14) needs seven entries and uses
                                        // ScaleIndex[6].
                                        if (MicroScalePCMS.ScaleIndex.Count() > 6)
                                        {
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // Pair 7 uses ScaleIndex[6]. The stored record holds
                                            // the reading divided by 1000, so 18.2 becomes 0.0182.
                                            WeighingComplete(13, MicroScalePCMS.ScaleIndex[6], "NO.13", WeighiValue);


                                            var NO_SetTargetValue_13_tg = NO_SetTargetValue_13.Split('/');
                                            if (NO_SetTargetValue_13_tg != null && NO_SetTargetValue_13_tg.Length > 0)
                                            {
                                                NO_SetTargetValue_13 = NO_SetTargetValue_13_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    break;
                                //NO.14
                                case "DD02326":
                                    {
                                        if (MicroScalePCMS.ScaleIndex.Count() > 6)
                                        {
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // Channel 14 records under "NO.14" in the element at
                                            // ScaleIndex[6], which it shares with channel 13.
                                            WeighingComplete(14, MicroScalePCMS.ScaleIndex[6], "NO.14", WeighiValue);


                                            var NO_SetTargetValue_14_tg = NO_SetTargetValue_14.Split('/');
                                            if (NO_SetTargetValue_14_tg != null && NO_SetTargetValue_14_tg.Length > 0)
                                            {
                                                NO_SetTargetValue_14 = NO_SetTargetValue_14_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    break;
                                //NO.15
                                case "DD02328":
                                    {
                                        // Pair 8 (channels 15 and 16) needs eight entries and uses
                                        // ScaleIndex[7].
                                        if (MicroScalePCMS.ScaleIndex.Count() > 7)
                                        {
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // Pair 8 uses ScaleIndex[7]. A reading of 1200 is
                                            // stored in the record as 1.2.
                                            WeighingComplete(15, MicroScalePCMS.ScaleIndex[7], "NO.15", WeighiValue);

                                            var NO_SetTargetValue_15_tg = NO_SetTargetValue_15.Split('/');
                                            if (NO_SetTargetValue_15_tg != null && NO_SetTargetValue_15_tg.Length > 0)
                                            {
                                                NO_SetTargetValue_15 = NO_SetTargetValue_15_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    break;
                                //NO.16
                                case "DD02330":
                                    {
                                        if (MicroScalePCMS.ScaleIndex.Count() > 7)
                                        {
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // Channel 16 records under "NO.16", next to channel
                                            // 15's line in the same element.
                                            WeighingComplete(16, MicroScalePCMS.ScaleIndex[7], "NO.16", WeighiValue);


                                            var NO_SetTargetValue_16_tg = NO_SetTargetValue_16.Split('/');
                                            if (NO_SetTargetValue_16_tg != null && NO_SetTargetValue_16_tg.Length > 0)
                                            {
                                                NO_SetTargetValue_16 = NO_SetTargetValue_16_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    break;
                                //NO.17
                                case "DD02332":
                                    {
                                        // Pair 9 (channels 17 and 18) needs nine entries and uses
                                        // ScaleIndex[8].
                                        if (MicroScalePCMS.ScaleIndex.Count() > 8)
                                        {
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // Pair 9 uses ScaleIndex[8].
                                            WeighingComplete(17, MicroScalePCMS.ScaleIndex[8], "NO.17", WeighiValue);

                                            var NO_SetTargetValue_17_tg = NO_SetTargetValue_17.Split('/');
                                            if (NO_SetTargetValue_17_tg != null && NO_SetTargetValue_17_tg.Length > 0)
                                            {
                                                NO_SetTargetValue_17 = NO_SetTargetValue_17_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    break;
                                //NO.18
                                case "DD02334":
                                    {
                                        if (MicroScalePCMS.ScaleIndex.Count() > 8)
                                        {
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // Channel 18 shares ScaleIndex[8] with channel 17.
                                            WeighingComplete(18, MicroScalePCMS.ScaleIndex[8], "NO.18", WeighiValue);

                                            var NO_SetTargetValue_18_tg = NO_SetTargetValue_18.Split('/');
                                            if (NO_SetTargetValue_18_tg != null && NO_SetTargetValue_18_tg.Length > 0)
                                            {
                                                NO_SetTargetValue_18 = NO_SetTargetValue_18_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    break;
                                //NO.19
                                case "DD02336":
                                    {
                                        // Pair 10 (channels 19 and 20) needs ten entries and uses
                                        // ScaleIndex[9]. Channel 20's address "DD02338" is the
                                        // last key handled.
                                        if (MicroScalePCMS.ScaleIndex.Count() > 9)
                                        {
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // Pair 10 uses ScaleIndex[9], the last position this
                                            // handler reads, so entries after the tenth are never
                                            // used here.
                                            WeighingComplete(19, MicroScalePCMS.ScaleIndex[9], "NO.19", WeighiValue);


                                            var NO_SetTargetValue_19_tg = NO_SetTargetValue_19.Split('/');
                                            if (NO_SetTargetValue_19_tg != null && NO_SetTargetValue_19_tg.Length > 0)
                                            {
                                                NO_SetTargetValue_19 = NO_SetTargetValue_19_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    break;
                                //NO.20
                                case "DD02338":
                                    {
                                        if (MicroScalePCMS.ScaleIndex.Count() > 9)
                                        {
                                            WeighiValue = Decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / Digits;
                                            // Channel 20 is the last case. Its sort value 20 goes
                                            // into a new "NO.20" line if one is added.
                                            WeighingComplete(20, MicroScalePCMS.ScaleIndex[9], "NO.20", WeighiValue);

                                            var NO_SetTargetValue_20_tg = NO_SetTargetValue_20.Split('/');
                                            if (NO_SetTargetValue_20_tg != null && NO_SetTargetValue_20_tg.Length > 0)
                                            {
                                                NO_SetTargetValue_20 = NO_SetTargetValue_20_tg[0] + "/" + WeighiValue;
                                            }
                                        }
                                    }
                                    // A key not listed above reaches no case and is skipped
                                    // without error.
                                    break;

                            }
                        }

                    }
                }
            }

            catch (Exception ex)
            {
                // This logs under Application. Nothing is rethrown, so the reader never sees a
                // failure from this handler.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Application);
            }
        }

        /// <summary>称重处理</summary>
        private void WeighingComplete(int ChannelNo_Sort, int indexScale, string strChannelNo, decimal WeighingValue)
        {
            // The final reading goes into the formula line for strChannelNo in queue element
            // indexScale. A record is stored only when that line already existed. UpdateQueue runs
            // afterwards whether or not indexScale was in range.
            try
            {
                // indexScale must be below the queue length. An out-of-range index skips both the
                // line update and the record, but the queue is still refreshed below.
                if (MicroScalePCMS.qScaleSchedulingModels.Count > indexScale)
                {
                    // A null list is replaced with an empty one so that the lookup and Add below
                    // can run.
                    if (MicroScalePCMS.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels == null)//每新建一次调度单，列表清空
                    {
                        // The queued element is a reference type, so the new list stays on it and
                        // later calls find it. A negative indexScale also passes the length test
                        // above, but makes ElementAt throw into the outer catch, which skips
                        // UpdateQueue.
                        MicroScalePCMS.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels = new List<FormulaModel>();
                    }

                    // Whether the first line with this ChannelNo exists decides between adding a
                    // line and storing a record.
                    FormulaModel FormulaModelT = MicroScalePCMS.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.Where(w => w.ChannelNo == strChannelNo).FirstOrDefault();
                    // ChannelNo_Sort is used only on this path, for the new line. The next reading
                    // for the same channel and element finds this line and stores a record.
                    if (FormulaModelT == null)
                    {
                        // The new line holds only channel, sort order and reading, with no
                        // MaterialNo. This branch never stores a record.
                        MicroScalePCMS.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.Add(new FormulaModel { ChannelNo = strChannelNo, ChannelNo_Sort = ChannelNo_Sort, WeighingValue = WeighingValue });
                    }
                    else
                    {
                        // Every line with this ChannelNo gets the reading, not only the first, so
                        // duplicate lines stay equal.
                        MicroScalePCMS.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.ForEach(wv => { if (wv.ChannelNo == strChannelNo) wv.WeighingValue = WeighingValue; });

                        // Record failures are logged under Operation and caught here so that
                        // UpdateQueue below still runs.
                        try
                        {
                            // A fresh model is built for each stored reading, and only the five
                            // fields set below are filled here.
                            WeighingRecordModel model = new WeighingRecordModel();

                            // WorkOrderNo is taken from the queue element at indexScale, not from
                            // the formula line.
                            model.WorkOrderNo = MicroScalePCMS.qScaleSchedulingModels.ElementAt(indexScale).WorkOrderNo;
                            // CurrentBatch is read when the reply is handled, which can be later
                            // than the moment metering stopped.
                            model.Batch = MicroScalePCMS.qScaleSchedulingModels.ElementAt(indexScale).CurrentBatch;
                            // ChannelNo and MaterialNo come from the first matching line.
                            model.ChannelNo = FormulaModelT.ChannelNo;
                            model.MaterialNo = FormulaModelT.MaterialNo;
                            // The reading is divided by 1000 before storage, the inverse of the
                            // ×1000 applied to SetValue. A reading of 249.8 is stored as 0.2498.
                            model.WeighingValue = WeighingValue / 1000;
                            // If this throws, the formula lines already hold the reading from the
                            // ForEach above, so only the stored record is lost.
                            bWeighingRecord.AddRealTimeWeighingRecord(model);

                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Operation);

                        }
                    }
                }
                // This runs for every reading handled, including those whose queue index was out
                // of range.
                MicroScalePCMS.UpdateQueue();
            }
            catch (Exception ex)
            {
                // Failures here, UpdateQueue included, are logged and swallowed, so the caller
                // still updates the set/actual text and goes on to the next key.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Application);
            }
        }

        #region 修正

        /// <summary>
        /// This starts as an empty string. Assigning "" raises nothing, while any other text, or
        /// null, is stored and announced.
        /// </summary>
        private string _CorrectBarcode = "";
        
        /// <summary>
        /// 修正条码
        /// </summary>
        public string CorrectBarcode
        {
            set
            {
                // The comparison is ordinal, so a barcode that differs only in letter case counts
                // as new.
                if (_CorrectBarcode != value)
                {
                    _CorrectBarcode = value;
                    OnPropertyChanged("CorrectBarcode");
                }
            }
            get
            {
                return _CorrectBarcode;
            }
        }

        #endregion
    }
}
