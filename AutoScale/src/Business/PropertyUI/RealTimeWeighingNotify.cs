/*
 * Holds the bound state of a real-time weighing screen for twenty material channels and turns PLC
 * scale readings into weights on the shared batch schedule. When this station's device settings
 * exist, the constructor creates twenty protocol readers, and all of them report to
 * FpWeighing_ReadSeriesDataComplete. Clearing NO_Metering_N asks reader N for a station-status
 * read. Setting it loads the channel's formula target into the NO_SetWeight value that its channel
 * pair shares. The handler maps each register key to a channel and scales the value. It hands the
 * value to WeighingComplete, which updates the schedule, saves a record and refreshes the queue,
 * and then rewrites the channel's target/actual text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Security.Authentication.ExtendedProtection;
using DeviceService;
using Common;
using Newtonsoft.Json;
using System.Windows.Threading;
using System.Windows;
using AutoScale.Model;
using System.Collections.Concurrent;
using AutoScale.Business.Common.SystemClass;
using AutoScale.BLL.Forms;
using AutoScale.Business.StationUI;
using FormulaModel = AutoScale.Business.StationUI.FormulaModel;

namespace AutoScale.Business.PropertyUI
{
    /// <summary>
    /// 实时称量
    /// </summary>
    public class RealTimeWeighingNotify : INotifyPropertyChanged
    {
        /// <summary>
        /// One protocol reader per channel: FpWeighing_1 serves channel 1 and FpWeighing_20 serves
        /// channel 20. They stay null when the constructor finds no device settings for
        /// StationName. Each one is used only by the false branch of the matching NO_Metering_N
        /// setter, and that branch first needs a device entry, which cannot be found in that case.
        /// </summary>
        FatekProtocol FpWeighing_1;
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
        FatekProtocol FpWeighing_14;
        FatekProtocol FpWeighing_15;
        FatekProtocol FpWeighing_16;
        FatekProtocol FpWeighing_17;
        FatekProtocol FpWeighing_18;
        FatekProtocol FpWeighing_19;
        FatekProtocol FpWeighing_20;


        #region 密炼接收扫描基片信号

        /// <summary>
        /// Created at field initialisation, so unlike the numbered readers it exists even when the
        /// constructor returns early. The shared handler is attached to it only after device
        /// settings have been found.
        /// </summary>
        private FatekProtocol FpWeighing = new FatekProtocol();
        #endregion


        /// <summary>
        /// Station key matched against the Name of each entry in LoadDeviceXml.listDeviceServices.
        /// It is public and writable, but the lookup runs once in the constructor. Changing it
        /// afterwards does not change deviceService or the readers.
        /// </summary>
        public string StationName = "MMicroScale01"; //工站名称
        /// <summary>
        /// Device settings for this station: IP, Port, StationNo and the device groups. It is null
        /// when no entry matches StationName. Every use in the metering setters goes through a
        /// null-conditional chain, so a null here only means that no reads are sent.
        /// </summary>
        AutoScale.Business.Common.SystemClass.DeviceService deviceService;
        /// <summary>
        /// Record writer that WeighingComplete uses to store one row per reading, for a channel
        /// that already has a formula entry on the schedule model.
        /// </summary>
        AutoScale.BLL.Forms.B_WeighingRecord bWeighingRecord;

        /// <summary>
        /// Builds the readers and wires them to the shared handler. The record writer is created
        /// first, then the device lookup runs, and the readers are created only if the lookup
        /// succeeds. A missing station therefore still gives a working view model whose properties
        /// can be bound, but it never sends a read to the PLC.
        /// </summary>
        public RealTimeWeighingNotify()
        {
            // Assigned again, with the same value as the field initialiser, right before the
            // lookup below, which keys on it.
            StationName = "MMicroScale01";
            // Created ahead of the early return, so WeighingComplete has a writer even for an
            // instance built without device settings.
            bWeighingRecord = new B_WeighingRecord();
            //设备参数
            deviceService = LoadDeviceXml.listDeviceServices.Where(N => N.Name == StationName).FirstOrDefault();
            // No matching station: FpWeighing_1..20 stay null and FpWeighing gets no subscriber.
            // The NO_Metering setters still work in this state. Their read path looks up a device
            // through deviceService?., gets null and skips the ReadSeriesData call that would need
            // a reader.
            if (deviceService == null) return;

            // All twenty readers share FpWeighing_ReadSeriesDataComplete. The handler ignores the
            // sender and dispatches only on the register keys in the reading. What matters is
            // which addresses come back, not which reader delivered them.
            FpWeighing_1 = new FatekProtocol();
            // The subscription is made here, before any NO_Metering setter can call ReadSeriesData
            // on this reader. By C# event rules, a completion raised with no subscriber would
            // reach nobody.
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

            // Reader for channel 20, the last channel the handler's switch knows (key DD02338).
            FpWeighing_20 = new FatekProtocol();
            FpWeighing_20.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;


            #region 密炼信号状态点值

            // The extra reader joins the same handler, so its readings are routed by the same key
            // switch as those of the numbered readers.
            FpWeighing.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;

            #endregion
        }

        /// <summary>
        /// Raised through OnPropertyChanged by the setters below. Bindings on System.Windows
        /// controls listen to it to refresh.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name. Each setter passes its own property name as
        /// a literal string. The string must match the public property name exactly, or a bound
        /// control keeps showing the old value.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            //在set访问器内，调用OnPropertyChanged方法，引发本类的PropertyChanged事件，将该类对象的对应属性名称作为参数传递给OnPropertyChanged方法
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));//通知get访问器，属性已被修改到
        }

        #region 1号料仓物料

        /// <summary>
        /// Latest weight for bin 1. Bin k feeds channels 2k-1 and 2k, so this value becomes the
        /// actual part of NO_SetTargetValue_1 and NO_SetTargetValue_2 while those channels are
        /// being metered.
        /// </summary>
        private decimal _NO_1 = 0;

        /// <summary>
        /// 1号料仓
        /// </summary>
        public decimal NO_1
        {
            get { return _NO_1; }
            set
            {
                // Equality guard: writing the current value raises nothing and leaves both
                // target/actual texts as they are.
                if (_NO_1 != value)
                {
                    _NO_1 = value;
                    // The bin's own notification goes out before the dependent target/actual texts
                    // are rebuilt below.
                    OnPropertyChanged("NO_1");
                    //订阅了点1的点1、2，则更新目标值
                    if(NO_Metering_1)
                    {
                        // Builds "target/actual". For example, NO_SetWeight_1 = 1250 and a new
                        // NO_1 of 1248.5 give 1250/1248.5. The target part is whatever
                        // NO_SetWeight_1 holds right now, which depends on whether NO_Metering_1
                        // or NO_Metering_2 changed last.
                        NO_SetTargetValue_1 = NO_SetWeight_1.ToString() + "/" + _NO_1.ToString();
                    }
                    // Checked independently of channel 1. With both channels of the pair metering,
                    // both texts receive the same string.
                    if(NO_Metering_2)
                    {
                        NO_SetTargetValue_2 = NO_SetWeight_1.ToString() + "/" + _NO_1.ToString();
                    }
                }
            }
        }
        #endregion
        #region 2号料仓物料

        /// <summary>
        /// Weight for bin 2, feeding channels 3 and 4, which share NO_SetWeight_2 as their target.
        /// </summary>
        private decimal _NO_2 = 0;

        /// <summary>
        /// 2号料仓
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
                    //订阅了点2的点3、4，则更新目标值
                    if (NO_Metering_3)
                    {
                        // With NO_SetWeight_2 = 500 and NO_2 set to 498, channel 3 shows 500/498.
                        // Nothing is rebuilt for channel 3 while NO_Metering_3 is false.
                        NO_SetTargetValue_3 = NO_SetWeight_2.ToString() + "/" + _NO_2.ToString();
                    }
                    if (NO_Metering_4)
                    {
                        NO_SetTargetValue_4 = NO_SetWeight_2.ToString() + "/" + _NO_2.ToString();
                    }
                }
            }
        }
        #endregion
        #region 3号料仓物料

        /// <summary>
        /// Weight for bin 3, feeding channels 5 and 6 with NO_SetWeight_3 as the target half.
        /// </summary>
        private decimal _NO_3 = 0;

        /// <summary>
        /// 3号料仓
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
                    //订阅了点3的点5、6，则更新目标值
                    if (NO_Metering_5)
                    {
                        // If neither NO_Metering_5 nor NO_Metering_6 is true, the change is only
                        // announced as NO_3, and both texts keep their previous contents.
                        NO_SetTargetValue_5 = NO_SetWeight_3.ToString() + "/" + _NO_3.ToString();
                    }
                    if (NO_Metering_6)
                    {
                        NO_SetTargetValue_6 = NO_SetWeight_3.ToString() + "/" + _NO_3.ToString();
                    }
                }
            }
        }
        #endregion
        #region 4号料仓物料

        /// <summary>
        /// Weight for bin 4, feeding channels 7 and 8 through NO_SetWeight_4.
        /// </summary>
        private decimal _NO_4 = 0;

        /// <summary>
        /// 4号料仓
        /// </summary>
        public decimal NO_4
        {
            get { return _NO_4; }
            set
            {
                if (_NO_4 != value)
                {
                    _NO_4 = value;
                    OnPropertyChanged("NO_4");
                    //订阅了点4的点7、8，则更新目标值
                    if (NO_Metering_7)
                    {
                        // Example: NO_SetWeight_4 = 2000 and NO_4 = 1995.0m give 2000/1995.0,
                        // because decimal.ToString keeps the value's scale, trailing zero
                        // included.
                        NO_SetTargetValue_7 = NO_SetWeight_4.ToString() + "/" + _NO_4.ToString();
                    }
                    if (NO_Metering_8)
                    {
                        NO_SetTargetValue_8 = NO_SetWeight_4.ToString() + "/" + _NO_4.ToString();
                    }
                }
            }
        }
        #endregion
        #region 5号料仓物料

        /// <summary>
        /// Weight for bin 5, feeding channels 9 and 10 through NO_SetWeight_5.
        /// </summary>
        private decimal _NO_5 = 0;

        /// <summary>
        /// 5号料仓
        /// </summary>
        public decimal NO_5
        {
            get { return _NO_5; }
            set
            {
                if (_NO_5 != value)
                {
                    _NO_5 = value;
                    OnPropertyChanged("NO_5");
                    //订阅了点5的点9、10，则更新目标值
                    if (NO_Metering_9)
                    {
                        // Only the channels whose metering flag is true at the moment NO_5 changes
                        // are rebuilt. A flag turned on later waits for the next change of NO_5 or
                        // for a reading.
                        NO_SetTargetValue_9 = NO_SetWeight_5.ToString() + "/" + _NO_5.ToString();
                    }
                    if (NO_Metering_10)
                    {
                        NO_SetTargetValue_10 = NO_SetWeight_5.ToString() + "/" + _NO_5.ToString();
                    }
                }
            }
        }
        #endregion
        #region 6号料仓物料

        /// <summary>
        /// Weight for bin 6, feeding channels 11 and 12 through NO_SetWeight_6.
        /// </summary>
        private decimal _NO_6 = 0;

        /// <summary>
        /// 6号料仓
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
                    //订阅了点6的点11、12，则更新目标值
                    if (NO_Metering_11)
                    {
                        NO_SetTargetValue_11 = NO_SetWeight_6.ToString() + "/" + _NO_6.ToString();
                    }
                    if (NO_Metering_12)
                    {
                        NO_SetTargetValue_12 = NO_SetWeight_6.ToString() + "/" + _NO_6.ToString();
                    }
                }
            }
        }
        #endregion
        #region 7号料仓物料

        /// <summary>
        /// Weight for bin 7, feeding channels 13 and 14 through NO_SetWeight_7.
        /// </summary>
        private decimal _NO_7 = 0;

        /// <summary>
        /// 7号料仓
        /// </summary>
        public decimal NO_7
        {
            get { return _NO_7; }
            set
            {
                if (_NO_7 != value)
                {
                    _NO_7 = value;
                    OnPropertyChanged("NO_7");
                    //订阅了点7的点13、14，则更新目标值
                    if (NO_Metering_13)
                    {
                        NO_SetTargetValue_13 = NO_SetWeight_7.ToString() + "/" + _NO_7.ToString();
                    }
                    if (NO_Metering_14)
                    {
                        NO_SetTargetValue_14 = NO_SetWeight_7.ToString() + "/" + _NO_7.ToString();
                    }
                }
            }
        }
        #endregion
        #region 8号料仓物料

        /// <summary>
        /// Weight for bin 8, feeding channels 15 and 16 through NO_SetWeight_8.
        /// </summary>
        private decimal _NO_8 = 0;

        /// <summary>
        /// 8号料仓
        /// </summary>
        public decimal NO_8
        {
            get { return _NO_8; }
            set
            {
                if (_NO_8 != value)
                {
                    _NO_8 = value;
                    OnPropertyChanged("NO_8");
                    //订阅了点8的点15、16，则更新目标值
                    if (NO_Metering_15)
                    {
                        NO_SetTargetValue_15 = NO_SetWeight_8.ToString() + "/" + _NO_8.ToString();
                    }
                    if (NO_Metering_16)
                    {
                        NO_SetTargetValue_16 = NO_SetWeight_8.ToString() + "/" + _NO_8.ToString();
                    }
                }
            }
        }
        #endregion
        #region 9号料仓物料

        /// <summary>
        /// Weight for bin 9, feeding channels 17 and 18 through NO_SetWeight_9.
        /// </summary>
        private decimal _NO_9 = 0;

        /// <summary>
        /// 9号料仓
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
                    //订阅了点9的点17、18，则更新目标值
                    if (NO_Metering_17)
                    {
                        NO_SetTargetValue_17 = NO_SetWeight_9.ToString() + "/" + _NO_9.ToString();
                    }
                    if (NO_Metering_18)
                    {
                        NO_SetTargetValue_18 = NO_SetWeight_9.ToString() + "/" + _NO_9.ToString();
                    }
                }
            }
        }
        #endregion
        #region 10号料仓物料

        /// <summary>
        /// Weight for bin 10, the last bin, feeding channels 19 and 20 through NO_SetWeight_10.
        /// </summary>
        private decimal _NO_10 = 0;

        /// <summary>
        /// 10号料仓
        /// </summary>
        public decimal NO_10
        {
            get { return _NO_10; }
            set
            {
                if (_NO_10 != value)
                {
                    _NO_10 = value;
                    OnPropertyChanged("NO_10");
                    //订阅了点10的点19、20，则更新目标值
                    if (NO_Metering_19)
                    {
                        NO_SetTargetValue_19 = NO_SetWeight_10.ToString() + "/" + _NO_10.ToString();
                    }
                    if (NO_Metering_20)
                    {
                        NO_SetTargetValue_20 = NO_SetWeight_10.ToString() + "/" + _NO_10.ToString();
                    }
                }
            }
        }
        #endregion
        #region 1料仓称重称量

        /// <summary>
        /// Whether channel 1 is being metered; it starts false. The setter acts on both edges. True
        /// loads the formula target of channel NO.01 into NO_SetWeight_1. False sends a
        /// station-status read for device 01 and zeroes NO_SetWeight_1. It does not rebuild
        /// NO_SetTargetValue_1; that happens on the next change of NO_1 or on the next reading.
        /// </summary>
        private bool _NO_Metering_1 = false;

        /// <summary>
        /// 1料仓称量
        /// </summary>
        public bool NO_Metering_1
        {
            get { return _NO_Metering_1; }
            set
            {
                // Only a real change runs the lookup or the read. Setting true twice does not
                // reload the target, and setting false twice does not send a second read.
                if (_NO_Metering_1 != value)
                {
                    // Stored first. The NO_Metering_1 notification is sent only at the end, after
                    // NO_SetWeight_1 has been updated, so listeners on the flag find the new
                    // target already in place.
                    _NO_Metering_1 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Pair k needs more than k-1 ScaleIndex entries; for pair 1 that means at
                        // least one. With an empty ScaleIndex the target becomes 0.
                        if (MicroScale.ScaleIndex.Count() > 0)
                        {
                            // Guards the ElementAt below. Pair k reads position ScaleIndex.Count()
                            // - k, so pair 1 takes the model at the last ScaleIndex position, and
                            // higher pairs step toward the front. With 3 entries, position 2 is
                            // read, and the schedule must hold at least 3 models.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count())
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 1).listFormulaModels.Where(w => w.ChannelNo == "NO.01").FirstOrDefault();
                                // If that model has no formula line for NO.01, there is no target.
                                // Otherwise SetValue is multiplied by 1000 and passed through text
                                // as a double and then a decimal, so a SetValue of 1.25 yields
                                // 1250. A null listFormulaModels on the model throws out of this
                                // setter, because nothing here catches it.
                                if (ddi != null)
                                    NO_SetWeight_1 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_1 = 0;
                            }
                            else
                            {
                                // The schedule is shorter than ScaleIndex, so there is no model at
                                // the computed position and the target is reset.
                                NO_SetWeight_1 = 0;
                            }
                        }
                        else
                        {
                            // ScaleIndex is empty, so there is no batch to take a target from.
                            NO_SetWeight_1 = 0;
                        }
                    }
                    else
                    {
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "01").FirstOrDefault();
                        // Reached on the true-to-false edge. Finds the device titled 01 in the
                        // first group named GetWeighing and asks FpWeighing_1 for one point at its
                        // IO_Address with the station-status command. The value arrives later
                        // through the shared handler. Port must parse as an int, or this setter
                        // throws. With no deviceService, no such group or no such device, no read
                        // is sent.
                        if (ddi != null)
                            FpWeighing_1.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_1 = 0;
                    }

                    #endregion

                    // Announced last, so views bound to the flag and to NO_SetWeight_1 see a
                    // consistent pair.
                    OnPropertyChanged("NO_Metering_1");
                }

            }
        }
        #endregion
        #region 2料仓称重称量

        /// <summary>
        /// Channel 2, the second channel of pair 1. It reads formula line NO.02 but writes the
        /// pair's NO_SetWeight_1. Whichever of NO_Metering_1 and NO_Metering_2 changed last decides
        /// the shared target, and clearing either one zeroes it.
        /// </summary>
        private bool _NO_Metering_2 = false;

        /// <summary>
        /// 2料仓称量
        /// </summary>
        public bool NO_Metering_2
        {
            get { return _NO_Metering_2; }
            set
            {
                if (_NO_Metering_2 != value)
                {
                    _NO_Metering_2 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Same threshold as channel 1: at least one ScaleIndex entry.
                        if (MicroScale.ScaleIndex.Count() > 0)
                        {
                            // Same position as channel 1. With 2 ScaleIndex entries it reads model
                            // 1 and needs a schedule of at least 2.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count())
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 1).listFormulaModels.Where(w => w.ChannelNo == "NO.02").FirstOrDefault();
                                // Formula line NO.02 scaled by 1000: a SetValue of 0.5 gives
                                // NO_SetWeight_1 = 500.
                                if (ddi != null)
                                    NO_SetWeight_1 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_1 = 0;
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
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "02").FirstOrDefault();
                        // Read for the device titled 02 through FpWeighing_2. The reply is routed
                        // by key in the handler, not by the reader that sent it.
                        if (ddi != null)
                            FpWeighing_2.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_1 = 0;
                    }

                    #endregion

                    // Sent after NO_SetWeight_1 has been updated, as for channel 1.
                    OnPropertyChanged("NO_Metering_2");
                }

            }
        }
        #endregion
        #region 3料仓称重称量

        /// <summary>
        /// Channel 3, the first channel of pair 2. It shares NO_SetWeight_2 with channel 4, and the
        /// one that changed last sets the value.
        /// </summary>
        private bool _NO_Metering_3 = false;

        /// <summary>
        /// 3料仓称量
        /// </summary>
        public bool NO_Metering_3
        {
            get { return _NO_Metering_3; }
            set
            {
                if (_NO_Metering_3 != value)
                {
                    _NO_Metering_3 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Pair 2 needs at least two ScaleIndex entries; with one or none the
                        // target is 0.
                        if (MicroScale.ScaleIndex.Count() > 1)
                        {
                            // Position ScaleIndex.Count() - 2. With 4 entries it reads model 2,
                            // and the schedule must hold at least 4 - 1 = 3 models.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count() - 1)
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 2).listFormulaModels.Where(w => w.ChannelNo == "NO.03").FirstOrDefault();
                                // Formula line NO.03 times 1000: a SetValue of 0.02 gives
                                // NO_SetWeight_2 = 20.
                                if (ddi != null)
                                    NO_SetWeight_2 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_2 = 0;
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
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "03").FirstOrDefault();
                        // Device 03 through FpWeighing_3, a single point with the station-status
                        // command. Its answer comes back through the shared handler.
                        if (ddi != null)
                            FpWeighing_3.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_2 = 0;
                    }

                    #endregion

                    // Raised only when the flag really changed, after the pair's target update.
                    OnPropertyChanged("NO_Metering_3");
                }

            }
        }
        #endregion
        #region 4料仓称重称量

        /// <summary>
        /// Channel 4, the second channel of pair 2. It reads NO.04 but writes the shared
        /// NO_SetWeight_2.
        /// </summary>
        private bool _NO_Metering_4 = false;

        /// <summary>
        /// 4料仓称量
        /// </summary>
        public bool NO_Metering_4
        {
            get { return _NO_Metering_4; }
            set
            {
                if (_NO_Metering_4 != value)
                {
                    _NO_Metering_4 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Same two-entry threshold as channel 3.
                        if (MicroScale.ScaleIndex.Count() > 1)
                        {
                            // Same position as channel 3. With 2 entries it reads model 0 and
                            // needs at least 1 model.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count() - 1)
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 2).listFormulaModels.Where(w => w.ChannelNo == "NO.04").FirstOrDefault();
                                // NO.04 line. With no entry for this channel in the model, the
                                // pair's target becomes 0, even if channel 3 had loaded one.
                                if (ddi != null)
                                    NO_SetWeight_2 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_2 = 0;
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
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "04").FirstOrDefault();
                        // Device 04 through FpWeighing_4. NO_SetWeight_2 is zeroed next, whether
                        // or not a device was found.
                        if (ddi != null)
                            FpWeighing_4.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_2 = 0;
                    }

                    #endregion

                    // Raised after the target update, as for the other channels.
                    OnPropertyChanged("NO_Metering_4");
                }

            }
        }
        #endregion
        #region 5料仓称重称量

        /// <summary>
        /// Channel 5, the first channel of pair 3. It shares NO_SetWeight_3 with channel 6.
        /// </summary>
        private bool _NO_Metering_5 = false;

        /// <summary>
        /// 5料仓称量
        /// </summary>
        public bool NO_Metering_5
        {
            get { return _NO_Metering_5; }
            set
            {
                if (_NO_Metering_5 != value)
                {
                    _NO_Metering_5 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Pair 3 needs at least three ScaleIndex entries.
                        if (MicroScale.ScaleIndex.Count() > 2)
                        {
                            // Position ScaleIndex.Count() - 3. With 5 entries it reads model 2 and
                            // needs at least 3 models.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count() - 2)
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 3).listFormulaModels.Where(w => w.ChannelNo == "NO.05").FirstOrDefault();
                                // Formula line NO.05 times 1000: a SetValue of 2 gives 2000.
                                if (ddi != null)
                                    NO_SetWeight_3 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_3 = 0;
                            }
                            else
                            {
                                // The schedule has too few models for position Count - 3, so the
                                // target is reset.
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
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "05").FirstOrDefault();
                        // Device 05 through FpWeighing_5. Without device settings this lookup
                        // yields null and no read is sent.
                        if (ddi != null)
                            FpWeighing_5.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_3 = 0;
                    }

                    #endregion

                    // Raised last.
                    OnPropertyChanged("NO_Metering_5");
                }

            }
        }
        #endregion
        #region 6料仓称重称量

        /// <summary>
        /// Channel 6, the second channel of pair 3, writing the shared NO_SetWeight_3.
        /// </summary>
        private bool _NO_Metering_6 = false;

        /// <summary>
        /// 6料仓称量
        /// </summary>
        public bool NO_Metering_6
        {
            get { return _NO_Metering_6; }
            set
            {
                if (_NO_Metering_6 != value)
                {
                    _NO_Metering_6 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Same three-entry threshold as channel 5.
                        if (MicroScale.ScaleIndex.Count() > 2)
                        {
                            // With exactly 3 ScaleIndex entries it reads model 0 and needs at
                            // least 1 model.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count() - 2)
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 3).listFormulaModels.Where(w => w.ChannelNo == "NO.06").FirstOrDefault();
                                // Formula line NO.06 times 1000.
                                if (ddi != null)
                                    NO_SetWeight_3 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_3 = 0;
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
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "06").FirstOrDefault();
                        // Device 06 through FpWeighing_6.
                        if (ddi != null)
                            FpWeighing_6.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_3 = 0;
                    }

                    #endregion

                    // Raised last.
                    OnPropertyChanged("NO_Metering_6");
                }

            }
        }
        #endregion
        #region 7料仓称重称量

        /// <summary>
        /// Channel 7, the first channel of pair 4. It shares NO_SetWeight_4 with channel 8.
        /// </summary>
        private bool _NO_Metering_7 = false;

        /// <summary>
        /// 7料仓称量
        /// </summary>
        public bool NO_Metering_7
        {
            get { return _NO_Metering_7; }
            set
            {
                if (_NO_Metering_7 != value)
                {
                    _NO_Metering_7 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Pair 4 needs at least four ScaleIndex entries.
                        if (MicroScale.ScaleIndex.Count() > 3)
                        {
                            // Position ScaleIndex.Count() - 4. With 6 entries it reads model 2 and
                            // needs at least 3 models.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count() - 3)
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 4).listFormulaModels.Where(w => w.ChannelNo == "NO.07").FirstOrDefault();
                                // Formula line NO.07 times 1000: a SetValue of 0.125 gives 125.
                                if (ddi != null)
                                    NO_SetWeight_4 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_4 = 0;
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
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "07").FirstOrDefault();
                        // Device 07 through FpWeighing_7.
                        if (ddi != null)
                            FpWeighing_7.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_4 = 0;
                    }

                    #endregion

                    // Raised last.
                    OnPropertyChanged("NO_Metering_7");
                }

            }
        }
        #endregion
        #region 8料仓称重称量

        /// <summary>
        /// Channel 8, the second channel of pair 4, writing the shared NO_SetWeight_4.
        /// </summary>
        private bool _NO_Metering_8 = false;

        /// <summary>
        /// 8料仓称量
        /// </summary>
        public bool NO_Metering_8
        {
            get { return _NO_Metering_8; }
            set
            {
                if (_NO_Metering_8 != value)
                {
                    _NO_Metering_8 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Same four-entry threshold as channel 7.
                        if (MicroScale.ScaleIndex.Count() > 3)
                        {
                            // With 4 entries it reads model 0 and needs at least 1 model.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count() - 3)
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 4).listFormulaModels.Where(w => w.ChannelNo == "NO.08").FirstOrDefault();
                                // Formula line NO.08 times 1000.
                                if (ddi != null)
                                    NO_SetWeight_4 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_4 = 0;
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
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "08").FirstOrDefault();
                        // Device 08 through FpWeighing_8.
                        if (ddi != null)
                            FpWeighing_8.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_4 = 0;
                    }

                    #endregion

                    // Raised last.
                    OnPropertyChanged("NO_Metering_8");
                }

            }
        }
        #endregion
        #region 9料仓称重称量

        /// <summary>
        /// Channel 9, the first channel of pair 5. It shares NO_SetWeight_5 with channel 10.
        /// </summary>
        private bool _NO_Metering_9 = false;

        /// <summary>
        /// 9料仓称量
        /// </summary>
        public bool NO_Metering_9
        {
            get { return _NO_Metering_9; }
            set
            {
                if (_NO_Metering_9 != value)
                {
                    _NO_Metering_9 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Pair 5 needs at least five ScaleIndex entries.
                        if (MicroScale.ScaleIndex.Count() > 4)
                        {
                            // Position ScaleIndex.Count() - 5. With 5 entries it reads model 0 and
                            // needs at least 1 model. With 7 entries it reads model 2 and needs at
                            // least 3.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count() - 4)
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 5).listFormulaModels.Where(w => w.ChannelNo == "NO.09").FirstOrDefault();
                                // Formula line NO.09 times 1000.
                                if (ddi != null)
                                    NO_SetWeight_5 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_5 = 0;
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
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "09").FirstOrDefault();
                        // Device 09 through FpWeighing_9.
                        if (ddi != null)
                            FpWeighing_9.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_5 = 0;
                    }

                    #endregion

                    // Raised last.
                    OnPropertyChanged("NO_Metering_9");
                }

            }
        }
        #endregion
        #region 10料仓称重称量

        /// <summary>
        /// Channel 10, the second channel of pair 5, writing the shared NO_SetWeight_5.
        /// </summary>
        private bool _NO_Metering_10 = false;

        /// <summary>
        /// 10料仓称量
        /// </summary>
        public bool NO_Metering_10
        {
            get { return _NO_Metering_10; }
            set
            {
                if (_NO_Metering_10 != value)
                {
                    _NO_Metering_10 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Same five-entry threshold as channel 9.
                        if (MicroScale.ScaleIndex.Count() > 4)
                        {
                            // Same position as channel 9, Count - 5.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count() - 4)
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 5).listFormulaModels.Where(w => w.ChannelNo == "NO.10").FirstOrDefault();
                                // Formula line NO.10 times 1000.
                                if (ddi != null)
                                    NO_SetWeight_5 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_5 = 0;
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
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "10").FirstOrDefault();
                        // Device 10 through FpWeighing_10.
                        if (ddi != null)
                            FpWeighing_10.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_5 = 0;
                    }

                    #endregion

                    // Raised last.
                    OnPropertyChanged("NO_Metering_10");
                }

            }
        }
        #endregion
        #region 11料仓称重称量

        /// <summary>
        /// Channel 11, the first channel of pair 6. It shares NO_SetWeight_6 with channel 12.
        /// </summary>
        private bool _NO_Metering_11 = false;

        /// <summary>
        /// 11料仓称量
        /// </summary>
        public bool NO_Metering_11
        {
            get { return _NO_Metering_11; }
            set
            {
                if (_NO_Metering_11 != value)
                {
                    _NO_Metering_11 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Pair 6 needs at least six ScaleIndex entries.
                        if (MicroScale.ScaleIndex.Count() > 5)
                        {
                            // Position ScaleIndex.Count() - 6. With 8 entries it reads model 2 and
                            // needs at least 3 models.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count() - 5)
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 6).listFormulaModels.Where(w => w.ChannelNo == "NO.11").FirstOrDefault();
                                // Formula line NO.11 times 1000.
                                if (ddi != null)
                                    NO_SetWeight_6 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_6 = 0;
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
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "11").FirstOrDefault();
                        // Device 11 through FpWeighing_11.
                        if (ddi != null)
                            FpWeighing_11.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_6 = 0;
                    }

                    #endregion

                    // Raised last.
                    OnPropertyChanged("NO_Metering_11");
                }

            }
        }
        #endregion
        #region 12料仓称重称量

        /// <summary>
        /// Channel 12, the second channel of pair 6, writing the shared NO_SetWeight_6.
        /// </summary>
        private bool _NO_Metering_12 = false;

        /// <summary>
        /// 12料仓称量
        /// </summary>
        public bool NO_Metering_12
        {
            get { return _NO_Metering_12; }
            set
            {
                if (_NO_Metering_12 != value)
                {
                    _NO_Metering_12 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Same six-entry threshold as channel 11.
                        if (MicroScale.ScaleIndex.Count() > 5)
                        {
                            // With 6 entries it reads model 0 and needs at least 1 model.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count() - 5)
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 6).listFormulaModels.Where(w => w.ChannelNo == "NO.12").FirstOrDefault();
                                // Formula line NO.12 times 1000.
                                if (ddi != null)
                                    NO_SetWeight_6 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_6 = 0;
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
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "12").FirstOrDefault();
                        // Device 12 through FpWeighing_12.
                        if (ddi != null)
                            FpWeighing_12.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_6 = 0;
                    }

                    #endregion

                    // Raised last.
                    OnPropertyChanged("NO_Metering_12");
                }

            }
        }
        #endregion
        #region 13料仓称重称量

        /// <summary>
        /// Channel 13, the first channel of pair 7. It shares NO_SetWeight_7 with channel 14.
        /// </summary>
        private bool _NO_Metering_13 = false;

        /// <summary>
        /// 13料仓称量
        /// </summary>
        public bool NO_Metering_13
        {
            get { return _NO_Metering_13; }
            set
            {
                if (_NO_Metering_13 != value)
                {
                    _NO_Metering_13 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Pair 7 needs at least seven ScaleIndex entries.
                        if (MicroScale.ScaleIndex.Count() > 6)
                        {
                            // Position ScaleIndex.Count() - 7. With 7 entries it reads model 0.
                            // With 9 entries it reads model 2 and needs at least 3 models.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count() - 6)
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 7).listFormulaModels.Where(w => w.ChannelNo == "NO.13").FirstOrDefault();
                                // Formula line NO.13 times 1000.
                                if (ddi != null)
                                    NO_SetWeight_7 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_7 = 0;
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
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "13").FirstOrDefault();
                        // Device 13 through FpWeighing_13.
                        if (ddi != null)
                            FpWeighing_13.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_7 = 0;
                    }

                    #endregion

                    // Raised last.
                    OnPropertyChanged("NO_Metering_13");
                }

            }
        }
        #endregion
        #region 14料仓称重称量

        /// <summary>
        /// Channel 14, the second channel of pair 7, writing the shared NO_SetWeight_7.
        /// </summary>
        private bool _NO_Metering_14 = false;

        /// <summary>
        /// 14料仓称量
        /// </summary>
        public bool NO_Metering_14
        {
            get { return _NO_Metering_14; }
            set
            {
                if (_NO_Metering_14 != value)
                {
                    _NO_Metering_14 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Same seven-entry threshold as channel 13.
                        if (MicroScale.ScaleIndex.Count() > 6)
                        {
                            // Same position as channel 13, Count - 7.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count() - 6)
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 7).listFormulaModels.Where(w => w.ChannelNo == "NO.14").FirstOrDefault();
                                // Formula line NO.14 times 1000.
                                if (ddi != null)
                                    NO_SetWeight_7 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_7 = 0;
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
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "14").FirstOrDefault();
                        // Device 14 through FpWeighing_14.
                        if (ddi != null)
                            FpWeighing_14.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_7 = 0;
                    }

                    #endregion

                    // Raised last.
                    OnPropertyChanged("NO_Metering_14");
                }

            }
        }
        #endregion
        #region 15料仓称重称量

        /// <summary>
        /// Channel 15, the first channel of pair 8. It shares NO_SetWeight_8 with channel 16.
        /// </summary>
        private bool _NO_Metering_15 = false;

        /// <summary>
        /// 15料仓称量
        /// </summary>
        public bool NO_Metering_15
        {
            get { return _NO_Metering_15; }
            set
            {
                if (_NO_Metering_15 != value)
                {
                    _NO_Metering_15 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Pair 8 needs at least eight ScaleIndex entries.
                        if (MicroScale.ScaleIndex.Count() > 7)
                        {
                            // Position ScaleIndex.Count() - 8. With 10 entries it reads model 2
                            // and needs at least 3 models.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count() - 7)
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 8).listFormulaModels.Where(w => w.ChannelNo == "NO.15").FirstOrDefault();
                                // Formula line NO.15 times 1000.
                                if (ddi != null)
                                    NO_SetWeight_8 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_8 = 0;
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
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "15").FirstOrDefault();
                        // Device 15 through FpWeighing_15.
                        if (ddi != null)
                            FpWeighing_15.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_8 = 0;
                    }

                    #endregion

                    // Raised last.
                    OnPropertyChanged("NO_Metering_15");
                }

            }
        }
        #endregion
        #region 16料仓称重称量

        /// <summary>
        /// Channel 16, the second channel of pair 8, writing the shared NO_SetWeight_8.
        /// </summary>
        private bool _NO_Metering_16 = false;

        /// <summary>
        /// 16料仓称量
        /// </summary>
        public bool NO_Metering_16
        {
            get { return _NO_Metering_16; }
            set
            {
                if (_NO_Metering_16 != value)
                {
                    _NO_Metering_16 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Same eight-entry threshold as channel 15.
                        if (MicroScale.ScaleIndex.Count() > 7)
                        {
                            // With 8 entries it reads model 0 and needs at least 1 model.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count() - 7)
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 8).listFormulaModels.Where(w => w.ChannelNo == "NO.16").FirstOrDefault();
                                // Formula line NO.16 times 1000.
                                if (ddi != null)
                                    NO_SetWeight_8 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_8 = 0;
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
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "16").FirstOrDefault();
                        // Device 16 through FpWeighing_16.
                        if (ddi != null)
                            FpWeighing_16.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_8 = 0;
                    }

                    #endregion

                    // Raised last.
                    OnPropertyChanged("NO_Metering_16");
                }

            }
        }
        #endregion
        #region 17料仓称重称量

        /// <summary>
        /// Channel 17, the first channel of pair 9. It shares NO_SetWeight_9 with channel 18.
        /// </summary>
        private bool _NO_Metering_17 = false;

        /// <summary>
        /// 17料仓称量
        /// </summary>
        public bool NO_Metering_17
        {
            get { return _NO_Metering_17; }
            set
            {
                if (_NO_Metering_17 != value)
                {
                    _NO_Metering_17 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Pair 9 needs at least nine ScaleIndex entries.
                        if (MicroScale.ScaleIndex.Count() > 8)
                        {
                            // Position ScaleIndex.Count() - 9. With 9 entries it reads model 0.
                            // With 11 entries it reads model 2 and needs at least 3 models.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count() - 8)
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 9).listFormulaModels.Where(w => w.ChannelNo == "NO.17").FirstOrDefault();
                                // Formula line NO.17 times 1000.
                                if (ddi != null)
                                    NO_SetWeight_9 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_9 = 0;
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
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "17").FirstOrDefault();
                        // Device 17 through FpWeighing_17.
                        if (ddi != null)
                            FpWeighing_17.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_9 = 0;
                    }

                    #endregion

                    // Raised last.
                    OnPropertyChanged("NO_Metering_17");
                }

            }
        }
        #endregion
        #region 18料仓称重称量

        /// <summary>
        /// Channel 18, the second channel of pair 9, writing the shared NO_SetWeight_9.
        /// </summary>
        private bool _NO_Metering_18 = false;

        /// <summary>
        /// 18料仓称量
        /// </summary>
        public bool NO_Metering_18
        {
            get { return _NO_Metering_18; }
            set
            {
                if (_NO_Metering_18 != value)
                {
                    _NO_Metering_18 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Same nine-entry threshold as channel 17.
                        if (MicroScale.ScaleIndex.Count() > 8)
                        {
                            // Same position as channel 17, Count - 9.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count() - 8)
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 9).listFormulaModels.Where(w => w.ChannelNo == "NO.18").FirstOrDefault();
                                // Formula line NO.18 times 1000.
                                if (ddi != null)
                                    NO_SetWeight_9 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_9 = 0;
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
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "18").FirstOrDefault();
                        // Device 18 through FpWeighing_18.
                        if (ddi != null)
                            FpWeighing_18.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_9 = 0;
                    }

                    #endregion

                    // Raised last.
                    OnPropertyChanged("NO_Metering_18");
                }

            }
        }
        #endregion
        #region 19料仓称重称量

        /// <summary>
        /// Channel 19, the first channel of pair 10, the last pair. It shares NO_SetWeight_10 with
        /// channel 20.
        /// </summary>
        private bool _NO_Metering_19 = false;

        /// <summary>
        /// 19料仓称量
        /// </summary>
        public bool NO_Metering_19
        {
            get { return _NO_Metering_19; }
            set
            {
                if (_NO_Metering_19 != value)
                {
                    _NO_Metering_19 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Pair 10 needs at least ten ScaleIndex entries.
                        if (MicroScale.ScaleIndex.Count() > 9)
                        {
                            // Position ScaleIndex.Count() - 10. With 12 entries it reads model 2
                            // and needs at least 3 models.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count() - 9)
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 10).listFormulaModels.Where(w => w.ChannelNo == "NO.19").FirstOrDefault();
                                // Formula line NO.19 times 1000.
                                if (ddi != null)
                                    NO_SetWeight_10 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_10 = 0;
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
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "19").FirstOrDefault();
                        // Device 19 through FpWeighing_19.
                        if (ddi != null)
                            FpWeighing_19.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_10 = 0;
                    }

                    #endregion

                    // Raised last.
                    OnPropertyChanged("NO_Metering_19");
                }

            }
        }
        #endregion
        #region 20料仓称重称量

        /// <summary>
        /// Channel 20, the second channel of pair 10, writing the shared NO_SetWeight_10.
        /// </summary>
        private bool _NO_Metering_20 = false;

        /// <summary>
        /// 20料仓称量
        /// </summary>
        public bool NO_Metering_20
        {
            get { return _NO_Metering_20; }
            set
            {
                if (_NO_Metering_20 != value)
                {
                    _NO_Metering_20 = value;

                    #region 获取设定值

                    //获取设定值
                    if (value == true)
                    {
                        // Same ten-entry threshold as channel 19.
                        if (MicroScale.ScaleIndex.Count() > 9)
                        {
                            // With 10 entries it reads model 0 and needs at least 1 model.
                            if (MicroScale.qScaleSchedulingModels.Count >= MicroScale.ScaleIndex.Count() - 9)
                            {
                                //系统设置，当前配方内的的物料数量
                                var ddi = MicroScale.qScaleSchedulingModels.ElementAt(MicroScale.ScaleIndex.Count() - 10).listFormulaModels.Where(w => w.ChannelNo == "NO.20").FirstOrDefault();
                                // Formula line NO.20 times 1000.
                                if (ddi != null)
                                    NO_SetWeight_10 = decimal.Parse(double.Parse((ddi.SetValue * 1000).ToString()).ToString());
                                else
                                    NO_SetWeight_10 = 0;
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
                        //开启密炼线反馈信号
                        var ddi = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "20").FirstOrDefault();
                        // Device 20 through FpWeighing_20, the last reader.
                        if (ddi != null)
                            FpWeighing_20.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.读站状态, ddi.IO_Address, 1);

                        //不再订阅，当前物料位重量清0
                        NO_SetWeight_10 = 0;
                    }

                    #endregion

                    // Raised last.
                    OnPropertyChanged("NO_Metering_20");
                }

            }
        }
        #endregion

        #region 1仓锁料

        /// <summary>
        /// Lock for bin 1. It starts locked (true), so the feed button stays disabled until the
        /// flag is set false. This class never writes it itself; only outside callers change it.
        /// </summary>
        private bool _BucketLocking_NO1 = true;

        /// <summary>
        /// 1料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO1
        {
            get { return _BucketLocking_NO1; }
            set
            {
                // Only a real change is announced.
                if (_BucketLocking_NO1 != value)
                {
                    _BucketLocking_NO1 = value;
                    OnPropertyChanged("BucketLocking_NO1");
                }

            }
        }


        #endregion
        #region 2仓锁料

        /// <summary>
        /// Lock for bin 2, also starting locked.
        /// </summary>
        private bool _BucketLocking_NO2 = true;

        /// <summary>
        /// 2料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO2
        {
            get { return _BucketLocking_NO2; }
            set
            {
                if (_BucketLocking_NO2 != value)
                {
                    _BucketLocking_NO2 = value;
                    OnPropertyChanged("BucketLocking_NO2");
                }

            }
        }


        #endregion
        #region 3仓锁料

        /// <summary>
        /// Lock for bin 3, also starting locked.
        /// </summary>
        private bool _BucketLocking_NO3 = true;

        /// <summary>
        /// 3料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO3
        {
            get { return _BucketLocking_NO3; }
            set
            {
                if (_BucketLocking_NO3 != value)
                {
                    _BucketLocking_NO3 = value;
                    OnPropertyChanged("BucketLocking_NO3");
                }

            }
        }


        #endregion
        #region 4仓锁料

        /// <summary>
        /// Lock for bin 4, also starting locked.
        /// </summary>
        private bool _BucketLocking_NO4 = true;

        /// <summary>
        /// 4料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO4
        {
            get { return _BucketLocking_NO4; }
            set
            {
                if (_BucketLocking_NO4 != value)
                {
                    _BucketLocking_NO4 = value;
                    OnPropertyChanged("BucketLocking_NO4");
                }

            }
        }


        #endregion
        #region 5仓锁料

        /// <summary>
        /// Lock for bin 5, also starting locked.
        /// </summary>
        private bool _BucketLocking_NO5 = true;

        /// <summary>
        /// 5料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO5
        {
            get { return _BucketLocking_NO5; }
            set
            {
                if (_BucketLocking_NO5 != value)
                {
                    _BucketLocking_NO5 = value;
                    OnPropertyChanged("BucketLocking_NO5");
                }

            }
        }


        #endregion
        #region 6仓锁料

        /// <summary>
        /// Lock for bin 6, also starting locked.
        /// </summary>
        private bool _BucketLocking_NO6 = true;

        /// <summary>
        /// 6料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO6
        {
            get { return _BucketLocking_NO6; }
            set
            {
                if (_BucketLocking_NO6 != value)
                {
                    _BucketLocking_NO6 = value;
                    OnPropertyChanged("BucketLocking_NO6");
                }

            }
        }


        #endregion
        #region 7仓锁料

        /// <summary>
        /// Lock for bin 7, also starting locked.
        /// </summary>
        private bool _BucketLocking_NO7 = true;

        /// <summary>
        /// 7料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO7
        {
            get { return _BucketLocking_NO7; }
            set
            {
                if (_BucketLocking_NO7 != value)
                {
                    _BucketLocking_NO7 = value;
                    OnPropertyChanged("BucketLocking_NO7");
                }

            }
        }


        #endregion
        #region 8仓锁料

        /// <summary>
        /// Lock for bin 8, also starting locked.
        /// </summary>
        private bool _BucketLocking_NO8 = true;

        /// <summary>
        /// 8料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO8
        {
            get { return _BucketLocking_NO8; }
            set
            {
                if (_BucketLocking_NO8 != value)
                {
                    _BucketLocking_NO8 = value;
                    OnPropertyChanged("BucketLocking_NO8");
                }

            }
        }


        #endregion
        #region 9仓锁料

        /// <summary>
        /// Lock for bin 9, also starting locked.
        /// </summary>
        private bool _BucketLocking_NO9 = true;

        /// <summary>
        /// 9料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO9
        {
            get { return _BucketLocking_NO9; }
            set
            {
                if (_BucketLocking_NO9 != value)
                {
                    _BucketLocking_NO9 = value;
                    OnPropertyChanged("BucketLocking_NO9");
                }

            }
        }


        #endregion
        #region 10仓锁料

        /// <summary>
        /// Lock for bin 10, also starting locked.
        /// </summary>
        private bool _BucketLocking_NO10 = true;

        /// <summary>
        /// 10料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO10
        {
            get { return _BucketLocking_NO10; }
            set
            {
                if (_BucketLocking_NO10 != value)
                {
                    _BucketLocking_NO10 = value;
                    OnPropertyChanged("BucketLocking_NO10");
                }

            }
        }


        #endregion
        #region 11仓锁料

        /// <summary>
        /// Lock for bin 11. The locks run to 20, while the NO_k weights stop at 10.
        /// </summary>
        private bool _BucketLocking_NO11 = true;

        /// <summary>
        /// 11料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO11
        {
            get { return _BucketLocking_NO11; }
            set
            {
                if (_BucketLocking_NO11 != value)
                {
                    _BucketLocking_NO11 = value;
                    OnPropertyChanged("BucketLocking_NO11");
                }

            }
        }


        #endregion
        #region 12仓锁料

        /// <summary>
        /// Lock for bin 12, also starting locked.
        /// </summary>
        private bool _BucketLocking_NO12 = true;

        /// <summary>
        /// 12料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO12
        {
            get { return _BucketLocking_NO12; }
            set
            {
                if (_BucketLocking_NO12 != value)
                {
                    _BucketLocking_NO12 = value;
                    OnPropertyChanged("BucketLocking_NO12");
                }

            }
        }


        #endregion
        #region 13仓锁料

        /// <summary>
        /// Lock for bin 13, also starting locked.
        /// </summary>
        private bool _BucketLocking_NO13 = true;

        /// <summary>
        /// 13料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO13
        {
            get { return _BucketLocking_NO13; }
            set
            {
                if (_BucketLocking_NO13 != value)
                {
                    _BucketLocking_NO13 = value;
                    OnPropertyChanged("BucketLocking_NO13");
                }

            }
        }


        #endregion
        #region 14仓锁料

        /// <summary>
        /// Lock for bin 14, also starting locked.
        /// </summary>
        private bool _BucketLocking_NO14 = true;

        /// <summary>
        /// 14料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO14
        {
            get { return _BucketLocking_NO14; }
            set
            {
                if (_BucketLocking_NO14 != value)
                {
                    _BucketLocking_NO14 = value;
                    OnPropertyChanged("BucketLocking_NO14");
                }

            }
        }


        #endregion
        #region 15仓锁料

        /// <summary>
        /// Lock for bin 15, also starting locked.
        /// </summary>
        private bool _BucketLocking_NO15 = true;

        /// <summary>
        /// 15料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO15
        {
            get { return _BucketLocking_NO15; }
            set
            {
                if (_BucketLocking_NO15 != value)
                {
                    _BucketLocking_NO15 = value;
                    OnPropertyChanged("BucketLocking_NO15");
                }

            }
        }


        #endregion
        #region 16仓锁料

        /// <summary>
        /// Lock for bin 16, also starting locked.
        /// </summary>
        private bool _BucketLocking_NO16 = true;

        /// <summary>
        /// 16料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO16
        {
            get { return _BucketLocking_NO16; }
            set
            {
                if (_BucketLocking_NO16 != value)
                {
                    _BucketLocking_NO16 = value;
                    OnPropertyChanged("BucketLocking_NO16");
                }

            }
        }


        #endregion
        #region 17仓锁料

        /// <summary>
        /// Lock for bin 17, also starting locked.
        /// </summary>
        private bool _BucketLocking_NO17 = true;

        /// <summary>
        /// 17料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO17
        {
            get { return _BucketLocking_NO17; }
            set
            {
                if (_BucketLocking_NO17 != value)
                {
                    _BucketLocking_NO17 = value;
                    OnPropertyChanged("BucketLocking_NO17");
                }

            }
        }


        #endregion
        #region 18仓锁料

        /// <summary>
        /// Lock for bin 18, also starting locked.
        /// </summary>
        private bool _BucketLocking_NO18 = true;

        /// <summary>
        /// 18料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO18
        {
            get { return _BucketLocking_NO18; }
            set
            {
                if (_BucketLocking_NO18 != value)
                {
                    _BucketLocking_NO18 = value;
                    OnPropertyChanged("BucketLocking_NO18");
                }

            }
        }


        #endregion
        #region 19仓锁料

        /// <summary>
        /// Lock for bin 19, also starting locked.
        /// </summary>
        private bool _BucketLocking_NO19 = true;

        /// <summary>
        /// 19料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO19
        {
            get { return _BucketLocking_NO19; }
            set
            {
                if (_BucketLocking_NO19 != value)
                {
                    _BucketLocking_NO19 = value;
                    OnPropertyChanged("BucketLocking_NO19");
                }

            }
        }


        #endregion
        #region 20仓锁料

        /// <summary>
        /// Lock for bin 20, the last one, also starting locked.
        /// </summary>
        private bool _BucketLocking_NO20 = true;

        /// <summary>
        /// 20料仓锁料，true=锁料（禁用投料按钮），false=解锁（按钮可用）
        /// </summary>
        public bool BucketLocking_NO20
        {
            get { return _BucketLocking_NO20; }
            set
            {
                if (_BucketLocking_NO20 != value)
                {
                    _BucketLocking_NO20 = value;
                    OnPropertyChanged("BucketLocking_NO20");
                }

            }
        }


        #endregion


        #region 1号料仓物料用量

        /// <summary>
        /// Usage for bin 1, kept as text and starting at "0". Nothing here parses it. The change
        /// check compares strings ordinally, so "0" and "0.0" count as different values and both
        /// raise a notification.
        /// </summary>
        private string _NO_BucketQty_1 = "0";

        /// <summary>
        /// 1料仓物料用量
        /// </summary>
        public string NO_BucketQty_1
        {
            get { return _NO_BucketQty_1; }
            set
            {
                // String inequality: setting the same text again raises nothing.
                if (_NO_BucketQty_1 != value)
                {
                    _NO_BucketQty_1 = value;
                    OnPropertyChanged("NO_BucketQty_1");
                }

            }
        }
        #endregion
        #region 2号料仓物料用量

        /// <summary>
        /// Usage text for bin 2, starting at "0".
        /// </summary>
        private string _NO_BucketQty_2 = "0";

        /// <summary>
        /// 2料仓物料用量
        /// </summary>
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
        #endregion
        #region 3号料仓物料用量

        /// <summary>
        /// Usage text for bin 3, starting at "0".
        /// </summary>
        private string _NO_BucketQty_3 = "0";

        /// <summary>
        /// 3料仓物料用量
        /// </summary>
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
        #endregion
        #region 4号料仓物料用量

        /// <summary>
        /// Usage text for bin 4, starting at "0".
        /// </summary>
        private string _NO_BucketQty_4 = "0";

        /// <summary>
        /// 4料仓物料用量
        /// </summary>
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
        #endregion
        #region 5号料仓物料用量

        /// <summary>
        /// Usage text for bin 5, starting at "0".
        /// </summary>
        private string _NO_BucketQty_5 = "0";

        /// <summary>
        /// 5料仓物料用量
        /// </summary>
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
        #endregion
        #region 6号料仓物料用量

        /// <summary>
        /// Usage text for bin 6, starting at "0".
        /// </summary>
        private string _NO_BucketQty_6 = "0";

        /// <summary>
        /// 6料仓物料用量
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
        #endregion
        #region 7号料仓物料用量

        /// <summary>
        /// Usage text for bin 7, starting at "0".
        /// </summary>
        private string _NO_BucketQty_7 = "0";

        /// <summary>
        /// 7料仓物料用量
        /// </summary>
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
        #endregion
        #region 8号料仓物料用量

        /// <summary>
        /// Usage text for bin 8, starting at "0".
        /// </summary>
        private string _NO_BucketQty_8 = "0";

        /// <summary>
        /// 8料仓物料用量
        /// </summary>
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
        #endregion
        #region 9号料仓物料用量

        /// <summary>
        /// Usage text for bin 9, starting at "0".
        /// </summary>
        private string _NO_BucketQty_9 = "0";

        /// <summary>
        /// 9料仓物料用量
        /// </summary>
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
        #endregion
        #region 10号料仓物料用量

        /// <summary>
        /// Usage text for bin 10, starting at "0".
        /// </summary>
        private string _NO_BucketQty_10 = "0";

        /// <summary>
        /// 10料仓物料用量
        /// </summary>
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
        #endregion
        #region 11号料仓物料用量

        /// <summary>
        /// Usage text for bin 11, starting at "0".
        /// </summary>
        private string _NO_BucketQty_11 = "0";

        /// <summary>
        /// 11料仓物料用量
        /// </summary>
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
        #endregion
        #region 12号料仓物料用量

        /// <summary>
        /// Usage text for bin 12, starting at "0".
        /// </summary>
        private string _NO_BucketQty_12 = "0";

        /// <summary>
        /// 12料仓物料用量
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
        #endregion
        #region 13号料仓物料用量

        /// <summary>
        /// Usage text for bin 13, starting at "0".
        /// </summary>
        private string _NO_BucketQty_13 = "0";

        /// <summary>
        /// 13料仓物料用量
        /// </summary>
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
        #endregion
        #region 14号料仓物料用量

        /// <summary>
        /// Usage text for bin 14, starting at "0".
        /// </summary>
        private string _NO_BucketQty_14 = "0";

        /// <summary>
        /// 14料仓物料用量
        /// </summary>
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
        #endregion
        #region 15号料仓物料用量

        /// <summary>
        /// Usage text for bin 15, starting at "0".
        /// </summary>
        private string _NO_BucketQty_15 = "0";

        /// <summary>
        /// 15料仓物料用量
        /// </summary>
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
        #endregion
        #region 16号料仓物料用量

        /// <summary>
        /// Usage text for bin 16, starting at "0".
        /// </summary>
        private string _NO_BucketQty_16 = "0";

        /// <summary>
        /// 16料仓物料用量
        /// </summary>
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
        #endregion
        #region 17号料仓物料用量

        /// <summary>
        /// Usage text for bin 17, starting at "0".
        /// </summary>
        private string _NO_BucketQty_17 = "0";

        /// <summary>
        /// 17料仓物料用量
        /// </summary>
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
        #endregion
        #region 18号料仓物料用量

        /// <summary>
        /// Usage text for bin 18, starting at "0".
        /// </summary>
        private string _NO_BucketQty_18 = "0";

        /// <summary>
        /// 18料仓物料用量
        /// </summary>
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
        #endregion
        #region 19号料仓物料用量

        /// <summary>
        /// Usage text for bin 19, starting at "0".
        /// </summary>
        private string _NO_BucketQty_19 = "0";

        /// <summary>
        /// 19料仓物料用量
        /// </summary>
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
        #endregion
        #region 20号料仓物料用量

        /// <summary>
        /// Usage text for bin 20, starting at "0".
        /// </summary>
        private string _NO_BucketQty_20 = "0";

        /// <summary>
        /// 20料仓物料用量
        /// </summary>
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
        #endregion


        #region 1料仓设定值

        /// <summary>
        /// Target shared by channels 1 and 2: formula SetValue times 1000, or 0 when there is no
        /// target. NO_Metering_1 and NO_Metering_2 write it. Setting it does not rebuild
        /// NO_SetTargetValue_1 or _2; they take the new target on the next change of NO_1.
        /// </summary>
        private decimal _NO_SetWeight_1 = 0;

        /// <summary>
        /// 1号料仓
        /// </summary>
        public decimal NO_SetWeight_1
        {
            get { return _NO_SetWeight_1; }
            set
            {
                // Only a real change is announced, so zeroing an already zero target is silent.
                if (_NO_SetWeight_1 != value)
                {
                    _NO_SetWeight_1 = value;
                    OnPropertyChanged("NO_SetWeight_1");
                }

            }
        }

        #endregion
        #region 2料仓设定值

        /// <summary>
        /// Target shared by channels 3 and 4, written by NO_Metering_3 and NO_Metering_4 and read
        /// by the NO_2 setter.
        /// </summary>
        private decimal _NO_SetWeight_2 = 0;

        /// <summary>
        /// 2号料仓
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

        #endregion
        #region 3料仓设定值

        /// <summary>
        /// Target shared by channels 5 and 6, read by the NO_3 setter.
        /// </summary>
        private decimal _NO_SetWeight_3 = 0;

        /// <summary>
        /// 3号料仓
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

        #endregion
        #region 4料仓设定值

        /// <summary>
        /// Target shared by channels 7 and 8, read by the NO_4 setter.
        /// </summary>
        private decimal _NO_SetWeight_4 = 0;

        /// <summary>
        /// 4号料仓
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

        #endregion
        #region 5料仓设定值

        /// <summary>
        /// Target shared by channels 9 and 10, read by the NO_5 setter.
        /// </summary>
        private decimal _NO_SetWeight_5 = 0;

        /// <summary>
        /// 5号料仓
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

        #endregion
        #region 6料仓设定值

        /// <summary>
        /// Target shared by channels 11 and 12, read by the NO_6 setter.
        /// </summary>
        private decimal _NO_SetWeight_6 = 0;

        /// <summary>
        /// 6号料仓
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

        #endregion
        #region 7料仓设定值

        /// <summary>
        /// Target shared by channels 13 and 14, read by the NO_7 setter.
        /// </summary>
        private decimal _NO_SetWeight_7 = 0;

        /// <summary>
        /// 7号料仓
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

        #endregion
        #region 8料仓设定值

        /// <summary>
        /// Target shared by channels 15 and 16, read by the NO_8 setter.
        /// </summary>
        private decimal _NO_SetWeight_8 = 0;

        /// <summary>
        /// 8号料仓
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

        #endregion
        #region 9料仓设定值

        /// <summary>
        /// Target shared by channels 17 and 18, read by the NO_9 setter.
        /// </summary>
        private decimal _NO_SetWeight_9 = 0;

        /// <summary>
        /// 9号料仓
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

        #endregion
        #region 10料仓设定值

        /// <summary>
        /// Target shared by channels 19 and 20, read by the NO_10 setter. It is the last of ten
        /// targets for twenty channels.
        /// </summary>
        private decimal _NO_SetWeight_10 = 0;

        /// <summary>
        /// 10号料仓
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

        #endregion


        #region 1料仓目标值/实际值

        /// <summary>
        /// Text "target/actual" for channel 1, starting as 0/0. Two places write it. The NO_1
        /// setter writes a full new string. The handler, on key DD02300, keeps the part before the
        /// first slash and replaces the rest with the new reading.
        /// </summary>
        private string _NO_SetTargetValue_1 = "0/0";

        /// <summary>
        /// 1料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_1
        {
            get { return _NO_SetTargetValue_1; }
            set
            {
                // Only a real text change is announced. A reading equal to the shown actual raises
                // nothing.
                if (_NO_SetTargetValue_1 != value)
                {
                    _NO_SetTargetValue_1 = value;
                    OnPropertyChanged("NO_SetTargetValue_1");
                }

            }
        }
        #endregion
        #region 2料仓目标值/实际值

        /// <summary>
        /// Text for channel 2, written by the NO_1 setter and by the handler on key DD02302.
        /// </summary>
        private string _NO_SetTargetValue_2 = "0/0";

        /// <summary>
        /// 2料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_2
        {
            get { return _NO_SetTargetValue_2; }
            set
            {
                if (_NO_SetTargetValue_2 != value)
                {
                    _NO_SetTargetValue_2 = value;
                    OnPropertyChanged("NO_SetTargetValue_2");
                }

            }
        }
        #endregion
        #region 3料仓目标值/实际值

        /// <summary>
        /// Text for channel 3, written by the NO_2 setter and by the handler on key DD02304.
        /// </summary>
        private string _NO_SetTargetValue_3 = "0/0";

        /// <summary>
        /// 3料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_3
        {
            get { return _NO_SetTargetValue_3; }
            set
            {
                if (_NO_SetTargetValue_3 != value)
                {
                    _NO_SetTargetValue_3 = value;
                    OnPropertyChanged("NO_SetTargetValue_3");
                }

            }
        }
        #endregion
        #region 4料仓目标值/实际值

        /// <summary>
        /// Text for channel 4, written by the NO_2 setter and by the handler on key DD02306.
        /// </summary>
        private string _NO_SetTargetValue_4 = "0/0";

        /// <summary>
        /// 4料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_4
        {
            get { return _NO_SetTargetValue_4; }
            set
            {
                if (_NO_SetTargetValue_4 != value)
                {
                    _NO_SetTargetValue_4 = value;
                    OnPropertyChanged("NO_SetTargetValue_4");
                }

            }
        }
        #endregion
        #region 5料仓目标值/实际值

        /// <summary>
        /// Text for channel 5, written by the NO_3 setter and by the handler on key DD02308.
        /// </summary>
        private string _NO_SetTargetValue_5 = "0/0";

        /// <summary>
        /// 5料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_5
        {
            get { return _NO_SetTargetValue_5; }
            set
            {
                if (_NO_SetTargetValue_5 != value)
                {
                    _NO_SetTargetValue_5 = value;
                    OnPropertyChanged("NO_SetTargetValue_5");
                }

            }
        }
        #endregion
        #region 6料仓目标值/实际值

        /// <summary>
        /// Text for channel 6, written by the NO_3 setter and by the handler on key DD02310.
        /// </summary>
        private string _NO_SetTargetValue_6 = "0/0";

        /// <summary>
        /// 6料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_6
        {
            get { return _NO_SetTargetValue_6; }
            set
            {
                if (_NO_SetTargetValue_6 != value)
                {
                    _NO_SetTargetValue_6 = value;
                    OnPropertyChanged("NO_SetTargetValue_6");
                }

            }
        }
        #endregion
        #region 7料仓目标值/实际值

        /// <summary>
        /// Text for channel 7, written by the NO_4 setter and by the handler on key DD02312.
        /// </summary>
        private string _NO_SetTargetValue_7 = "0/0";

        /// <summary>
        /// 7料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_7
        {
            get { return _NO_SetTargetValue_7; }
            set
            {
                if (_NO_SetTargetValue_7 != value)
                {
                    _NO_SetTargetValue_7 = value;
                    OnPropertyChanged("NO_SetTargetValue_7");
                }

            }
        }
        #endregion
        #region 8料仓目标值/实际值

        /// <summary>
        /// Text for channel 8, written by the NO_4 setter and by the handler on key DD02314.
        /// </summary>
        private string _NO_SetTargetValue_8 = "0/0";

        /// <summary>
        /// 8料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_8
        {
            get { return _NO_SetTargetValue_8; }
            set
            {
                if (_NO_SetTargetValue_8 != value)
                {
                    _NO_SetTargetValue_8 = value;
                    OnPropertyChanged("NO_SetTargetValue_8");
                }

            }
        }
        #endregion
        #region 9料仓目标值/实际值

        /// <summary>
        /// Text for channel 9, written by the NO_5 setter and by the handler on key DD02316.
        /// </summary>
        private string _NO_SetTargetValue_9 = "0/0";

        /// <summary>
        /// 9料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_9
        {
            get { return _NO_SetTargetValue_9; }
            set
            {
                if (_NO_SetTargetValue_9 != value)
                {
                    _NO_SetTargetValue_9 = value;
                    OnPropertyChanged("NO_SetTargetValue_9");
                }

            }
        }
        #endregion
        #region 10料仓目标值/实际值

        /// <summary>
        /// Text for channel 10, written by the NO_5 setter and by the handler on key DD02318.
        /// </summary>
        private string _NO_SetTargetValue_10 = "0/0";

        /// <summary>
        /// 10料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_10
        {
            get { return _NO_SetTargetValue_10; }
            set
            {
                if (_NO_SetTargetValue_10 != value)
                {
                    _NO_SetTargetValue_10 = value;
                    OnPropertyChanged("NO_SetTargetValue_10");
                }

            }
        }
        #endregion
        #region 11料仓目标值/实际值

        /// <summary>
        /// Text for channel 11, written by the NO_6 setter and by the handler on key DD02320.
        /// </summary>
        private string _NO_SetTargetValue_11 = "0/0";

        /// <summary>
        /// 11料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_11
        {
            get { return _NO_SetTargetValue_11; }
            set
            {
                if (_NO_SetTargetValue_11 != value)
                {
                    _NO_SetTargetValue_11 = value;
                    OnPropertyChanged("NO_SetTargetValue_11");
                }

            }
        }
        #endregion
        #region 12料仓目标值/实际值

        /// <summary>
        /// Text for channel 12, written by the NO_6 setter and by the handler on key DD02322.
        /// </summary>
        private string _NO_SetTargetValue_12 = "0/0";

        /// <summary>
        /// 12料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_12
        {
            get { return _NO_SetTargetValue_12; }
            set
            {
                if (_NO_SetTargetValue_12 != value)
                {
                    _NO_SetTargetValue_12 = value;
                    OnPropertyChanged("NO_SetTargetValue_12");
                }

            }
        }
        #endregion
        #region 13料仓目标值/实际值

        /// <summary>
        /// Text for channel 13, written by the NO_7 setter and by the handler on key DD02324.
        /// </summary>
        private string _NO_SetTargetValue_13 = "0/0";

        /// <summary>
        /// 13料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_13
        {
            get { return _NO_SetTargetValue_13; }
            set
            {
                if (_NO_SetTargetValue_13 != value)
                {
                    _NO_SetTargetValue_13 = value;
                    OnPropertyChanged("NO_SetTargetValue_13");
                }

            }
        }
        #endregion
        #region 14料仓目标值/实际值

        /// <summary>
        /// Text for channel 14, written by the NO_7 setter and by the handler on key DD02326.
        /// </summary>
        private string _NO_SetTargetValue_14 = "0/0";

        /// <summary>
        /// 14料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_14
        {
            get { return _NO_SetTargetValue_14; }
            set
            {
                if (_NO_SetTargetValue_14 != value)
                {
                    _NO_SetTargetValue_14 = value;
                    OnPropertyChanged("NO_SetTargetValue_14");
                }

            }
        }
        #endregion
        #region 15料仓目标值/实际值

        /// <summary>
        /// Text for channel 15, written by the NO_8 setter and by the handler on key DD02328.
        /// </summary>
        private string _NO_SetTargetValue_15 = "0/0";

        /// <summary>
        /// 15料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_15
        {
            get { return _NO_SetTargetValue_15; }
            set
            {
                if (_NO_SetTargetValue_15 != value)
                {
                    _NO_SetTargetValue_15 = value;
                    OnPropertyChanged("NO_SetTargetValue_15");
                }

            }
        }
        #endregion
        #region 16料仓目标值/实际值

        /// <summary>
        /// Text for channel 16, written by the NO_8 setter and by the handler on key DD02330.
        /// </summary>
        private string _NO_SetTargetValue_16 = "0/0";

        /// <summary>
        /// 16料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_16
        {
            get { return _NO_SetTargetValue_16; }
            set
            {
                if (_NO_SetTargetValue_16 != value)
                {
                    _NO_SetTargetValue_16 = value;
                    OnPropertyChanged("NO_SetTargetValue_16");
                }

            }
        }
        #endregion
        #region 17料仓目标值/实际值

        /// <summary>
        /// Text for channel 17, written by the NO_9 setter and by the handler on key DD02332.
        /// </summary>
        private string _NO_SetTargetValue_17 = "0/0";

        /// <summary>
        /// 17料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_17
        {
            get { return _NO_SetTargetValue_17; }
            set
            {
                if (_NO_SetTargetValue_17 != value)
                {
                    _NO_SetTargetValue_17 = value;
                    OnPropertyChanged("NO_SetTargetValue_17");
                }

            }
        }
        #endregion
        #region 18料仓目标值/实际值

        /// <summary>
        /// Text for channel 18, written by the NO_9 setter and by the handler on key DD02334.
        /// </summary>
        private string _NO_SetTargetValue_18 = "0/0";

        /// <summary>
        /// 18料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_18
        {
            get { return _NO_SetTargetValue_18; }
            set
            {
                if (_NO_SetTargetValue_18 != value)
                {
                    _NO_SetTargetValue_18 = value;
                    OnPropertyChanged("NO_SetTargetValue_18");
                }

            }
        }
        #endregion
        #region 19料仓目标值/实际值

        /// <summary>
        /// Text for channel 19, written by the NO_10 setter and by the handler on key DD02336.
        /// </summary>
        private string _NO_SetTargetValue_19 = "0/0";

        /// <summary>
        /// 19料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_19
        {
            get { return _NO_SetTargetValue_19; }
            set
            {
                if (_NO_SetTargetValue_19 != value)
                {
                    _NO_SetTargetValue_19 = value;
                    OnPropertyChanged("NO_SetTargetValue_19");
                }

            }
        }
        #endregion
        #region 20料仓目标值/实际值

        /// <summary>
        /// Text for channel 20, written by the NO_10 setter and by the handler on key DD02338.
        /// </summary>
        private string _NO_SetTargetValue_20 = "0/0";

        /// <summary>
        /// 20料仓物料目标量/实际量
        /// </summary>
        public string NO_SetTargetValue_20
        {
            get { return _NO_SetTargetValue_20; }
            set
            {
                if (_NO_SetTargetValue_20 != value)
                {
                    _NO_SetTargetValue_20 = value;
                    OnPropertyChanged("NO_SetTargetValue_20");
                }

            }
        }
        #endregion


        #region 1报警窗口显示状态

        /// <summary>
        /// Alarm window state for 1, starting false.
        /// </summary>
        private bool _Alarm_NO_1 = false;

        /// <summary>
        /// 1报警窗口显示状态
        /// </summary>
        public bool Alarm_NO_1
        {
            get { return _Alarm_NO_1; }
            set
            {
                // This setter has no equality check, unlike Alarm_NO_2 to Alarm_NO_10. Writing the
                // same value again still raises PropertyChanged, so a binding reacts to every
                // write.
                _Alarm_NO_1 = value;
                OnPropertyChanged("Alarm_NO_1");
            }
        }
        #endregion
        #region 2报警窗口显示状态

        /// <summary>
        /// Alarm window state for 2. It notifies only on a real change.
        /// </summary>
        private bool _Alarm_NO_2 = false;

        /// <summary>
        /// 2报警窗口显示状态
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
        #endregion
        #region 3报警窗口显示状态

        /// <summary>
        /// Alarm window state for 3, notifying only on change.
        /// </summary>
        private bool _Alarm_NO_3 = false;

        /// <summary>
        /// 3报警窗口显示状态
        /// </summary>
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
        #endregion
        #region 4报警窗口显示状态

        /// <summary>
        /// Alarm window state for 4, notifying only on change.
        /// </summary>
        private bool _Alarm_NO_4 = false;

        /// <summary>
        /// 4报警窗口显示状态
        /// </summary>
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
        #endregion
        #region 5报警窗口显示状态

        /// <summary>
        /// Alarm window state for 5, notifying only on change.
        /// </summary>
        private bool _Alarm_NO_5 = false;

        /// <summary>
        /// 5报警窗口显示状态
        /// </summary>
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
        #endregion
        #region 6报警窗口显示状态

        /// <summary>
        /// Alarm window state for 6, notifying only on change.
        /// </summary>
        private bool _Alarm_NO_6 = false;

        /// <summary>
        /// 6报警窗口显示状态
        /// </summary>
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
        #endregion
        #region 7报警窗口显示状态

        /// <summary>
        /// Alarm window state for 7, notifying only on change.
        /// </summary>
        private bool _Alarm_NO_7 = false;

        /// <summary>
        /// 7报警窗口显示状态
        /// </summary>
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
        #endregion
        #region 8报警窗口显示状态

        /// <summary>
        /// Alarm window state for 8, notifying only on change.
        /// </summary>
        private bool _Alarm_NO_8 = false;

        /// <summary>
        /// 8报警窗口显示状态
        /// </summary>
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
        #endregion
        #region 9报警窗口显示状态

        /// <summary>
        /// Alarm window state for 9, notifying only on change.
        /// </summary>
        private bool _Alarm_NO_9 = false;

        /// <summary>
        /// 9报警窗口显示状态
        /// </summary>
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
        #endregion
        #region 10报警窗口显示状态

        /// <summary>
        /// Alarm window state for 10, the last of ten alarm flags for the twenty channels.
        /// </summary>
        private bool _Alarm_NO_10 = false;

        /// <summary>
        /// 10报警窗口显示状态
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

        #endregion
        #region 1报警个数

        /// <summary>
        /// Alarm count for 1, starting at 0. Nothing here limits the range, so any int, negative
        /// included, is stored as given.
        /// </summary>
        private int _AlarmNum_NO_1 = 0;

        /// <summary>
        /// 1料仓报警个数
        /// </summary>
        public int AlarmNum_NO_1
        {
            get { return _AlarmNum_NO_1; }
            set
            {
                // No equality check, unlike AlarmNum_NO_2 to AlarmNum_NO_10. Every assignment
                // raises PropertyChanged, even with an unchanged count.
                _AlarmNum_NO_1 = value;
                OnPropertyChanged("AlarmNum_NO_1");
            }
        }
        #endregion
        #region 2报警个数

        /// <summary>
        /// Alarm count for 2. It notifies only when the count actually changes.
        /// </summary>
        private int _AlarmNum_NO_2 = 0;

        /// <summary>
        /// 2料仓报警个数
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
        #endregion
        #region 3报警个数

        /// <summary>
        /// Alarm count for 3, notifying only on change.
        /// </summary>
        private int _AlarmNum_NO_3 = 0;

        /// <summary>
        /// 3料仓报警个数
        /// </summary>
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
        #endregion
        #region 4报警个数

        /// <summary>
        /// Alarm count for 4, notifying only on change.
        /// </summary>
        private int _AlarmNum_NO_4 = 0;

        /// <summary>
        /// 4料仓报警个数
        /// </summary>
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
        #endregion
        #region 5报警个数

        /// <summary>
        /// Alarm count for 5, notifying only on change.
        /// </summary>
        private int _AlarmNum_NO_5 = 0;

        /// <summary>
        /// 5料仓报警个数
        /// </summary>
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
        #endregion
        #region 6报警个数

        /// <summary>
        /// Alarm count for 6, notifying only on change.
        /// </summary>
        private int _AlarmNum_NO_6 = 0;

        /// <summary>
        /// 6料仓报警个数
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
        #endregion
        #region 7报警个数

        /// <summary>
        /// Alarm count for 7, notifying only on change.
        /// </summary>
        private int _AlarmNum_NO_7 = 0;

        /// <summary>
        /// 7料仓报警个数
        /// </summary>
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
        #endregion
        #region 8报警个数

        /// <summary>
        /// Alarm count for 8, notifying only on change.
        /// </summary>
        private int _AlarmNum_NO_8 = 0;

        /// <summary>
        /// 8料仓报警个数
        /// </summary>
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
        #endregion
        #region 9报警个数

        /// <summary>
        /// Alarm count for 9, notifying only on change.
        /// </summary>
        private int _AlarmNum_NO_9 = 0;

        /// <summary>
        /// 9料仓报警个数
        /// </summary>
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
        #endregion
        #region 10报警个数

        /// <summary>
        /// Alarm count for 10, notifying only on change.
        /// </summary>
        private int _AlarmNum_NO_10 = 0;

        /// <summary>
        /// 10料仓报警个数
        /// </summary>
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
        #endregion


        #region 密炼值取值

        /// <summary>
        /// Shared completion handler for every reader. It drops readings outside automatic mode.
        /// For each key it recognises, it converts and scales the raw value, stores it on the
        /// schedule through WeighingComplete and replaces the actual part of that channel's
        /// target/actual text. Unknown keys are skipped. An exception is logged and ends the work
        /// on any keys not yet handled in this dictionary.
        /// </summary>
        private void FpWeighing_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Divisor for raw readings: 1 when Mtd.MeterDigits is 3, otherwise 10. A raw value
                // converting to 12345 becomes 12345 in the first case and 1234.5 in the second.
                int MeterDigits_N = Mtd.MeterDigits == 3 ? 1 : 10;

                // Outside automatic mode the whole reading is discarded: no schedule update, no
                // saved record and no text change. It is not queued for later.
                if (RealTimeValue.AutoManualNotify.AutoModel == false) return;

                // An empty dictionary does nothing. Each key present is then handled on its own,
                // so one reading can update several channels.
                if (pointValue.Keys.Count > 0)
                {
                    // Reused across keys; each case assigns it before use.
                    decimal decValue = 0;
                    foreach (string key in pointValue.Keys)
                    {
                        // Keys are register addresses spaced two apart. Channel n uses DD0
                        // followed by 2300 + 2(n - 1): DD02300 is channel 1, DD02302 is channel 2,
                        // and DD02338 is channel 20.
                        switch (key)
                        {
                            // Channel 1. Like every case, it uses the value stored in ScaleIndex
                            // as the schedule position. This differs from the metering setters,
                            // which count back from ScaleIndex.Count().
                            case "DD02300"://1号仓
                                // Channels 1 and 2 need at least one ScaleIndex entry and use the
                                // value ScaleIndex[0]. In general, channels 2k-1 and 2k need more
                                // than k-1 entries and use ScaleIndex[k-1]. With no entry, the
                                // reading for this key is ignored.
                                if (MicroScale.ScaleIndex.Count() > 0)
                                {
                                    // Convert16To10 turns the raw text into a number. That number
                                    // goes through ToString and decimal.Parse before the meter
                                    // divisor is applied, so a conversion that fails throws and
                                    // ends this reading.
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    // Called before the text update. WeighingComplete catches and
                                    // logs its own failures, so the text below is still rewritten
                                    // when the store or save fails.
                                    WeighingComplete(1, MicroScale.ScaleIndex[0], "NO.01", decValue);
                                    // Keeps the current target part. With 1250/0 and a decValue of
                                    // 1248.5, the text becomes 1250/1248.5. A text without a slash
                                    // is taken as all target, so "1250" also becomes 1250/1248.5.
                                    var sArray = NO_SetTargetValue_1.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_1 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                            // Channel 2 shares ScaleIndex[0] with channel 1 but keeps its own
                            // formula line NO.02 and its own text.
                            case "DD02302"://2号仓
                                if (MicroScale.ScaleIndex.Count() > 0)
                                {
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    // Stores under channel NO.02 with sort number 2 in the same
                                    // schedule model as channel 1.
                                    WeighingComplete(2, MicroScale.ScaleIndex[0], "NO.02", decValue);
                                    var sArray = NO_SetTargetValue_2.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_2 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                            // Channel 3 needs at least two ScaleIndex entries and uses the value
                            // ScaleIndex[1].
                            case "DD02304"://3号仓
                                if (MicroScale.ScaleIndex.Count() > 1)
                                {
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    // Stores under NO.03 with sort number 3.
                                    WeighingComplete(3, MicroScale.ScaleIndex[1], "NO.03", decValue);
                                    var sArray = NO_SetTargetValue_3.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_3 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                            // Channel 4 shares ScaleIndex[1] with channel 3.
                            case "DD02306"://4号仓
                                if (MicroScale.ScaleIndex.Count() > 1)
                                {
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    WeighingComplete(4, MicroScale.ScaleIndex[1], "NO.04", decValue);
                                    var sArray = NO_SetTargetValue_4.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_4 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                            // Channel 5 needs at least three entries and uses ScaleIndex[2].
                            case "DD02308"://5号仓
                                if (MicroScale.ScaleIndex.Count() > 2)
                                {
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    WeighingComplete(5, MicroScale.ScaleIndex[2], "NO.05", decValue);
                                    var sArray = NO_SetTargetValue_5.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_5 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                            // Channel 6 shares ScaleIndex[2] with channel 5.
                            case "DD02310"://6号仓
                                if (MicroScale.ScaleIndex.Count() > 2)
                                {
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    WeighingComplete(6, MicroScale.ScaleIndex[2], "NO.06", decValue);
                                    var sArray = NO_SetTargetValue_6.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_6 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                            // Channel 7 needs at least four entries and uses ScaleIndex[3].
                            case "DD02312"://7号仓
                                if (MicroScale.ScaleIndex.Count() > 3)
                                {
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    WeighingComplete(7, MicroScale.ScaleIndex[3], "NO.07", decValue);
                                    var sArray = NO_SetTargetValue_7.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_7 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                            // Channel 8 shares ScaleIndex[3] with channel 7.
                            case "DD02314"://8号仓
                                if (MicroScale.ScaleIndex.Count() > 3)
                                {
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    WeighingComplete(8, MicroScale.ScaleIndex[3], "NO.08", decValue);
                                    var sArray = NO_SetTargetValue_8.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_8 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                            // Channel 9 needs at least five entries and uses ScaleIndex[4].
                            case "DD02316"://9号仓
                                if (MicroScale.ScaleIndex.Count() > 4)
                                {
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    WeighingComplete(9, MicroScale.ScaleIndex[4], "NO.09", decValue);
                                    var sArray = NO_SetTargetValue_9.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_9 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                            // Channel 10 shares ScaleIndex[4] with channel 9.
                            case "DD02318"://10号仓
                                if (MicroScale.ScaleIndex.Count() > 4)
                                {
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    WeighingComplete(10, MicroScale.ScaleIndex[4], "NO.10", decValue);
                                    var sArray = NO_SetTargetValue_10.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_10 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                            // Channel 11 needs at least six entries and uses ScaleIndex[5].
                            case "DD02320"://11号仓
                                if (MicroScale.ScaleIndex.Count() > 5)
                                {
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    WeighingComplete(11, MicroScale.ScaleIndex[5], "NO.11", decValue);
                                    var sArray = NO_SetTargetValue_11.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_11 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                            // Channel 12 shares ScaleIndex[5] with channel 11.
                            case "DD02322"://12号仓
                                if (MicroScale.ScaleIndex.Count() > 5)
                                {
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    WeighingComplete(12, MicroScale.ScaleIndex[5], "NO.12", decValue);
                                    var sArray = NO_SetTargetValue_12.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_12 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                            // Channel 13 needs at least seven entries and uses ScaleIndex[6].
                            case "DD02324"://13号仓
                                if (MicroScale.ScaleIndex.Count() > 6)
                                {
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    WeighingComplete(13, MicroScale.ScaleIndex[6], "NO.13", decValue);
                                    var sArray = NO_SetTargetValue_13.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_13 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                            // Channel 14 shares ScaleIndex[6] with channel 13.
                            case "DD02326"://14号仓
                                if (MicroScale.ScaleIndex.Count() > 6)
                                {
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    WeighingComplete(14, MicroScale.ScaleIndex[6], "NO.14", decValue);
                                    var sArray = NO_SetTargetValue_14.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_14 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                            // Channel 15 needs at least eight entries and uses ScaleIndex[7].
                            case "DD02328"://15号仓
                                if (MicroScale.ScaleIndex.Count() > 7)
                                {
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    WeighingComplete(15, MicroScale.ScaleIndex[7], "NO.15", decValue);
                                    var sArray = NO_SetTargetValue_15.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_15 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                            // Channel 16 shares ScaleIndex[7] with channel 15.
                            case "DD02330"://16号仓
                                if (MicroScale.ScaleIndex.Count() > 7)
                                {
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    WeighingComplete(16, MicroScale.ScaleIndex[7], "NO.16", decValue);
                                    var sArray = NO_SetTargetValue_16.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_16 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                            // Channel 17 needs at least nine entries and uses ScaleIndex[8].
                            case "DD02332"://17号仓
                                if (MicroScale.ScaleIndex.Count() > 8)
                                {
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    WeighingComplete(17, MicroScale.ScaleIndex[8], "NO.17", decValue);
                                    var sArray = NO_SetTargetValue_17.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_17 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                            // Channel 18 shares ScaleIndex[8] with channel 17.
                            case "DD02334"://18号仓
                                if (MicroScale.ScaleIndex.Count() > 8)
                                {
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    WeighingComplete(18, MicroScale.ScaleIndex[8], "NO.18", decValue);
                                    var sArray = NO_SetTargetValue_18.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_18 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                            // Channel 19 needs at least ten entries and uses ScaleIndex[9].
                            case "DD02336"://19号仓
                                if (MicroScale.ScaleIndex.Count() > 9)
                                {
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    WeighingComplete(19, MicroScale.ScaleIndex[9], "NO.19", decValue);
                                    var sArray = NO_SetTargetValue_19.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_19 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                            // Channel 20, the last key, shares ScaleIndex[9] with channel 19. Any
                            // key outside DD02300 to DD02338 falls through the switch untouched.
                            case "DD02338"://20号仓
                                if (MicroScale.ScaleIndex.Count() > 9)
                                {
                                    decValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[key]).ToString()) / MeterDigits_N;
                                    WeighingComplete(20, MicroScale.ScaleIndex[9], "NO.20", decValue);
                                    var sArray = NO_SetTargetValue_20.Split('/');
                                    if (sArray.Length > 0)
                                    {
                                        NO_SetTargetValue_20 = sArray[0] + "/" + decValue.ToString();
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged with type 情况1 and swallowed. The failed reading is not retried, and the
                // remaining keys of this dictionary are not processed.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.情况1);
            }
        }

        /// <summary>
        /// 称量值更新，记录设备实际值，并更新投料状态/投料记录
        /// </summary>
        /// <param name="ChannelNo_Sort"></param>
        /// <param name="indexScale"></param>
        /// <param name="strChannelNo"></param>
        /// <param name="WeighingValue"></param>
        private void WeighingComplete(int ChannelNo_Sort, int indexScale, string strChannelNo, decimal WeighingValue)
        {
            // Stores a reading on the schedule model at position indexScale. If the position is
            // out of range, the store is skipped, but MicroScale.UpdateQueue is still called. A
            // channel missing from the model's formula list is added with the reading, and no
            // record is written for it. A channel already present gets the reading on every
            // matching entry, and a record is saved with the value divided by 1000.
            try
            {
                // indexScale must be below the schedule's Count. With 3 models, positions 0 to 2
                // are stored and position 3 is skipped, and so is any negative position, since no
                // Count is below zero.
                if (MicroScale.qScaleSchedulingModels.Count > indexScale)
                {
                    // Creates the list on first use, so the lookup below cannot fail on null. The
                    // metering setters, which read the same list, also find one afterwards.
                    if (MicroScale.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels == null)
                    {
                        MicroScale.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels = new List<FormulaModel>();
                    }

                    // First entry with this channel number. Its ChannelNo and MaterialNo go into
                    // the saved record.
                    var ddi = MicroScale.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.Where(w => w.ChannelNo == strChannelNo).FirstOrDefault();
                    if (ddi == null)
                    {
                        // First reading for a channel that is absent from the formula. It is added
                        // with its sort number and value but without MaterialNo, and no record is
                        // saved on this call. The next reading for the channel finds this entry
                        // and is recorded.
                        MicroScale.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.Add(new FormulaModel { ChannelNo = strChannelNo, ChannelNo_Sort = ChannelNo_Sort, WeighingValue = WeighingValue });
                    }
                    else
                    {
                        // Every entry carrying this channel number receives the value, not only
                        // the first match.
                        MicroScale.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.ForEach(wv =>
                        {
                            if (wv.ChannelNo == strChannelNo) wv.WeighingValue = WeighingValue;
                        });

                        #region 投料记录保存
                        // Inner try: a failed save is logged under 情况2, and the queue refresh that
                        // follows still runs.
                        try
                        {
                            WeighingRecordModel WRM = new WeighingRecordModel();
                            // Work order and batch are taken from the model at indexScale when the
                            // reading arrives, so a reading after the batch advances is filed
                            // under the new batch.
                            WRM.WorkOrderNo = MicroScale.qScaleSchedulingModels.ElementAt(indexScale).WorkOrderNo;
                            WRM.Batch = MicroScale.qScaleSchedulingModels.ElementAt(indexScale).CurrentBatch;
                            WRM.ChannelNo = ddi.ChannelNo;
                            // MaterialNo comes from the first matching entry and may be null or
                            // empty if that entry never had one.
                            WRM.MaterialNo = ddi.MaterialNo;
                            // Divided by 1000, the inverse of the factor the metering setters
                            // apply to SetValue: a reading of 1248.5 is stored as 1.2485.
                            WRM.WeighingValue = WeighingValue / 1000;
                            // One row per reading. A repeated identical reading is saved again,
                            // because this method does not compare it with the stored
                            // WeighingValue.
                            bWeighingRecord.AddRealTimeWeighingRecord(WRM);

                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.情况2);
                        }

                        #endregion
                    }
                }

                //更新数据
                MicroScale.UpdateQueue();
            }
            catch (Exception ex)
            {
                // Any other failure, including one from UpdateQueue, is logged under 情况1 and
                // swallowed, so the calling handler goes on to its text update.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.情况1);
            }
        }


        #endregion

        #region 平板-二维码条码

        /// <summary>
        /// Barcode text, starting empty. Nothing in this class reads or writes it apart from this
        /// property.
        /// </summary>
        private string _CorrectBarcode = "";

        /// <summary>
        /// 码垛胶垫-二维码条码
        /// </summary>
        public string CorrectBarcode
        {
            get { return _CorrectBarcode; }
            set
            {
                // Ordinal string comparison: setting the same text raises nothing.
                if (_CorrectBarcode != value)
                {
                    _CorrectBarcode = value;
                    OnPropertyChanged("CorrectBarcode");
                }
            }
        }
        #endregion

        #region 1料仓低料位

        /// <summary>
        /// Low-level flag for bin 1, starting false.
        /// </summary>
        private bool _LowLevel_1 = false;

        public bool LowLevel_1
        {
            set
            {
                // The assignment is guarded, but the notification below is not.
                if (_LowLevel_1 != value)
                {
                    _LowLevel_1 = value;
                }

                // Outside the equality check, so every assignment raises PropertyChanged, even one
                // that repeats the current value. Bindings refresh on each write.
                OnPropertyChanged("LowLevel_1");
            }
            get { return _LowLevel_1; }
        }
        #endregion
        #region 2料仓低料位

        /// <summary>
        /// Low-level flag for bin 2; every set notifies, as for bin 1.
        /// </summary>
        private bool _LowLevel_2 = false;

        public bool LowLevel_2
        {
            set
            {
                if (_LowLevel_2 != value)
                {
                    _LowLevel_2 = value;
                }

                OnPropertyChanged("LowLevel_2");
            }
            get { return _LowLevel_2; }
        }
        #endregion
        #region 3料仓低料位

        /// <summary>
        /// Low-level flag for bin 3; every set notifies.
        /// </summary>
        private bool _LowLevel_3 = false;

        public bool LowLevel_3
        {
            set
            {
                if (_LowLevel_3 != value)
                {
                    _LowLevel_3 = value;
                }

                OnPropertyChanged("LowLevel_3");
            }
            get { return _LowLevel_3; }
        }
        #endregion
        #region 4料仓低料位

        /// <summary>
        /// Low-level flag for bin 4; every set notifies.
        /// </summary>
        private bool _LowLevel_4 = false;

        public bool LowLevel_4
        {
            set
            {
                if (_LowLevel_4 != value)
                {
                    _LowLevel_4 = value;
                }

                OnPropertyChanged("LowLevel_4");
            }
            get { return _LowLevel_4; }
        }
        #endregion
        #region 5料仓低料位

        /// <summary>
        /// Low-level flag for bin 5; every set notifies.
        /// </summary>
        private bool _LowLevel_5 = false;

        public bool LowLevel_5
        {
            set
            {
                if (_LowLevel_5 != value)
                {
                    _LowLevel_5 = value;
                }

                OnPropertyChanged("LowLevel_5");
            }
            get { return _LowLevel_5; }
        }
        #endregion
        #region 6料仓低料位

        /// <summary>
        /// Low-level flag for bin 6; every set notifies.
        /// </summary>
        private bool _LowLevel_6 = false;

        public bool LowLevel_6
        {
            set
            {
                if (_LowLevel_6 != value)
                {
                    _LowLevel_6 = value;
                }

                OnPropertyChanged("LowLevel_6");
            }
            get { return _LowLevel_6; }
        }
        #endregion
        #region 7料仓低料位

        /// <summary>
        /// Low-level flag for bin 7; every set notifies.
        /// </summary>
        private bool _LowLevel_7 = false;

        public bool LowLevel_7
        {
            set
            {
                if (_LowLevel_7 != value)
                {
                    _LowLevel_7 = value;
                }

                OnPropertyChanged("LowLevel_7");
            }
            get { return _LowLevel_7; }
        }
        #endregion
        #region 8料仓低料位

        /// <summary>
        /// Low-level flag for bin 8; every set notifies.
        /// </summary>
        private bool _LowLevel_8 = false;

        public bool LowLevel_8
        {
            set
            {
                if (_LowLevel_8 != value)
                {
                    _LowLevel_8 = value;
                }

                OnPropertyChanged("LowLevel_8");
            }
            get { return _LowLevel_8; }
        }
        #endregion
        #region 9料仓低料位

        /// <summary>
        /// Low-level flag for bin 9; every set notifies.
        /// </summary>
        private bool _LowLevel_9 = false;

        public bool LowLevel_9
        {
            set
            {
                if (_LowLevel_9 != value)
                {
                    _LowLevel_9 = value;
                }

                OnPropertyChanged("LowLevel_9");
            }
            get { return _LowLevel_9; }
        }
        #endregion
        #region 10料仓低料位

        /// <summary>
        /// Low-level flag for bin 10; every set notifies.
        /// </summary>
        private bool _LowLevel_10 = false;

        public bool LowLevel_10
        {
            set
            {
                if (_LowLevel_10 != value)
                {
                    _LowLevel_10 = value;
                }

                OnPropertyChanged("LowLevel_10");
            }
            get { return _LowLevel_10; }
        }
        #endregion
        #region 11料仓低料位

        /// <summary>
        /// Low-level flag for bin 11; every set notifies.
        /// </summary>
        private bool _LowLevel_11 = false;

        public bool LowLevel_11
        {
            set
            {
                if (_LowLevel_11 != value)
                {
                    _LowLevel_11 = value;
                }

                OnPropertyChanged("LowLevel_11");
            }
            get { return _LowLevel_11; }
        }
        #endregion
        #region 12料仓低料位

        /// <summary>
        /// Low-level flag for bin 12; every set notifies.
        /// </summary>
        private bool _LowLevel_12 = false;

        public bool LowLevel_12
        {
            set
            {
                if (_LowLevel_12 != value)
                {
                    _LowLevel_12 = value;
                }

                OnPropertyChanged("LowLevel_12");
            }
            get { return _LowLevel_12; }
        }
        #endregion
        #region 13料仓低料位

        /// <summary>
        /// Low-level flag for bin 13; every set notifies.
        /// </summary>
        private bool _LowLevel_13 = false;

        public bool LowLevel_13
        {
            set
            {
                if (_LowLevel_13 != value)
                {
                    _LowLevel_13 = value;
                }

                OnPropertyChanged("LowLevel_13");
            }
            get { return _LowLevel_13; }
        }
        #endregion
        #region 14料仓低料位

        /// <summary>
        /// Low-level flag for bin 14; every set notifies.
        /// </summary>
        private bool _LowLevel_14 = false;

        public bool LowLevel_14
        {
            set
            {
                if (_LowLevel_14 != value)
                {
                    _LowLevel_14 = value;
                }

                OnPropertyChanged("LowLevel_14");
            }
            get { return _LowLevel_14; }
        }
        #endregion
        #region 15料仓低料位

        /// <summary>
        /// Low-level flag for bin 15; every set notifies.
        /// </summary>
        private bool _LowLevel_15 = false;

        public bool LowLevel_15
        {
            set
            {
                if (_LowLevel_15 != value)
                {
                    _LowLevel_15 = value;
                }

                OnPropertyChanged("LowLevel_15");
            }
            get { return _LowLevel_15; }
        }
        #endregion
        #region 16料仓低料位

        /// <summary>
        /// Low-level flag for bin 16; every set notifies.
        /// </summary>
        private bool _LowLevel_16 = false;

        public bool LowLevel_16
        {
            set
            {
                if (_LowLevel_16 != value)
                {
                    _LowLevel_16 = value;
                }

                OnPropertyChanged("LowLevel_16");
            }
            get { return _LowLevel_16; }
        }
        #endregion
        #region 17料仓低料位

        /// <summary>
        /// Low-level flag for bin 17; every set notifies.
        /// </summary>
        private bool _LowLevel_17 = false;

        public bool LowLevel_17
        {
            set
            {
                if (_LowLevel_17 != value)
                {
                    _LowLevel_17 = value;
                }

                OnPropertyChanged("LowLevel_17");
            }
            get { return _LowLevel_17; }
        }
        #endregion
        #region 18料仓低料位

        /// <summary>
        /// Low-level flag for bin 18; every set notifies.
        /// </summary>
        private bool _LowLevel_18 = false;

        public bool LowLevel_18
        {
            set
            {
                if (_LowLevel_18 != value)
                {
                    _LowLevel_18 = value;
                }

                OnPropertyChanged("LowLevel_18");
            }
            get { return _LowLevel_18; }
        }
        #endregion
        #region 19料仓低料位

        /// <summary>
        /// Low-level flag for bin 19; every set notifies.
        /// </summary>
        private bool _LowLevel_19 = false;

        public bool LowLevel_19
        {
            set
            {
                if (_LowLevel_19 != value)
                {
                    _LowLevel_19 = value;
                }

                OnPropertyChanged("LowLevel_19");
            }
            get { return _LowLevel_19; }
        }
        #endregion
        #region 20料仓低料位

        /// <summary>
        /// Low-level flag for bin 20; every set notifies.
        /// </summary>
        private bool _LowLevel_20 = false;

        public bool LowLevel_20
        {
            set
            {
                if (_LowLevel_20 != value)
                {
                    _LowLevel_20 = value;
                }

                OnPropertyChanged("LowLevel_20");
            }
            get { return _LowLevel_20; }
        }
        #endregion

        #region 1料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 1, starting false. Like the low-level flags, it notifies on
        /// every assignment, changed or not.
        /// </summary>
        private bool _BucketType_1 = false;

        public bool BucketType_1
        {
            set
            {
                if (_BucketType_1 != value)
                {
                    _BucketType_1 = value;
                }

                // Raised unconditionally. A caller that writes this flag in a loop sends one
                // notification per write.
                OnPropertyChanged("BucketType_1");
            }
            get { return _BucketType_1; }
        }
        #endregion
        #region 2料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 2; every set notifies.
        /// </summary>
        private bool _BucketType_2 = false;

        public bool BucketType_2
        {
            set
            {
                if (_BucketType_2 != value)
                {
                    _BucketType_2 = value;
                }

                OnPropertyChanged("BucketType_2");
            }
            get { return _BucketType_2; }
        }
        #endregion
        #region 3料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 3; every set notifies.
        /// </summary>
        private bool _BucketType_3 = false;

        public bool BucketType_3
        {
            set
            {
                if (_BucketType_3 != value)
                {
                    _BucketType_3 = value;
                }

                OnPropertyChanged("BucketType_3");
            }
            get { return _BucketType_3; }
        }
        #endregion
        #region 4料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 4; every set notifies.
        /// </summary>
        private bool _BucketType_4 = false;

        public bool BucketType_4
        {
            set
            {
                if (_BucketType_4 != value)
                {
                    _BucketType_4 = value;
                }

                OnPropertyChanged("BucketType_4");
            }
            get { return _BucketType_4; }
        }
        #endregion
        #region 5料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 5; every set notifies.
        /// </summary>
        private bool _BucketType_5 = false;

        public bool BucketType_5
        {
            set
            {
                if (_BucketType_5 != value)
                {
                    _BucketType_5 = value;
                }

                OnPropertyChanged("BucketType_5");
            }
            get { return _BucketType_5; }
        }
        #endregion
        #region 6料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 6; every set notifies.
        /// </summary>
        private bool _BucketType_6 = false;

        public bool BucketType_6
        {
            set
            {
                if (_BucketType_6 != value)
                {
                    _BucketType_6 = value;
                }

                OnPropertyChanged("BucketType_6");
            }
            get { return _BucketType_6; }
        }
        #endregion
        #region 7料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 7; every set notifies.
        /// </summary>
        private bool _BucketType_7 = false;

        public bool BucketType_7
        {
            set
            {
                if (_BucketType_7 != value)
                {
                    _BucketType_7 = value;
                }

                OnPropertyChanged("BucketType_7");
            }
            get { return _BucketType_7; }
        }
        #endregion
        #region 8料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 8; every set notifies.
        /// </summary>
        private bool _BucketType_8 = false;

        public bool BucketType_8
        {
            set
            {
                if (_BucketType_8 != value)
                {
                    _BucketType_8 = value;
                }

                OnPropertyChanged("BucketType_8");
            }
            get { return _BucketType_8; }
        }
        #endregion
        #region 9料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 9; every set notifies.
        /// </summary>
        private bool _BucketType_9 = false;

        public bool BucketType_9
        {
            set
            {
                if (_BucketType_9 != value)
                {
                    _BucketType_9 = value;
                }

                OnPropertyChanged("BucketType_9");
            }
            get { return _BucketType_9; }
        }
        #endregion
        #region 10料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 10; every set notifies.
        /// </summary>
        private bool _BucketType_10 = false;

        public bool BucketType_10
        {
            set
            {
                if (_BucketType_10 != value)
                {
                    _BucketType_10 = value;
                }

                OnPropertyChanged("BucketType_10");
            }
            get { return _BucketType_10; }
        }
        #endregion
        #region 11料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 11; every set notifies.
        /// </summary>
        private bool _BucketType_11 = false;

        public bool BucketType_11
        {
            set
            {
                if (_BucketType_11 != value)
                {
                    _BucketType_11 = value;
                }

                OnPropertyChanged("BucketType_11");
            }
            get { return _BucketType_11; }
        }
        #endregion
        #region 12料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 12; every set notifies.
        /// </summary>
        private bool _BucketType_12 = false;

        public bool BucketType_12
        {
            set
            {
                if (_BucketType_12 != value)
                {
                    _BucketType_12 = value;
                }

                OnPropertyChanged("BucketType_12");
            }
            get { return _BucketType_12; }
        }
        #endregion
        #region 13料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 13; every set notifies.
        /// </summary>
        private bool _BucketType_13 = false;

        public bool BucketType_13
        {
            set
            {
                if (_BucketType_13 != value)
                {
                    _BucketType_13 = value;
                }

                OnPropertyChanged("BucketType_13");
            }
            get { return _BucketType_13; }
        }
        #endregion
        #region 14料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 14; every set notifies.
        /// </summary>
        private bool _BucketType_14 = false;

        public bool BucketType_14
        {
            set
            {
                if (_BucketType_14 != value)
                {
                    _BucketType_14 = value;
                }

                OnPropertyChanged("BucketType_14");
            }
            get { return _BucketType_14; }
        }
        #endregion
        #region 15料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 15; every set notifies.
        /// </summary>
        private bool _BucketType_15 = false;

        public bool BucketType_15
        {
            set
            {
                if (_BucketType_15 != value)
                {
                    _BucketType_15 = value;
                }

                OnPropertyChanged("BucketType_15");
            }
            get { return _BucketType_15; }
        }
        #endregion
        #region 16料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 16; every set notifies.
        /// </summary>
        private bool _BucketType_16 = false;

        public bool BucketType_16
        {
            set
            {
                if (_BucketType_16 != value)
                {
                    _BucketType_16 = value;
                }

                OnPropertyChanged("BucketType_16");
            }
            get { return _BucketType_16; }
        }
        #endregion
        #region 17料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 17; every set notifies.
        /// </summary>
        private bool _BucketType_17 = false;

        public bool BucketType_17
        {
            set
            {
                if (_BucketType_17 != value)
                {
                    _BucketType_17 = value;
                }

                OnPropertyChanged("BucketType_17");
            }
            get { return _BucketType_17; }
        }
        #endregion
        #region 18料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 18; every set notifies.
        /// </summary>
        private bool _BucketType_18 = false;

        public bool BucketType_18
        {
            set
            {
                if (_BucketType_18 != value)
                {
                    _BucketType_18 = value;
                }

                OnPropertyChanged("BucketType_18");
            }
            get { return _BucketType_18; }
        }
        #endregion
        #region 19料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 19; every set notifies.
        /// </summary>
        private bool _BucketType_19 = false;

        public bool BucketType_19
        {
            set
            {
                if (_BucketType_19 != value)
                {
                    _BucketType_19 = value;
                }

                OnPropertyChanged("BucketType_19");
            }
            get { return _BucketType_19; }
        }
        #endregion
        #region 20料仓斗类型

        /// <summary>
        /// Bucket-type flag for bin 20; every set notifies.
        /// </summary>
        private bool _BucketType_20 = false;

        public bool BucketType_20
        {
            set
            {
                if (_BucketType_20 != value)
                {
                    _BucketType_20 = value;
                }

                OnPropertyChanged("BucketType_20");
            }
            get { return _BucketType_20; }
        }
        #endregion
        #region 1料仓物料编码

        /// <summary>
        /// Material code shown for bin 1, starting empty. It is separate from the MaterialNo on the
        /// schedule's formula entries that WeighingComplete records; nothing here copies one into
        /// the other.
        /// </summary>
        private string _MaterialNo_1 = "";

        /// <summary>
        /// 1料仓物料编码
        /// </summary>
        public string MaterialNo_1
        {
            set
            {
                if (_MaterialNo_1 != value)
                {
                    _MaterialNo_1 = value;
                }
                // Raised on every assignment, even when the code is unchanged. A null assignment
                // is stored and announced like any other value.
                OnPropertyChanged("MaterialNo_1");
            }
            get
            {
                return _MaterialNo_1;
            }
        }

        #endregion
        #region 2料仓物料编码

        /// <summary>
        /// Material code for bin 2; every set notifies.
        /// </summary>
        private string _MaterialNo_2 = "";

        /// <summary>
        /// 2料仓物料编码
        /// </summary>
        public string MaterialNo_2
        {
            set
            {
                if (_MaterialNo_2 != value)
                {
                    _MaterialNo_2 = value;
                }
                OnPropertyChanged("MaterialNo_2");
            }
            get
            {
                return _MaterialNo_2;
            }
        }

        #endregion
        #region 3料仓物料编码

        /// <summary>
        /// Material code for bin 3; every set notifies.
        /// </summary>
        private string _MaterialNo_3 = "";

        /// <summary>
        /// 3料仓物料编码
        /// </summary>
        public string MaterialNo_3
        {
            set
            {
                if (_MaterialNo_3 != value)
                {
                    _MaterialNo_3 = value;
                }
                OnPropertyChanged("MaterialNo_3");
            }
            get
            {
                return _MaterialNo_3;
            }
        }

        #endregion
        #region 4料仓物料编码

        /// <summary>
        /// Material code for bin 4; every set notifies.
        /// </summary>
        private string _MaterialNo_4 = "";

        /// <summary>
        /// 4料仓物料编码
        /// </summary>
        public string MaterialNo_4
        {
            set
            {
                if (_MaterialNo_4 != value)
                {
                    _MaterialNo_4 = value;
                }
                OnPropertyChanged("MaterialNo_4");
            }
            get
            {
                return _MaterialNo_4;
            }
        }

        #endregion
        #region 5料仓物料编码

        /// <summary>
        /// Material code for bin 5; every set notifies.
        /// </summary>
        private string _MaterialNo_5 = "";

        /// <summary>
        /// 5料仓物料编码
        /// </summary>
        public string MaterialNo_5
        {
            set
            {
                if (_MaterialNo_5 != value)
                {
                    _MaterialNo_5 = value;
                }
                OnPropertyChanged("MaterialNo_5");
            }
            get
            {
                return _MaterialNo_5;
            }
        }

        #endregion
        #region 6料仓物料编码

        /// <summary>
        /// Material code for bin 6; every set notifies.
        /// </summary>
        private string _MaterialNo_6 = "";

        /// <summary>
        /// 6料仓物料编码
        /// </summary>
        public string MaterialNo_6
        {
            set
            {
                if (_MaterialNo_6 != value)
                {
                    _MaterialNo_6 = value;
                }
                OnPropertyChanged("MaterialNo_6");
            }
            get
            {
                return _MaterialNo_6;
            }
        }

        #endregion
        #region 7料仓物料编码

        /// <summary>
        /// Material code for bin 7; every set notifies.
        /// </summary>
        private string _MaterialNo_7 = "";

        /// <summary>
        /// 7料仓物料编码
        /// </summary>
        public string MaterialNo_7
        {
            set
            {
                if (_MaterialNo_7 != value)
                {
                    _MaterialNo_7 = value;
                }
                OnPropertyChanged("MaterialNo_7");
            }
            get
            {
                return _MaterialNo_7;
            }
        }

        #endregion
        #region 8料仓物料编码

        /// <summary>
        /// Material code for bin 8; every set notifies.
        /// </summary>
        private string _MaterialNo_8 = "";

        /// <summary>
        /// 8料仓物料编码
        /// </summary>
        public string MaterialNo_8
        {
            set
            {
                if (_MaterialNo_8 != value)
                {
                    _MaterialNo_8 = value;
                }
                OnPropertyChanged("MaterialNo_8");
            }
            get
            {
                return _MaterialNo_8;
            }
        }

        #endregion
        #region 9料仓物料编码

        /// <summary>
        /// Material code for bin 9; every set notifies.
        /// </summary>
        private string _MaterialNo_9 = "";

        /// <summary>
        /// 9料仓物料编码
        /// </summary>
        public string MaterialNo_9
        {
            set
            {
                if (_MaterialNo_9 != value)
                {
                    _MaterialNo_9 = value;
                }
                OnPropertyChanged("MaterialNo_9");
            }
            get
            {
                return _MaterialNo_9;
            }
        }

        #endregion
        #region 10料仓物料编码

        /// <summary>
        /// Material code for bin 10; every set notifies.
        /// </summary>
        private string _MaterialNo_10 = "";

        /// <summary>
        /// 10料仓物料编码
        /// </summary>
        public string MaterialNo_10
        {
            set
            {
                if (_MaterialNo_10 != value)
                {
                    _MaterialNo_10 = value;
                }
                OnPropertyChanged("MaterialNo_10");
            }
            get
            {
                return _MaterialNo_10;
            }
        }

        #endregion
        #region 11料仓物料编码

        /// <summary>
        /// Material code for bin 11; every set notifies.
        /// </summary>
        private string _MaterialNo_11 = "";

        /// <summary>
        /// 11料仓物料编码
        /// </summary>
        public string MaterialNo_11
        {
            set
            {
                if (_MaterialNo_11 != value)
                {
                    _MaterialNo_11 = value;
                }
                OnPropertyChanged("MaterialNo_11");
            }
            get
            {
                return _MaterialNo_11;
            }
        }

        #endregion
        #region 12料仓物料编码

        /// <summary>
        /// Material code for bin 12; every set notifies.
        /// </summary>
        private string _MaterialNo_12 = "";

        /// <summary>
        /// 12料仓物料编码
        /// </summary>
        public string MaterialNo_12
        {
            set
            {
                if (_MaterialNo_12 != value)
                {
                    _MaterialNo_12 = value;
                }
                OnPropertyChanged("MaterialNo_12");
            }
            get
            {
                return _MaterialNo_12;
            }
        }

        #endregion
        #region 13料仓物料编码

        /// <summary>
        /// Material code for bin 13; every set notifies.
        /// </summary>
        private string _MaterialNo_13 = "";

        /// <summary>
        /// 13料仓物料编码
        /// </summary>
        public string MaterialNo_13
        {
            set
            {
                if (_MaterialNo_13 != value)
                {
                    _MaterialNo_13 = value;
                }
                OnPropertyChanged("MaterialNo_13");
            }
            get
            {
                return _MaterialNo_13;
            }
        }

        #endregion
        #region 14料仓物料编码

        /// <summary>
        /// Material code for bin 14; every set notifies.
        /// </summary>
        private string _MaterialNo_14 = "";

        /// <summary>
        /// 14料仓物料编码
        /// </summary>
        public string MaterialNo_14
        {
            set
            {
                if (_MaterialNo_14 != value)
                {
                    _MaterialNo_14 = value;
                }
                OnPropertyChanged("MaterialNo_14");
            }
            get
            {
                return _MaterialNo_14;
            }
        }

        #endregion
        #region 15料仓物料编码

        /// <summary>
        /// Material code for bin 15; every set notifies.
        /// </summary>
        private string _MaterialNo_15 = "";

        /// <summary>
        /// 15料仓物料编码
        /// </summary>
        public string MaterialNo_15
        {
            set
            {
                if (_MaterialNo_15 != value)
                {
                    _MaterialNo_15 = value;
                }
                OnPropertyChanged("MaterialNo_15");
            }
            get
            {
                return _MaterialNo_15;
            }
        }

        #endregion
        #region 16料仓物料编码

        /// <summary>
        /// Material code for bin 16; every set notifies.
        /// </summary>
        private string _MaterialNo_16 = "";

        /// <summary>
        /// 16料仓物料编码
        /// </summary>
        public string MaterialNo_16
        {
            set
            {
                if (_MaterialNo_16 != value)
                {
                    _MaterialNo_16 = value;
                }
                OnPropertyChanged("MaterialNo_16");
            }
            get
            {
                return _MaterialNo_16;
            }
        }

        #endregion
        #region 17料仓物料编码

        /// <summary>
        /// Material code for bin 17; every set notifies.
        /// </summary>
        private string _MaterialNo_17 = "";

        /// <summary>
        /// 17料仓物料编码
        /// </summary>
        public string MaterialNo_17
        {
            set
            {
                if (_MaterialNo_17 != value)
                {
                    _MaterialNo_17 = value;
                }
                OnPropertyChanged("MaterialNo_17");
            }
            get
            {
                return _MaterialNo_17;
            }
        }

        #endregion
        #region 18料仓物料编码

        /// <summary>
        /// Material code for bin 18; every set notifies.
        /// </summary>
        private string _MaterialNo_18 = "";

        /// <summary>
        /// 18料仓物料编码
        /// </summary>
        public string MaterialNo_18
        {
            set
            {
                if (_MaterialNo_18 != value)
                {
                    _MaterialNo_18 = value;
                }
                OnPropertyChanged("MaterialNo_18");
            }
            get
            {
                return _MaterialNo_18;
            }
        }

        #endregion
        #region 19料仓物料编码

        /// <summary>
        /// Material code for bin 19; every set notifies.
        /// </summary>
        private string _MaterialNo_19 = "";

        /// <summary>
        /// 19料仓物料编码
        /// </summary>
        public string MaterialNo_19
        {
            set
            {
                if (_MaterialNo_19 != value)
                {
                    _MaterialNo_19 = value;
                }
                OnPropertyChanged("MaterialNo_19");
            }
            get
            {
                return _MaterialNo_19;
            }
        }

        #endregion
        #region 20料仓物料编码

        /// <summary>
        /// Material code for bin 20; every set notifies.
        /// </summary>
        private string _MaterialNo_20 = "";

        /// <summary>
        /// 20料仓物料编码
        /// </summary>
        public string MaterialNo_20
        {
            set
            {
                if (_MaterialNo_20 != value)
                {
                    _MaterialNo_20 = value;
                }
                OnPropertyChanged("MaterialNo_20");
            }
            get
            {
                return _MaterialNo_20;
            }
        }

        #endregion

        /// <summary>
        /// Display flag starting false. Only outside callers write it.
        /// </summary>
        private bool _FlowShow = false;

        public bool FlowShow
        {
            set
            {
                if (_FlowShow != value)
                {
                    _FlowShow = value;
                }
                // Raised on every assignment, whether or not the value changed, like the
                // low-level, bucket-type and material-code properties.
                OnPropertyChanged("FlowShow");
            }
            get { return _FlowShow; }
        }
    }
}
