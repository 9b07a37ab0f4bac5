/*
 * Keeps the live state of a 24-channel weighing station for data binding, and turns metering
 * switches into device reads and stored weighing records. Setting a NO_Metering_n flag to true
 * loads that channel's target from the shared scheduling queue into one of twelve NO_SetWeight
 * values. Setting it back to false sends a read through that channel's own protocol instance and
 * clears the target. Every instance reports to one completion handler, which, only in automatic
 * mode, maps each address key to a channel, scales the raw reading and passes it to
 * WeighingComplete. WeighingComplete writes the weight into the matching formula entries of a
 * queued model, stores one weighing record when such an entry exists, and then asks the scheduling
 * class to update its queue. The remaining properties hold display values, lock flags, counts,
 * alarms and a barcode, and each announces its changes through PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AutoScale.Business.Common.SystemClass;
using DeviceService;
using DeviceService.NetWork.ReceiveEvent;
using AutoScale.Business.StationUI;
using AutoScale.Business.StationUI.OnLineManual;
using AutoScale.BLL.Forms;
using AutoScale.Model;
using FormulaModel = AutoScale.Business.StationUI.FormulaModel;

namespace AutoScale.Business.PropertyUI
{
    /// <summary>
    /// 2412微型秤实时称重数据封装类
    /// </summary>
    public class RealTimeWeighingNotify_2412MS : INotifyPropertyChanged
    {
        /// <summary>
        /// FpWeighing_1 to FpWeighing_24 belong to channels 1 to 24, and each is used only by the
        /// matching NO_Metering_n setter.
        /// </summary>
        FatekProtocol FpWeighing_1;
        /// <summary>
        /// FpWeighing_2 to FpWeighing_24 stay null until the constructor finds a device entry. The
        /// metering setters reach them only after a device lookup that also needs that entry, so a
        /// null instance is never called.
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
        FatekProtocol FpWeighing_24;

        /// <summary>
        /// The constructor assigns the same text again before the device lookup, so a value set
        /// from outside cannot change which device is picked.
        /// </summary>
        public string StationName = "MMicroScale2412";
        /// <summary>
        /// Holds the device entry chosen in the constructor, and its IP, Port, StationNo and group
        /// list feed every read the setters send. It is null when no entry's Name equals
        /// StationName, and then the null-conditional lookups in the setters yield no device, so
        /// nothing is read.
        /// </summary>
        private AutoScale.Business.Common.SystemClass.DeviceService deviceService;

        /// <summary>
        /// Writes one weighing record per completed channel read that finds an existing formula
        /// entry.
        /// </summary>
        B_WeighingRecord bWeighingRecord;
        /// <summary>
        /// Created during field initialisation, before the constructor body runs, so this instance
        /// exists even when the constructor returns early; in that case it has no handler attached.
        /// </summary>
        FatekProtocol FpWeighing = new FatekProtocol();
        /// <summary>
        /// 构造函数
        /// </summary>
        public RealTimeWeighingNotify_2412MS()
        {
            // StationName picks the device entry by exact Name, and the first match wins.
            StationName = "MMicroScale2412";
            // The record writer is created before the device check, so it exists even when the
            // constructor returns early below.
            bWeighingRecord = new B_WeighingRecord();
            // LoadDeviceXml.listDeviceServices must already be loaded when this object is built.
            // The entry picked here stays fixed for the object's life, because deviceService is
            // assigned nowhere else in the class. If the list itself is null, Where throws and the
            // object is not created.
            deviceService = LoadDeviceXml.listDeviceServices.Where(N => N.Name == StationName).FirstOrDefault();
            // Without a matching device entry the constructor stops here. FpWeighing_1 to
            // FpWeighing_24 stay null and no handler is attached, so the stop branch of every
            // metering setter sends no read.
            if (deviceService == null)
            {
                // Returning here also skips wiring the completion handler, so no reading can reach
                // WeighingComplete through this object and no weighing record is written, even
                // though bWeighingRecord exists.
                return;
            }
            // Each channel reads through its own instance, and all instances share one completion
            // handler that tells the channels apart by address key.
            FpWeighing_1 = new FatekProtocol();
            // The handler is attached before any setter can send a read, so every read sent
            // through this instance reports back to FpWeighing_ReadSeriesDataComplete.
            FpWeighing_1.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            // The completion handler credits channel 2 only for the key DD02302, whichever
            // instance raised the event.
            FpWeighing_2 = new FatekProtocol();
            FpWeighing_2.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            FpWeighing_3 = new FatekProtocol();
            FpWeighing_3.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            FpWeighing_4 = new FatekProtocol();
            FpWeighing_4.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            FpWeighing_5 = new FatekProtocol();
            FpWeighing_5.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            FpWeighing_6 = new FatekProtocol();
            FpWeighing_6.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            FpWeighing_7 = new FatekProtocol();
            FpWeighing_7.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            // Channel 8's key in the completion handler is DD02314; the keys step by two per
            // channel, starting at DD02300 for channel 1.
            FpWeighing_8 = new FatekProtocol();
            FpWeighing_8.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            FpWeighing_9 = new FatekProtocol();
            FpWeighing_9.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            FpWeighing_10 = new FatekProtocol();
            FpWeighing_10.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            FpWeighing_11 = new FatekProtocol();
            FpWeighing_11.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            FpWeighing_12 = new FatekProtocol();
            FpWeighing_12.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            FpWeighing_13 = new FatekProtocol();
            FpWeighing_13.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            // Channel 14's key in the completion handler is DD02326.
            FpWeighing_14 = new FatekProtocol();
            FpWeighing_14.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            FpWeighing_15 = new FatekProtocol();
            FpWeighing_15.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            FpWeighing_16 = new FatekProtocol();
            FpWeighing_16.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            FpWeighing_17 = new FatekProtocol();
            FpWeighing_17.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            FpWeighing_18 = new FatekProtocol();
            FpWeighing_18.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            FpWeighing_19 = new FatekProtocol();
            FpWeighing_19.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            // Channel 20's key in the completion handler is DD02338.
            FpWeighing_20 = new FatekProtocol();
            FpWeighing_20.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            FpWeighing_21 = new FatekProtocol();
            FpWeighing_21.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            FpWeighing_22 = new FatekProtocol();
            FpWeighing_22.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            FpWeighing_23 = new FatekProtocol();
            FpWeighing_23.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            // Last channel instance; its key, DD02346, is the highest one the completion handler
            // recognises.
            FpWeighing_24 = new FatekProtocol();
            FpWeighing_24.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
            // The shared instance from field initialisation gets the same handler, and only when a
            // device entry exists.
            FpWeighing.ReadSeriesDataComplete += new PLCRespondHandler(FpWeighing_ReadSeriesDataComplete);
        }

        /// <summary>
        /// 属性改变事件实现
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The name passed must match the property name exactly for bound views to refresh. With no
        /// subscribers nothing is raised.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // Handlers run synchronously inside the calling setter. In the metering setters this
            // means listeners of NO_SetWeight_n see the new target while NO_Metering_n has already
            // been stored but not yet announced.
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 第1个秤的视图重量1
        /// </summary>
        private decimal _NO_1 = 0;
        /// <summary>
        /// One of twelve displayed weights, NO_1 to NO_12. Decimal equality compares by value, so
        /// 1.0 and 1.00 count as equal and raise no event.
        /// </summary>
        public decimal NO_1
        {
            get { return _NO_1; }
            set
            {
                // When the values compare equal nothing is stored. So writing 2.50 over 2.5 keeps
                // the old decimal scale, and a view that formats by scale still shows the old
                // digits.
                if (_NO_1 != value)
                {
                    _NO_1 = value;
                    OnPropertyChanged("NO_1");
                }
            }
        }
        /// <summary>
        /// 第1个秤的视图重量2
        /// </summary>
        private decimal _NO_2 = 0;
        /// <summary>
        /// Same compare-then-notify pattern as NO_1. Because the field starts at 0, assigning 0
        /// raises no event; the first event needs a non-zero value.
        /// </summary>
        public decimal NO_2
        {
            get { return _NO_2; }
            set
            {
                if(_NO_2 != value)
                {
                    _NO_2 = value;
                    OnPropertyChanged("NO_2");
                }
            }
        }
        /// <summary>
        /// 第1个秤的视图重量3
        /// </summary>
        private decimal _NO_3 = 0;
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
        /// <summary>
        /// 第1个秤的视图重量4
        /// </summary>
        private decimal _NO_4 = 0;
        /// <summary>
        /// Like every NO_n weight, only a value that differs from the stored one is kept and
        /// announced.
        /// </summary>
        public decimal NO_4
        {
            get { return _NO_4; }
            set
            {
                if(_NO_4 != value)
                {
                    _NO_4 = value;
                    OnPropertyChanged("NO_4");
                }
            }
        }
        /// <summary>
        /// 第1个秤的视图重量5
        /// </summary>
        private decimal _NO_5 = 0;
        public decimal NO_5
        {
            get { return _NO_5; }
            set
            {
                if(_NO_5 != value)
                {
                    _NO_5 = value;
                    OnPropertyChanged("NO_5");
                }
            }
        }
        /// <summary>
        /// 第1个秤的视图重量6
        /// </summary>
        private decimal _NO_6 = 0;
        public decimal NO_6
        {
            get { return _NO_6; }
            set
            {
                if(_NO_6 != value)
                {
                    _NO_6 = value;
                    OnPropertyChanged("NO_6");
                }
            }
        }
        /// <summary>
        /// 第1个秤的视图重量7
        /// </summary>
        private decimal _NO_7 = 0;
        public decimal NO_7
        {
            get { return _NO_7; }
            set
            {
                if(_NO_7 != value)
                {
                    _NO_7 = value;
                    OnPropertyChanged("NO_7");
                }
            }
        }
        /// <summary>
        /// 第1个秤的视图重量8
        /// </summary>
        private decimal _NO_8 = 0;
        public decimal NO_8
        {
            get { return _NO_8; }
            set
            {
                if(_NO_8 != value)
                {
                    _NO_8 = value;
                    OnPropertyChanged("NO_8");
                }
            }
        }
        /// <summary>
        /// 第9个秤的视图重量
        /// </summary>
        private decimal _NO_9 = 0;
        /// <summary>
        /// NO_9 to NO_12 follow the same pattern as NO_1, each with its own event name that must
        /// match the property name.
        /// </summary>
        public decimal NO_9
        {
            get { return _NO_9; }
            set
            {
                if(_NO_9 != value)
                {
                    _NO_9 = value;
                    OnPropertyChanged("NO_9");
                }
            }
        }
        /// <summary>
        /// 第10个秤的视图重量
        /// </summary>
        private decimal _NO_10 = 0;
        public decimal NO_10
        {
            get { return _NO_10; }
            set
            {
                if(_NO_10 != value)
                {
                    _NO_10 = value;
                    OnPropertyChanged("NO_10");
                }
            }
        }
        /// <summary>
        /// 第11个秤的视图重量
        /// </summary>
        private decimal _NO_11 = 0;
        public decimal NO_11
        {
            get { return _NO_11; }
            set
            {
                if(_NO_11 != value)
                {
                    _NO_11 = value;
                    OnPropertyChanged("NO_11");
                }
            }
        }
        /// <summary>
        /// 第12个秤的视图重量
        /// </summary>
        private decimal _NO_12 = 0;
        /// <summary>
        /// Last of the twelve displayed weights; the event name "NO_12" must stay in step with the
        /// property name.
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

        /// <summary>
        /// Starts false, so assigning false first does nothing at all; the first real action a
        /// caller can trigger is a switch to true.
        /// </summary>
        private bool _NO_Metering_1 = false;
        /// <summary>
        /// Setting true loads the channel's target from the scheduling queue. Setting false starts
        /// a read of the channel's final weight, and that result arrives later in
        /// FpWeighing_ReadSeriesDataComplete. Channels 1 and 2 both write NO_SetWeight_1, so
        /// whichever of the two changes last sets or clears the shared target.
        /// </summary>
        public bool NO_Metering_1
        {
            // Reading the flag has no side effect; only the setter loads targets or sends reads.
            get { return _NO_Metering_1; }
            set
            {
                // Only a real change acts, so assigning the same value again neither reloads the
                // target nor starts a second read.
                if (_NO_Metering_1 != value)
                {
                    // The field is stored before the work below, and NO_Metering_1 is announced
                    // last, after NO_SetWeight_1 has already changed.
                    _NO_Metering_1 = value;
                    // True only loads a target and sends nothing to the device, while false sends
                    // the read. Because the flag starts false, a read can only follow a
                    // true-to-false change.
                    if (value)
                    {
                        // Pair k, here k = 1, needs ScaleIndex to hold at least k entries.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            // ElementAt(ScaleIndex.Count() - k) needs more than Count - k models,
                            // and this test is that bound. For example, with 3 ScaleIndex entries,
                            // pair 1 reads position 2 and needs at least 3 models.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count())
                            {
                                // The model is chosen by its position counted back from the number
                                // of ScaleIndex entries, not by the value held in ScaleIndex. The
                                // read completion uses the value ScaleIndex[0] instead.
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 1).listFormulaModels.Where(w => w.ChannelNo == "NO.01").FirstOrDefault();
                                // FirstOrDefault takes the first formula entry whose ChannelNo is
                                // exactly "NO.01". A later entry with the same text never sets the
                                // target, though WeighingComplete writes the weight into all of
                                // them.
                                if (item != null)
                                {
                                    // SetValue is scaled by 1000 and passed through text and
                                    // double before becoming a decimal; both conversions use the
                                    // current culture. For example, SetValue 1.25 gives 1250.
                                    NO_SetWeight_1 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // When the model has no formula entry for "NO.01", the target
                                    // is cleared to 0.
                                    NO_SetWeight_1 = 0;
                                }
                            }
                            else
                            {
                                // Too few models for this position also clears the target.
                                NO_SetWeight_1 = 0;
                            }
                        }
                        else
                        {
                            // An empty ScaleIndex also clears the target.
                            NO_SetWeight_1 = 0;
                        }
                    }
                    else
                    {
                        // This branch reads only with deviceService and a "GetWeighing" group; the
                        // first group with that name is used. The device is found by Title "01",
                        // and Port must parse as an int.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "01").FirstOrDefault();
                        // When no device has this title, no read is sent and no weight is recorded
                        // for the channel.
                        if (item != null)
                        {
                            // Reads one item at the device's IO_Address through this channel's own
                            // protocol instance. The call does not hand back the weight; the value
                            // comes through the completion handler.
                            FpWeighing_1.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // The target is cleared as soon as the read is sent, without waiting for
                        // its result.
                        NO_SetWeight_1 = 0;
                    }
                    // If a step above throws, for example int.Parse on Port or a parse of the
                    // SetValue text, the flag is already stored but this event is never raised and
                    // the exception reaches the caller. Assigning the same value again then does
                    // nothing.
                    OnPropertyChanged("NO_Metering_1");
                }
            }
        }
        /// <summary>
        /// Channel 2 has its own flag but shares the ScaleIndex position and the NO_SetWeight_1
        /// target with channel 1.
        /// </summary>
        private bool _NO_Metering_2 = false;
        /// <summary>
        /// Same flow as NO_Metering_1, for channel "NO.02" and device "02". It uses the first
        /// pair's model and writes the same NO_SetWeight_1.
        /// </summary>
        public bool NO_Metering_2
        {
            // Reading the flag sends nothing to the device and loads nothing from the queue.
            get { return _NO_Metering_2; }
            set
            {
                // A repeated true is ignored. A SetValue changed in the queue after the switch is
                // therefore not picked up until the flag goes false and then true again.
                if (_NO_Metering_2 != value)
                {
                    // Stored before any lookup. If a later step throws, the flag keeps its new
                    // value and assigning that same value again does nothing.
                    _NO_Metering_2 = value;
                    if (value)
                    {
                        // Pair 1 reads position ScaleIndex.Count() - 1, so later pairs read
                        // positions nearer the front. With 12 entries pair 1 reads position 11 and
                        // pair 12 reads position 0.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                        {
                            // With 4 entries this needs at least 4 models, so that position 3
                            // exists.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count())
                            {
                                // Reads the same position as channel 1, ScaleIndex.Count() - 1,
                                // which the checks above keep in range.
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 1).listFormulaModels.Where(w => w.ChannelNo == "NO.02").FirstOrDefault();
                                // Looks for "NO.02" in the same model that channel 1 reads; the
                                // two channels differ only in the ChannelNo text and device title.
                                if (item != null)
                                {
                                    // Overwrites NO_SetWeight_1 whatever channel 1 put there. For
                                    // example, channel 1 switched on at SetValue 1.25 and then
                                    // channel 2 at SetValue 2 leaves the shared target at 2000.
                                    NO_SetWeight_1 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // Clears the shared target, so a value channel 1 loaded is
                                    // lost as well.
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
                        // The result comes back keyed by address and is matched to channel 2 by
                        // the completion handler.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "02").FirstOrDefault();
                        // item is non-null only when deviceService was found. In that case the
                        // constructor created FpWeighing_2, so the call below always has an
                        // instance.
                        if (item != null)
                        {
                            // The last argument asks for one item starting at IO_Address. Port is
                            // parsed on every read, so a non-numeric Port throws out of the setter
                            // before the target is cleared.
                            FpWeighing_2.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared at once, before the read result arrives.
                        NO_SetWeight_1 = 0;
                    }
                    // Raised after NO_SetWeight_1's event, so listeners see the cleared target
                    // before they see the flag change.
                    OnPropertyChanged("NO_Metering_2");
                }
            }
        }

        /// <summary>
        /// Channels 3 and 4 keep separate flags, but both write NO_SetWeight_2.
        /// </summary>
        private bool _NO_Metering_3 = false;
        /// <summary>
        /// Channels 3 and 4 form the second pair. They need at least two ScaleIndex entries and
        /// share NO_SetWeight_2.
        /// </summary>
        public bool NO_Metering_3
        {
            get { return _NO_Metering_3; }
            set
            {
                if (_NO_Metering_3 != value)
                {
                    _NO_Metering_3 = value;
                    // True loads the target from the position two below the ScaleIndex count, and
                    // false reads device "03".
                    if (value)
                    {
                        // At least two entries keep Count() - 2 from going negative; with one
                        // entry the target is cleared instead.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 1)
                        {
                            // For example, with 5 ScaleIndex entries the model read is position 3,
                            // so at least 4 models are needed; the test is Count >= 5 - 1.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 1)
                            {
                                // The position is ScaleIndex.Count() - 2: 2 entries give position
                                // 0 and 7 entries give position 5. If the chosen model's
                                // listFormulaModels is null, Where throws out of the setter,
                                // because a null list is only replaced inside WeighingComplete.
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 2).listFormulaModels.Where(w => w.ChannelNo == "NO.03").FirstOrDefault();
                                if (item != null)
                                {
                                    // With SetValue 0.5 the stored target is 500.
                                    NO_SetWeight_2 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // A model with no "NO.03" entry sets the shared target to 0,
                                    // which channel 4 also shows.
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
                    else
                    {
                        // Device "03" is read through FpWeighing_3.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "03").FirstOrDefault();
                        if (item != null)
                        {
                            // Sent through FpWeighing_3. The completion handler counts the result
                            // as channel 3 only if its key is DD02304.
                            FpWeighing_3.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // The target is cleared whether or not a device titled "03" was found.
                        NO_SetWeight_2 = 0;
                    }
                    // Raised last, after NO_SetWeight_2's event.
                    OnPropertyChanged("NO_Metering_3");
                }
            }
        }

        /// <summary>
        /// Starts false, like every metering flag, so the first act for this channel is a switch to
        /// true.
        /// </summary>
        private bool _NO_Metering_4 = false;
        /// <summary>
        /// Second pair with channel 3, using "NO.04" and device "04". It shares NO_SetWeight_2, so
        /// the last of the two to change decides the target.
        /// </summary>
        public bool NO_Metering_4
        {
            get { return _NO_Metering_4; }
            set
            {
                if (_NO_Metering_4 != value)
                {
                    _NO_Metering_4 = value;
                    if (value)
                    {
                        // Same two-entry minimum as channel 3.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 1)
                        {
                            // With 2 entries this needs 1 model; with 7 entries it needs 6,
                            // because position 5 is read.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 1)
                            {
                                // Same position as channel 3, ScaleIndex.Count() - 2.
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 2).listFormulaModels.Where(w => w.ChannelNo == "NO.04").FirstOrDefault();
                                // Matches "NO.04" in the model that channel 3 reads.
                                if (item != null)
                                {
                                    // SetValue 0.125 gives 125, and the result replaces any target
                                    // channel 3 loaded.
                                    NO_SetWeight_2 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.04" entry clears the target shared with channel 3.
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
                    else
                    {
                        // Looks up Title "04" in the first "GetWeighing" group. If that group is
                        // missing, the null-conditional chain gives null and no read is sent.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "04").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler maps the key DD02306 to channel 4.
                            FpWeighing_4.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared at once; the weight is handled later, when the read completes.
                        NO_SetWeight_2 = 0;
                    }
                    // Announced after the target change, as in every metering setter.
                    OnPropertyChanged("NO_Metering_4");
                }
            }
        }

        private bool _NO_Metering_5 = false;
        /// <summary>
        /// Channels 5 and 6 form the third pair. They need at least three ScaleIndex entries and
        /// share NO_SetWeight_3.
        /// </summary>
        public bool NO_Metering_5
        {
            get { return _NO_Metering_5; }
            set
            {
                if (_NO_Metering_5 != value)
                {
                    _NO_Metering_5 = value;
                    // True reads the model three positions below the ScaleIndex count.
                    if (value)
                    {
                        // Needs at least three entries; with two, Count() - 3 would be negative,
                        // so the target is cleared instead.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 2)
                        {
                            // For example, with 3 entries the model read is position 0, so one
                            // model is enough.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 2)
                            {
                                // 3 entries give position 0 and 8 entries give position 5.
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 3).listFormulaModels.Where(w => w.ChannelNo == "NO.05").FirstOrDefault();
                                if (item != null)
                                {
                                    // SetValue 12.5 gives 12500. The double step drops any
                                    // trailing zeros from the text before the decimal parse.
                                    NO_SetWeight_3 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.05" entry in the model clears the target for channels
                                    // 5 and 6.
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
                        // Device "05" is read through FpWeighing_5.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "05").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler credits this channel under the key DD02308.
                            FpWeighing_5.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // The target is cleared even when no device titled "05" exists.
                        NO_SetWeight_3 = 0;
                    }
                    OnPropertyChanged("NO_Metering_5");
                }
            }
        }

        private bool _NO_Metering_6 = false;
        /// <summary>
        /// Third pair with channel 5, using "NO.06" and device "06", and sharing NO_SetWeight_3.
        /// </summary>
        public bool NO_Metering_6
        {
            get { return _NO_Metering_6; }
            set
            {
                if (_NO_Metering_6 != value)
                {
                    _NO_Metering_6 = value;
                    // True loads from the same position as channel 5, and false reads device "06".
                    if (value)
                    {
                        // Same three-entry minimum as channel 5.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 2)
                        {
                            // With 8 entries this needs at least 6 models, because position 5 is
                            // read.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 2)
                            {
                                // Matches "NO.06" by exact text.
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 3).listFormulaModels.Where(w => w.ChannelNo == "NO.06").FirstOrDefault();
                                if (item != null)
                                {
                                    // Shares NO_SetWeight_3 with channel 5, so the last of the two
                                    // to load or clear decides the value.
                                    NO_SetWeight_3 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.06" entry clears the shared target.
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
                        // Titles are matched as exact text, so a device titled "6" would not match
                        // "06".
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "06").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler maps the key DD02310 to channel 6.
                            FpWeighing_6.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared at once, before the read result arrives.
                        NO_SetWeight_3 = 0;
                    }
                    // Announced after NO_SetWeight_3's event.
                    OnPropertyChanged("NO_Metering_6");
                }
            }
        }

        private bool _NO_Metering_7 = false;
        /// <summary>
        /// Channels 7 and 8 form the fourth pair. They need at least four entries and share
        /// NO_SetWeight_4.
        /// </summary>
        public bool NO_Metering_7
        {
            get { return _NO_Metering_7; }
            set
            {
                if (_NO_Metering_7 != value)
                {
                    _NO_Metering_7 = value;
                    // True loads from the position four below the ScaleIndex count.
                    if (value)
                    {
                        // Needs four entries; a list of three clears NO_SetWeight_4.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 3)
                        {
                            // For example, with 6 entries the model read is position 2, so at
                            // least 3 models are needed.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 3)
                            {
                                // 4 entries give position 0 and 9 entries give position 5.
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 4).listFormulaModels.Where(w => w.ChannelNo == "NO.07").FirstOrDefault();
                                if (item != null)
                                {
                                    // SetValue 3 gives 3000.
                                    NO_SetWeight_4 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.07" entry in the model clears the shared target for
                                    // channels 7 and 8.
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
                        // Device "07" is read through FpWeighing_7.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "07").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler credits this read to channel 7 under the key
                            // DD02312.
                            FpWeighing_7.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared whether or not the read was sent.
                        NO_SetWeight_4 = 0;
                    }
                    OnPropertyChanged("NO_Metering_7");
                }
            }
        }
        private bool _NO_Metering_8 = false;
        /// <summary>
        /// Fourth pair with channel 7, using "NO.08" and device "08", and sharing NO_SetWeight_4.
        /// </summary>
        public bool NO_Metering_8
        {
            get { return _NO_Metering_8; }
            set
            {
                if (_NO_Metering_8 != value)
                {
                    _NO_Metering_8 = value;
                    if (value)
                    {
                        // Same four-entry minimum as channel 7.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 3)
                        {
                            // With 4 entries one model is enough; with 10 entries seven are
                            // needed, because position 6 is read.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 3)
                            {
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 4).listFormulaModels.Where(w => w.ChannelNo == "NO.08").FirstOrDefault();
                                if (item != null)
                                {
                                    // Overwrites the target channel 7 may have loaded; SetValue
                                    // 0.25 gives 250.
                                    NO_SetWeight_4 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.08" entry clears the shared target.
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
                        // Device titled "08" in the first "GetWeighing" group.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "08").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler maps the key DD02314 to channel 8.
                            FpWeighing_8.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared at once; the reading comes later through the shared handler.
                        NO_SetWeight_4 = 0;
                    }
                    OnPropertyChanged("NO_Metering_8");
                }
            }
        }

        private bool _NO_Metering_9 = false;
        /// <summary>
        /// Channels 9 and 10 form the fifth pair. They need at least five entries and share
        /// NO_SetWeight_5.
        /// </summary>
        public bool NO_Metering_9
        {
            get { return _NO_Metering_9; }
            set
            {
                if (_NO_Metering_9 != value)
                {
                    _NO_Metering_9 = value;
                    if (value)
                    {
                        // At least five entries are needed; with exactly five, the first model in
                        // the queue is read.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 4)
                        {
                            // For example, with 10 entries the model read is position 5, so at
                            // least 6 models are needed.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 4)
                            {
                                // 5 entries give position 0, 10 give position 5 and 12 give
                                // position 7.
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 5).listFormulaModels.Where(w => w.ChannelNo == "NO.09").FirstOrDefault();
                                if (item != null)
                                {
                                    // SetValue 0.75 gives 750.
                                    NO_SetWeight_5 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.09" entry clears the target for channels 9 and 10.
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
                        // Device "09" is read through FpWeighing_9.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "09").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler credits this channel under the key DD02316.
                            FpWeighing_9.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared even when no device titled "09" exists.
                        NO_SetWeight_5 = 0;
                    }
                    OnPropertyChanged("NO_Metering_9");
                }
            }
        }

        private bool _NO_Metering_10 = false;
        /// <summary>
        /// Fifth pair with channel 9, using "NO.10" and device "10", and sharing NO_SetWeight_5.
        /// </summary>
        public bool NO_Metering_10
        {
            get { return _NO_Metering_10; }
            set
            {
                if (_NO_Metering_10 != value)
                {
                    _NO_Metering_10 = value;
                    if (value)
                    {
                        // Same five-entry minimum as channel 9.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 4)
                        {
                            // With 12 entries this needs at least 8 models, because position 7 is
                            // read.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 4)
                            {
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 5).listFormulaModels.Where(w => w.ChannelNo == "NO.10").FirstOrDefault();
                                if (item != null)
                                {
                                    // Shares NO_SetWeight_5 with channel 9; SetValue 6.5 gives
                                    // 6500.
                                    NO_SetWeight_5 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.10" entry clears the shared target.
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
                        // Device titled "10" in the first "GetWeighing" group.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "10").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler maps the key DD02318 to channel 10.
                            FpWeighing_10.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared at once, before the read result arrives.
                        NO_SetWeight_5 = 0;
                    }
                    OnPropertyChanged("NO_Metering_10");
                }
            }
        }

        private bool _NO_Metering_11 = false;
        /// <summary>
        /// Channels 11 and 12 form the sixth pair. They need at least six entries and share
        /// NO_SetWeight_6.
        /// </summary>
        public bool NO_Metering_11
        {
            get { return _NO_Metering_11; }
            set
            {
                if (_NO_Metering_11 != value)
                {
                    _NO_Metering_11 = value;
                    if (value)
                    {
                        // Needs six entries, since the position is Count() - 6.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 5)
                        {
                            // For example, with 6 entries the model read is position 0, so one
                            // model is enough.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 5)
                            {
                                // 6 entries give position 0, 9 give position 3 and 12 give
                                // position 6.
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 6).listFormulaModels.Where(w => w.ChannelNo == "NO.11").FirstOrDefault();
                                if (item != null)
                                {
                                    // SetValue 1.5 gives 1500.
                                    NO_SetWeight_6 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.11" entry clears the target for channels 11 and 12.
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
                        // Device "11" is read through FpWeighing_11.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "11").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler credits this channel under the key DD02320.
                            FpWeighing_11.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared whether or not a device titled "11" was found.
                        NO_SetWeight_6 = 0;
                    }
                    OnPropertyChanged("NO_Metering_11");
                }
            }
        }

        private bool _NO_Metering_12 = false;
        /// <summary>
        /// Sixth pair with channel 11, using "NO.12" and device "12", and sharing NO_SetWeight_6.
        /// </summary>
        public bool NO_Metering_12
        {
            get { return _NO_Metering_12; }
            set
            {
                if (_NO_Metering_12 != value)
                {
                    _NO_Metering_12 = value;
                    if (value)
                    {
                        // Same six-entry minimum as channel 11.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 5)
                        {
                            // With 9 entries at least 4 models are needed, because position 3 is
                            // read.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 5)
                            {
                                // The completion for this pair goes to the position stored in
                                // ScaleIndex[5], which need not equal the position read here.
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 6).listFormulaModels.Where(w => w.ChannelNo == "NO.12").FirstOrDefault();
                                if (item != null)
                                {
                                    // Overwrites the target channel 11 may have loaded; SetValue 8
                                    // gives 8000.
                                    NO_SetWeight_6 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.12" entry clears the shared target.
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
                        // Device titled "12" in the first "GetWeighing" group.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "12").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler maps the key DD02322 to channel 12.
                            FpWeighing_12.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared at once; the reading arrives later.
                        NO_SetWeight_6 = 0;
                    }
                    OnPropertyChanged("NO_Metering_12");
                }
            }
        }

        private bool _NO_Metering_13 = false;
        /// <summary>
        /// Channels 13 and 14 form the seventh pair. They need at least seven entries and share
        /// NO_SetWeight_7.
        /// </summary>
        public bool NO_Metering_13
        {
            get { return _NO_Metering_13; }
            set
            {
                if (_NO_Metering_13 != value)
                {
                    _NO_Metering_13 = value;
                    if (value)
                    {
                        // Needs seven entries.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 6)
                        {
                            // For example, with 8 entries the model read is position 1, so at
                            // least 2 models are needed.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 6)
                            {
                                // 7 entries give position 0 and 12 give position 5.
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 7).listFormulaModels.Where(w => w.ChannelNo == "NO.13").FirstOrDefault();
                                if (item != null)
                                {
                                    // SetValue 0.375 gives 375.
                                    NO_SetWeight_7 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.13" entry clears the target for channels 13 and 14.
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
                        // Device "13" is read through FpWeighing_13.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "13").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler credits this channel under the key DD02324.
                            FpWeighing_13.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared even when no device titled "13" exists.
                        NO_SetWeight_7 = 0;
                    }
                    OnPropertyChanged("NO_Metering_13");
                }
            }
        }

        private bool _NO_Metering_14 = false;
        /// <summary>
        /// Seventh pair with channel 13, using "NO.14" and device "14", and sharing NO_SetWeight_7.
        /// </summary>
        public bool NO_Metering_14
        {
            get { return _NO_Metering_14; }
            set
            {
                if (_NO_Metering_14 != value)
                {
                    _NO_Metering_14 = value;
                    if (value)
                    {
                        // Same seven-entry minimum as channel 13.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 6)
                        {
                            // With 12 entries this needs 6 models, because position 5 is read.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 6)
                            {
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 7).listFormulaModels.Where(w => w.ChannelNo == "NO.14").FirstOrDefault();
                                if (item != null)
                                {
                                    // Shares NO_SetWeight_7 with channel 13, so the later load
                                    // wins.
                                    NO_SetWeight_7 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.14" entry clears the shared target.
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
                        // Device titled "14" in the first "GetWeighing" group.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "14").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler maps the key DD02326 to channel 14.
                            FpWeighing_14.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared at once, before the read result arrives.
                        NO_SetWeight_7 = 0;
                    }
                    OnPropertyChanged("NO_Metering_14");
                }
            }
        }

        private bool _NO_Metering_15 = false;
        /// <summary>
        /// Channels 15 and 16 form the eighth pair. They need at least eight entries and share
        /// NO_SetWeight_8.
        /// </summary>
        public bool NO_Metering_15
        {
            get { return _NO_Metering_15; }
            set
            {
                if (_NO_Metering_15 != value)
                {
                    _NO_Metering_15 = value;
                    if (value)
                    {
                        // Needs eight entries.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 7)
                        {
                            // For example, with 12 entries the model read is position 4, so at
                            // least 5 models are needed.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 7)
                            {
                                // 8 entries give position 0 and 11 give position 3.
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 8).listFormulaModels.Where(w => w.ChannelNo == "NO.15").FirstOrDefault();
                                if (item != null)
                                {
                                    // SetValue 4.25 gives 4250.
                                    NO_SetWeight_8 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.15" entry clears the target for channels 15 and 16.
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
                        // Device "15" is read through FpWeighing_15.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "15").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler credits this channel under the key DD02328.
                            FpWeighing_15.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared whether or not a device titled "15" was found.
                        NO_SetWeight_8 = 0;
                    }
                    OnPropertyChanged("NO_Metering_15");
                }
            }
        }

        private bool _NO_Metering_16 = false;
        /// <summary>
        /// Eighth pair with channel 15, using "NO.16" and device "16", and sharing NO_SetWeight_8.
        /// </summary>
        public bool NO_Metering_16
        {
            get { return _NO_Metering_16; }
            set
            {
                if (_NO_Metering_16 != value)
                {
                    _NO_Metering_16 = value;
                    if (value)
                    {
                        // Same eight-entry minimum as channel 15.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 7)
                        {
                            // With 11 entries at least 4 models are needed, because position 3 is
                            // read.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 7)
                            {
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 8).listFormulaModels.Where(w => w.ChannelNo == "NO.16").FirstOrDefault();
                                if (item != null)
                                {
                                    // Overwrites the target channel 15 may have loaded.
                                    NO_SetWeight_8 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.16" entry clears the shared target.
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
                        // Device titled "16" in the first "GetWeighing" group.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "16").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler maps the key DD02330 to channel 16.
                            FpWeighing_16.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared at once; the reading comes later through the shared handler.
                        NO_SetWeight_8 = 0;
                    }
                    OnPropertyChanged("NO_Metering_16");
                }
            }
        }

        private bool _NO_Metering_17 = false;
        /// <summary>
        /// Channels 17 and 18 form the ninth pair. They need at least nine entries and share
        /// NO_SetWeight_9.
        /// </summary>
        public bool NO_Metering_17
        {
            get { return _NO_Metering_17; }
            set
            {
                if (_NO_Metering_17 != value)
                {
                    _NO_Metering_17 = value;
                    if (value)
                    {
                        // Needs nine entries.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 8)
                        {
                            // For example, with 9 entries the model read is position 0, so one
                            // model is enough.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 8)
                            {
                                // 9 entries give position 0 and 12 give position 3.
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 9).listFormulaModels.Where(w => w.ChannelNo == "NO.17").FirstOrDefault();
                                if (item != null)
                                {
                                    // SetValue 6.5 gives 6500.
                                    NO_SetWeight_9 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.17" entry clears the target for channels 17 and 18.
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
                        // Device "17" is read through FpWeighing_17.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "17").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler credits this channel under the key DD02332.
                            FpWeighing_17.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared even when no device titled "17" exists.
                        NO_SetWeight_9 = 0;
                    }
                    OnPropertyChanged("NO_Metering_17");
                }
            }
        }

        private bool _NO_Metering_18 = false;
        /// <summary>
        /// Ninth pair with channel 17, using "NO.18" and device "18", and sharing NO_SetWeight_9.
        /// </summary>
        public bool NO_Metering_18
        {
            get { return _NO_Metering_18; }
            set
            {
                if (_NO_Metering_18 != value)
                {
                    _NO_Metering_18 = value;
                    if (value)
                    {
                        // Same nine-entry minimum as channel 17.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 8)
                        {
                            // With 12 entries at least 4 models are needed, because position 3 is
                            // read.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 8)
                            {
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 9).listFormulaModels.Where(w => w.ChannelNo == "NO.18").FirstOrDefault();
                                if (item != null)
                                {
                                    // Shares NO_SetWeight_9 with channel 17, so the later load
                                    // wins.
                                    NO_SetWeight_9 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.18" entry clears the shared target.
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
                        // Device titled "18" in the first "GetWeighing" group.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "18").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler maps the key DD02334 to channel 18.
                            FpWeighing_18.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared at once, before the read result arrives.
                        NO_SetWeight_9 = 0;
                    }
                    OnPropertyChanged("NO_Metering_18");
                }
            }
        }

        private bool _NO_Metering_19 = false;
        /// <summary>
        /// Channels 19 and 20 form the tenth pair. They need at least ten entries and share
        /// NO_SetWeight_10.
        /// </summary>
        public bool NO_Metering_19
        {
            get { return _NO_Metering_19; }
            set
            {
                if (_NO_Metering_19 != value)
                {
                    _NO_Metering_19 = value;
                    if (value)
                    {
                        // Needs ten entries.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 9)
                        {
                            // For example, with 11 entries the model read is position 1, so at
                            // least 2 models are needed.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 9)
                            {
                                // 10 entries give position 0 and 12 give position 2.
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 10).listFormulaModels.Where(w => w.ChannelNo == "NO.19").FirstOrDefault();
                                if (item != null)
                                {
                                    // SetValue 10 gives 10000.
                                    NO_SetWeight_10 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.19" entry clears the target for channels 19 and 20.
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
                        // Device "19" is read through FpWeighing_19.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "19").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler credits this channel under the key DD02336.
                            FpWeighing_19.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared whether or not a device titled "19" was found.
                        NO_SetWeight_10 = 0;
                    }
                    OnPropertyChanged("NO_Metering_19");
                }
            }
        }

        private bool _NO_Metering_20 = false;
        /// <summary>
        /// Tenth pair with channel 19, using "NO.20" and device "20", and sharing NO_SetWeight_10.
        /// </summary>
        public bool NO_Metering_20
        {
            get { return _NO_Metering_20; }
            set
            {
                if (_NO_Metering_20 != value)
                {
                    _NO_Metering_20 = value;
                    if (value)
                    {
                        // Same ten-entry minimum as channel 19.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 9)
                        {
                            // With 12 entries at least 3 models are needed, because position 2 is
                            // read.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 9)
                            {
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 10).listFormulaModels.Where(w => w.ChannelNo == "NO.20").FirstOrDefault();
                                if (item != null)
                                {
                                    // Overwrites the target channel 19 may have loaded.
                                    NO_SetWeight_10 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.20" entry clears the shared target.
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
                        // Device titled "20" in the first "GetWeighing" group.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "20").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler maps the key DD02338 to channel 20.
                            FpWeighing_20.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared at once; the reading arrives later.
                        NO_SetWeight_10 = 0;
                    }
                    OnPropertyChanged("NO_Metering_20");
                }
            }
        }

        private bool _NO_Metering_21 = false;
        /// <summary>
        /// Channels 21 and 22 form the eleventh pair. They need at least eleven entries and share
        /// NO_SetWeight_11.
        /// </summary>
        public bool NO_Metering_21
        {
            get { return _NO_Metering_21; }
            set
            {
                if (_NO_Metering_21 != value)
                {
                    _NO_Metering_21 = value;
                    if (value)
                    {
                        // Needs eleven entries.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 10)
                        {
                            // For example, with 12 entries the model read is position 1, so at
                            // least 2 models are needed.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 10)
                            {
                                // 11 entries give position 0 and 12 give position 1.
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 11).listFormulaModels.Where(w => w.ChannelNo == "NO.21").FirstOrDefault();
                                if (item != null)
                                {
                                    // SetValue 0.625 gives 625.
                                    NO_SetWeight_11 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.21" entry clears the target for channels 21 and 22.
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
                    else
                    {
                        // Device "21" is read through FpWeighing_21.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "21").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler credits this channel under the key DD02340.
                            FpWeighing_21.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared even when no device titled "21" exists.
                        NO_SetWeight_11 = 0;
                    }
                    OnPropertyChanged("NO_Metering_21");
                }
            }
        }

        private bool _NO_Metering_22 = false;
        /// <summary>
        /// Eleventh pair with channel 21, using "NO.22" and device "22", and sharing
        /// NO_SetWeight_11.
        /// </summary>
        public bool NO_Metering_22
        {
            get { return _NO_Metering_22; }
            set
            {
                if (_NO_Metering_22 != value)
                {
                    _NO_Metering_22 = value;
                    if (value)
                    {
                        // Same eleven-entry minimum as channel 21.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 10)
                        {
                            // With 11 entries one model is enough; with 12 entries two are needed.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 10)
                            {
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 11).listFormulaModels.Where(w => w.ChannelNo == "NO.22").FirstOrDefault();
                                if (item != null)
                                {
                                    // Shares NO_SetWeight_11 with channel 21, so the later load
                                    // wins.
                                    NO_SetWeight_11 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.22" entry clears the shared target.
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
                    else
                    {
                        // Device titled "22" in the first "GetWeighing" group.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "22").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler maps the key DD02342 to channel 22.
                            FpWeighing_22.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared at once, before the read result arrives.
                        NO_SetWeight_11 = 0;
                    }
                    OnPropertyChanged("NO_Metering_22");
                }
            }
        }

        private bool _NO_Metering_23 = false;
        /// <summary>
        /// Channels 23 and 24 form the last pair. They need all twelve entries and share
        /// NO_SetWeight_12; with fewer entries the target is 0.
        /// </summary>
        public bool NO_Metering_23
        {
            get { return _NO_Metering_23; }
            set
            {
                if (_NO_Metering_23 != value)
                {
                    _NO_Metering_23 = value;
                    if (value)
                    {
                        // Needs twelve or more entries.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 11)
                        {
                            // With 12 entries the model read is position 0, so one model is
                            // enough.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 11)
                            {
                                // 12 entries give position 0 and 13 would give position 1.
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 12).listFormulaModels.Where(w => w.ChannelNo == "NO.23").FirstOrDefault();
                                if (item != null)
                                {
                                    // SetValue 7.75 gives 7750.
                                    NO_SetWeight_12 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.23" entry clears the target for channels 23 and 24.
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
                    else
                    {
                        // Device "23" is read through FpWeighing_23.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "23").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler credits this channel under the key DD02344.
                            FpWeighing_23.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared whether or not a device titled "23" was found.
                        NO_SetWeight_12 = 0;
                    }
                    OnPropertyChanged("NO_Metering_23");
                }
            }
        }

        private bool _NO_Metering_24 = false;
        /// <summary>
        /// Last pair with channel 23, using "NO.24" and device "24", and sharing NO_SetWeight_12.
        /// </summary>
        public bool NO_Metering_24
        {
            get { return _NO_Metering_24; }
            set
            {
                if (_NO_Metering_24 != value)
                {
                    _NO_Metering_24 = value;
                    if (value)
                    {
                        // Same twelve-entry minimum as channel 23.
                        if (MicroScale_2412PCMS.ScaleIndex.Count() > 11)
                        {
                            // With 12 entries one model is enough, because position 0 is read.
                            if (MicroScale_2412PCMS.qScaleSchedulingModels.Count >= MicroScale_2412PCMS.ScaleIndex.Count() - 11)
                            {
                                var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(MicroScale_2412PCMS.ScaleIndex.Count() - 12).listFormulaModels.Where(w => w.ChannelNo == "NO.24").FirstOrDefault();
                                if (item != null)
                                {
                                    // Overwrites the target channel 23 may have loaded.
                                    NO_SetWeight_12 = decimal.Parse(double.Parse((item.SetValue * 1000).ToString()).ToString());
                                }
                                else
                                {
                                    // No "NO.24" entry clears the shared target.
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
                    else
                    {
                        // Device titled "24" in the first "GetWeighing" group.
                        var item = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "24").FirstOrDefault();
                        if (item != null)
                        {
                            // The completion handler maps the key DD02346 to channel 24.
                            FpWeighing_24.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, DeviceService.CommandCode.Read, item.IO_Address, 1);
                        }
                        // Cleared at once; the reading comes later through the shared handler.
                        NO_SetWeight_12 = 0;
                    }
                    // Announced last, after NO_SetWeight_12's event.
                    OnPropertyChanged("NO_Metering_24");
                }
            }
        }

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO1 = true;
        /// <summary>
        /// All 24 lock flags start true, and an event is raised only on a real change.
        /// </summary>
        public bool BucketLocking_NO1
        {
            get { return _BucketLocking_NO1; }
            set
            {
                // Writing true at start-up raises nothing, since the field already holds true.
                if (_BucketLocking_NO1 != value)
                {
                    _BucketLocking_NO1 = value;
                    OnPropertyChanged("BucketLocking_NO1");
                }
            }
        }

        private bool _BucketLocking_NO2 = true;
        /// <summary>
        /// Same as BucketLocking_NO1: it starts true, so the first event can only come from writing
        /// false.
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

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO3 = true;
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

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO4 = true;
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

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO5 = true;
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

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO6 = true;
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

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO7 = true;
        /// <summary>
        /// Each lock flag stands alone; setting it does not touch its channel's metering flag or
        /// target.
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

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO8 = true;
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

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO9 = true;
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

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO10 = true;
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

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO11 = true;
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

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO12 = true;
        /// <summary>
        /// Lock flags run to 24, one per channel, while weights, alarms and alarm numbers run only
        /// to 12.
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

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO13 = true;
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

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO14 = true;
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

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO15 = true;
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

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO16 = true;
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

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO17 = true;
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

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO18 = true;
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

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO19 = true;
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

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO20 = true;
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

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO21 = true;
        public bool BucketLocking_NO21
        {
            get { return _BucketLocking_NO21; }
            set
            {
                if (_BucketLocking_NO21 != value)
                {
                    _BucketLocking_NO21 = value;
                    OnPropertyChanged("BucketLocking_NO21");
                }
            }
        }

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO22 = true;
        public bool BucketLocking_NO22
        {
            get { return _BucketLocking_NO22; }
            set
            {
                if (_BucketLocking_NO22 != value)
                {
                    _BucketLocking_NO22 = value;
                    OnPropertyChanged("BucketLocking_NO22");
                }
            }
        }

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO23 = true;
        public bool BucketLocking_NO23
        {
            get { return _BucketLocking_NO23; }
            set
            {
                if (_BucketLocking_NO23 != value)
                {
                    _BucketLocking_NO23 = value;
                    OnPropertyChanged("BucketLocking_NO23");
                }
            }
        }

        /// <summary>
        /// 装桶定位状态
        /// </summary>
        private bool _BucketLocking_NO24 = true;
        public bool BucketLocking_NO24
        {
            get { return _BucketLocking_NO24; }
            set
            {
                if (_BucketLocking_NO24 != value)
                {
                    _BucketLocking_NO24 = value;
                    OnPropertyChanged("BucketLocking_NO24");
                }
            }
        }

        /// <summary>
        /// 已完成桶数
        /// </summary>
        private string _NO_BucketQty_1 = "0";
        /// <summary>
        /// The count is held as text and compared ordinally, so "0" and "00" count as different
        /// values and both raise an event. It starts at "0".
        /// </summary>
        public string NO_BucketQty_1
        {
            get { return _NO_BucketQty_1; }
            set
            {
                // Assigning null counts as a change from "0", so an event is raised and the getter
                // then returns null.
                if (_NO_BucketQty_1 != value)
                {
                    _NO_BucketQty_1 = value;
                    OnPropertyChanged("NO_BucketQty_1");
                }
            }
        }

        private string _NO_BucketQty_2 = "0";
        /// <summary>
        /// No numeric check is made, so any text, including an empty string, is stored and
        /// announced.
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

        /// <summary>
        /// 已完成桶数
        /// </summary>
        private string _NO_BucketQty_3 = "0";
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

        /// <summary>
        /// 已完成桶数
        /// </summary>
        private string _NO_BucketQty_4 = "0";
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

        private string _NO_BucketQty_5 = "0";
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

        private string _NO_BucketQty_6 = "0";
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

        private string _NO_BucketQty_7 = "0";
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

        private string _NO_BucketQty_8 = "0";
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

        private string _NO_BucketQty_9 = "0";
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

        private string _NO_BucketQty_10 = "0";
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

        private string _NO_BucketQty_11 = "0";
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

        private string _NO_BucketQty_12 = "0";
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

        private string _NO_BucketQty_13 = "0";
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

        private string _NO_BucketQty_14 = "0";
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

        private string _NO_BucketQty_15 = "0";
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

        private string _NO_BucketQty_16 = "0";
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

        private string _NO_BucketQty_17 = "0";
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

        private string _NO_BucketQty_18 = "0";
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

        private string _NO_BucketQty_19 = "0";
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

        private string _NO_BucketQty_20 = "0";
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

        private string _NO_BucketQty_21 = "0";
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

        private string _NO_BucketQty_22 = "0";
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

        private string _NO_BucketQty_23 = "0";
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

        private string _NO_BucketQty_24 = "0";
        /// <summary>
        /// Last of the 24 count texts; each starts at "0" independently of the others.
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

        /// <summary>
        /// 第1个秤的设定重量1
        /// </summary>
        private decimal _NO_SetWeight_1 = 0;
        /// <summary>
        /// Target for channels 1 and 2, in SetValue × 1000 units, for example 1250 for SetValue
        /// 1.25. Either channel's metering setter writes it, and it is reset to 0 when either stops
        /// metering or has no matching formula.
        /// </summary>
        public decimal NO_SetWeight_1
        {
            get { return _NO_SetWeight_1; }
            set
            {
                // When channels 1 and 2 load the same SetValue, the second write compares equal
                // and raises no event.
                if (_NO_SetWeight_1 != value)
                {
                    _NO_SetWeight_1 = value;
                    OnPropertyChanged("NO_SetWeight_1");
                }
            }
        }
        /// <summary>
        /// 第1个秤的设定重量2
        /// </summary>
        private decimal _NO_SetWeight_2 = 0;
        /// <summary>
        /// Shared target for channels 3 and 4, in the same units.
        /// </summary>
        public decimal NO_SetWeight_2
        {
            get { return _NO_SetWeight_2; }
            set
            {
                // A clear to 0 while the target is already 0 raises nothing, so listeners see one
                // event per real change.
                if (_NO_SetWeight_2 != value)
                {
                    _NO_SetWeight_2 = value;
                    OnPropertyChanged("NO_SetWeight_2");
                }
            }
        }
        /// <summary>
        /// 第1个秤的设定重量3
        /// </summary>
        private decimal _NO_SetWeight_3 = 0;
        /// <summary>
        /// Shared target for channels 5 and 6.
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
        /// <summary>
        /// 第1个秤的设定重量4
        /// </summary>
        private decimal _NO_SetWeight_4 = 0;
        /// <summary>
        /// Shared target for channels 7 and 8.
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
        /// <summary>
        /// 第1个秤的设定重量5
        /// </summary>
        private decimal _NO_SetWeight_5 = 0;
        /// <summary>
        /// Shared target for channels 9 and 10.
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
        /// <summary>
        /// 第1个秤的设定重量6
        /// </summary>
        private decimal _NO_SetWeight_6 = 0;
        /// <summary>
        /// Shared target for channels 11 and 12.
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
        /// <summary>
        /// 第1个秤的设定重量7
        /// </summary>
        private decimal _NO_SetWeight_7 = 0;
        /// <summary>
        /// Shared target for channels 13 and 14.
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
        /// <summary>
        /// 第1个秤的设定重量8
        /// </summary>
        private decimal _NO_SetWeight_8 = 0;
        /// <summary>
        /// Shared target for channels 15 and 16.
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
        /// <summary>
        /// 第9个秤的设定重量
        /// </summary>
        private decimal _NO_SetWeight_9 = 0;
        /// <summary>
        /// Shared target for channels 17 and 18.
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
        /// <summary>
        /// 第10个秤的设定重量
        /// </summary>
        private decimal _NO_SetWeight_10 = 0;
        /// <summary>
        /// Shared target for channels 19 and 20.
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
        /// <summary>
        /// 第11个秤的设定重量
        /// </summary>
        private decimal _NO_SetWeight_11 = 0;
        /// <summary>
        /// Shared target for channels 21 and 22.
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
        /// <summary>
        /// 第12个秤的设定重量
        /// </summary>
        private decimal _NO_SetWeight_12 = 0;
        /// <summary>
        /// Shared target for channels 23 and 24.
        /// </summary>
        public decimal NO_SetWeight_12
        {
            get { return _NO_SetWeight_12; }
            set
            {
                // With channels 23 and 24 both loading SetValue 2, only the first load announces
                // 2000.
                if (_NO_SetWeight_12 != value)
                {
                    _NO_SetWeight_12 = value;
                    OnPropertyChanged("NO_SetWeight_12");
                }
            }
        }
        

        private bool _Alarm_NO_1 = false;
        /// <summary>
        /// Unlike Alarm_NO_2 to Alarm_NO_12, this setter raises PropertyChanged on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public bool Alarm_NO_1 {
            get { return _Alarm_NO_1; }
            set
            {
                // Storing without comparing means a bound view refreshes on every write, including
                // false written over false.
                _Alarm_NO_1 = value;
                OnPropertyChanged("Alarm_NO_1");
            }
        }
        /// <summary>
        /// Raises an event only on a real change. There are twelve alarm flags, numbered 1 to 12.
        /// </summary>
        private bool _Alarm_NO_2 = false;
        public bool Alarm_NO_2
        {
            get { return _Alarm_NO_2; }
            set
            {
                // Only a real change raises an event, so writing false at start-up raises none.
                if (_Alarm_NO_2 != value)
                {
                    _Alarm_NO_2 = value;
                    OnPropertyChanged("Alarm_NO_2");
                }
            }
        }
        private bool _Alarm_NO_3 = false;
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
        private bool _Alarm_NO_4 = false;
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
        private bool _Alarm_NO_5 = false;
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
        private bool _Alarm_NO_6 = false;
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
        private bool _Alarm_NO_7 = false;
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
        private bool _Alarm_NO_8 = false;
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
        private bool _Alarm_NO_9 = false;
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
        private bool _Alarm_NO_10 = false;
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
        private bool _Alarm_NO_11 = false;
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
        private bool _Alarm_NO_12 = false;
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

        private int _AlarmNum_NO_1 = 0;
        /// <summary>
        /// Unlike AlarmNum_NO_2 to AlarmNum_NO_12, this setter raises PropertyChanged on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public int AlarmNum_NO_1
        {
            get { return _AlarmNum_NO_1; }
            set
            {
                // No range check is made, so zero and negative numbers are stored and announced as
                // given.
                _AlarmNum_NO_1 = value;
                OnPropertyChanged("AlarmNum_NO_1");
            }
        }
        private int _AlarmNum_NO_2 = 0;
        /// <summary>
        /// Raises an event only on a real change.
        /// </summary>
        public int AlarmNum_NO_2
        {
            get { return _AlarmNum_NO_2; }
            set
            {
                // Only a different number raises an event; writing 0 at start-up raises none.
                if (_AlarmNum_NO_2 != value)
                {
                    _AlarmNum_NO_2 = value;
                    OnPropertyChanged("AlarmNum_NO_2");
                }
            }
        }
        private int _AlarmNum_NO_3 = 0;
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
        private int _AlarmNum_NO_4 = 0;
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
        private int _AlarmNum_NO_5 = 0;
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
        private int _AlarmNum_NO_6 = 0;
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
        private int _AlarmNum_NO_7 = 0;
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
        private int _AlarmNum_NO_8 = 0;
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
        private int _AlarmNum_NO_9 = 0;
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
        private int _AlarmNum_NO_10 = 0;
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
        private int _AlarmNum_NO_11 = 0;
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
        private int _AlarmNum_NO_12 = 0;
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

        /// <summary>
        /// 读取数据完成事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="pointValue">返回的数据（地址，值）</param>
        private void FpWeighing_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // This one handler serves all 25 protocol instances. It works out the channel from the
            // address key in pointValue, not from sender. Keys are matched literally, one key per
            // channel in channel order, and any other key is ignored.
            try
            {
                // w divides the converted reading. With MeterDigits 3 the reading is used as it
                // is; otherwise it is divided by 10. For example, a converted value of 12345 gives
                // 12345 when MeterDigits is 3 and 1234.5 otherwise, and WeighingComplete then
                // stores 12.345 or 1.2345.
                int w = global::Common.Mtd.MeterDigits == 3 ? 1 : 10;
                // Readings that complete while the station is not in automatic mode are discarded.
                // A read started in automatic mode that finishes after a switch to manual leaves
                // no weight and no record.
                if (RealTimeValue_2412MS.AutoManualNotify.AutoModel == false)
                {
                    // This return comes before any key is examined, so neither the formula entries
                    // nor UpdateQueue are touched. A null pointValue never gets here, because the
                    // mode check comes first; it throws at the key count below and is logged.
                    return;
                }

                // An empty result does nothing, and UpdateQueue is not called in that case.
                if (pointValue.Keys.Count > 0)
                {
                    // Shared across keys; each case overwrites it before passing it on.
                    decimal WeighingValue = 0;

                    // The whole loop sits inside one try, so a parse failure on one key skips
                    // every later key in the same callback.
                    foreach (var item in pointValue.Keys)
                    {
                        // A switch on strings compares case-sensitively, so "dd02300" would fall
                        // to the default branch.
                        switch (item)
                        {
                            // Channels come in pairs that share one ScaleIndex entry: channels 1
                            // and 2 use ScaleIndex[0], 3 and 4 use ScaleIndex[1], and so on up to
                            // 23 and 24 with ScaleIndex[11]. Each Count check skips the pair when
                            // the list is too short to hold its entry.
                            case "DD02300":
                                // The Count check is made per key. With one ScaleIndex entry, a
                                // result holding keys for channels 1 and 3 updates channel 1 and
                                // skips channel 3.
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                                {
                                    // The Convert16To10 result goes through ToString and
                                    // decimal.Parse, so a non-numeric result throws and is logged
                                    // below.
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    // The value held in ScaleIndex, not its position, is passed on
                                    // as the queue position for WeighingComplete.
                                    WeighingComplete(1, MicroScale_2412PCMS.ScaleIndex[0], "NO.01", WeighingValue);
                                }
                                // break ends work on this key only; the foreach goes on with the
                                // next key in the result.
                                break;
                            // Key DD02302 is channel 2. Channel n uses DD02300 plus 2 × (n − 1),
                            // so channel 13 is DD02324.
                            case "DD02302":
                                // Same one-entry minimum as channel 1.
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 0)
                                {
                                    // With MeterDigits 3 a converted 2000 stays 2000; otherwise it
                                    // becomes 200.
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    // Passes the same ScaleIndex[0] as channel 1, so both readings
                                    // update the same queued model.
                                    WeighingComplete(2, MicroScale_2412PCMS.ScaleIndex[0], "NO.02", WeighingValue);
                                }
                                break;
                            // DD02304 is channel 3, the first of the second pair.
                            case "DD02304":
                                // The second pair needs at least two ScaleIndex entries.
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 1)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    // With ScaleIndex holding 4 and 2, channel 3's weight goes to
                                    // queue position 2.
                                    WeighingComplete(3, MicroScale_2412PCMS.ScaleIndex[1], "NO.03", WeighingValue);
                                }
                                break;
                            // DD02306 is channel 4.
                            case "DD02306":
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 1)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    // Channel 4 goes to the same position as channel 3.
                                    WeighingComplete(4, MicroScale_2412PCMS.ScaleIndex[1], "NO.04", WeighingValue);
                                }
                                break;
                            // DD02308 starts the third pair.
                            case "DD02308":
                                // The third pair needs at least three entries.
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 2)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    // With ScaleIndex holding 0, 1 and 5, channel 5's weight goes
                                    // to position 5, and WeighingComplete drops it if the queue
                                    // holds five or fewer models.
                                    WeighingComplete(5, MicroScale_2412PCMS.ScaleIndex[2], "NO.05", WeighingValue);
                                }
                                break;
                            case "DD02310":
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 2)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    // Channel 6 follows channel 5 into the same position.
                                    WeighingComplete(6, MicroScale_2412PCMS.ScaleIndex[2], "NO.06", WeighingValue);
                                }
                                break;
                            // DD02312 is channel 7.
                            case "DD02312":
                                // The fourth pair needs at least four entries.
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 3)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    // ScaleIndex[3] supplies pair four's queue position.
                                    WeighingComplete(7, MicroScale_2412PCMS.ScaleIndex[3], "NO.07", WeighingValue);
                                }
                                break;
                            case "DD02314":
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 3)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    // Channel 8 shares ScaleIndex[3] with channel 7.
                                    WeighingComplete(8, MicroScale_2412PCMS.ScaleIndex[3], "NO.08", WeighingValue);
                                }
                                break;
                            // DD02316 is channel 9.
                            case "DD02316":
                                // The fifth pair needs at least five entries.
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 4)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    // ScaleIndex[4] supplies pair five's queue position.
                                    WeighingComplete(9, MicroScale_2412PCMS.ScaleIndex[4], "NO.09", WeighingValue);
                                }
                                break;
                            case "DD02318":
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 4)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    WeighingComplete(10, MicroScale_2412PCMS.ScaleIndex[4], "NO.10", WeighingValue);
                                }
                                break;
                            // DD02320 is channel 11.
                            case "DD02320":
                                // The sixth pair needs at least six entries.
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 5)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    // ScaleIndex[5] supplies pair six's queue position.
                                    WeighingComplete(11, MicroScale_2412PCMS.ScaleIndex[5], "NO.11", WeighingValue);
                                }
                                break;
                            case "DD02322":
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 5)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    WeighingComplete(12, MicroScale_2412PCMS.ScaleIndex[5], "NO.12", WeighingValue);
                                }
                                break;
                            // DD02324 is channel 13.
                            case "DD02324":
                                // The seventh pair needs at least seven entries.
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 6)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    // ScaleIndex[6] supplies pair seven's queue position.
                                    WeighingComplete(13, MicroScale_2412PCMS.ScaleIndex[6], "NO.13", WeighingValue);
                                }
                                break;
                            case "DD02326":
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 6)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    WeighingComplete(14, MicroScale_2412PCMS.ScaleIndex[6], "NO.14", WeighingValue);
                                }
                                break;
                            // DD02328 is channel 15.
                            case "DD02328":
                                // The eighth pair needs at least eight entries.
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 7)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    // ScaleIndex[7] supplies pair eight's queue position.
                                    WeighingComplete(15, MicroScale_2412PCMS.ScaleIndex[7], "NO.15", WeighingValue);
                                }
                                break;
                            case "DD02330":
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 7)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    WeighingComplete(16, MicroScale_2412PCMS.ScaleIndex[7], "NO.16", WeighingValue);
                                }
                                break;
                            // DD02332 is channel 17.
                            case "DD02332":
                                // The ninth pair needs at least nine entries.
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 8)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    // ScaleIndex[8] supplies pair nine's queue position.
                                    WeighingComplete(17, MicroScale_2412PCMS.ScaleIndex[8], "NO.17", WeighingValue);
                                }
                                break;
                            case "DD02334":
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 8)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    WeighingComplete(18, MicroScale_2412PCMS.ScaleIndex[8], "NO.18", WeighingValue);
                                }
                                break;
                            // DD02336 is channel 19.
                            case "DD02336":
                                // The tenth pair needs at least ten entries.
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 9)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    // ScaleIndex[9] supplies pair ten's queue position.
                                    WeighingComplete(19, MicroScale_2412PCMS.ScaleIndex[9], "NO.19", WeighingValue);
                                }
                                break;
                            case "DD02338":
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 9)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    WeighingComplete(20, MicroScale_2412PCMS.ScaleIndex[9], "NO.20", WeighingValue);
                                }
                                break;
                            // DD02340 is channel 21.
                            case "DD02340":
                                // The eleventh pair needs at least eleven entries.
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 10)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    // ScaleIndex[10] supplies pair eleven's queue position.
                                    WeighingComplete(21, MicroScale_2412PCMS.ScaleIndex[10], "NO.21", WeighingValue);
                                }
                                break;
                            case "DD02342":
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 10)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    WeighingComplete(22, MicroScale_2412PCMS.ScaleIndex[10], "NO.22", WeighingValue);
                                }
                                break;
                            // DD02344 is channel 23.
                            case "DD02344":
                                // The last pair, channels 23 and 24, needs all twelve entries.
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 11)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    // ScaleIndex[11] supplies the last pair's queue position.
                                    WeighingComplete(23, MicroScale_2412PCMS.ScaleIndex[11], "NO.23", WeighingValue);
                                }
                                break;
                            // DD02346 is channel 24, the highest key recognised.
                            case "DD02346":
                                if (MicroScale_2412PCMS.ScaleIndex.Count() > 11)
                                {
                                    WeighingValue = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[item]).ToString()) / w;
                                    // Passes ScaleIndex[11], like channel 23.
                                    WeighingComplete(24, MicroScale_2412PCMS.ScaleIndex[11], "NO.24", WeighingValue);
                                }
                                break;
                            // Keys for any other address fall through unused.
                            default:
                                // Keys such as DD02301 or DD02348 land here and are ignored.
                                break;
                        }
                    }
                }
            }
            catch (Exception exx)
            {
                // Logged as TryCatchError; no exception leaves this handler back to the protocol
                // instance that raised the event.
                global::Common.Log.GetIns().WriteErrorLog(exx, global::Common.Log.LogType.TryCatchError);
            }
        }

        /// <summary>
        /// 分通道称重完成后的数据更新
        /// </summary>
        /// <param name="ChannelNo_Sort"></param>
        /// <param name="indexScale"></param>
        /// <param name="strChannelNo"></param>
        /// <param name="WeighingValue"></param>
        private void WeighingComplete(int ChannelNo_Sort, int indexScale, string strChannelNo, decimal WeighingValue)
        {
            // indexScale is a position in qScaleSchedulingModels, not a channel number.
            // ChannelNo_Sort is the channel from 1 to 24, and strChannelNo is its "NO.xx" key.
            // WeighingValue arrives already divided by the meter-digit divisor, and it is divided
            // by 1000 once more only for the stored record.
            try
            {
                // When indexScale is past the end of the queue, the weight is dropped and no
                // record is written, but UpdateQueue below still runs. For example, a queue of 2
                // models with indexScale 2 stores nothing.
                if (MicroScale_2412PCMS.qScaleSchedulingModels.Count > indexScale)
                {
                    // A model may carry a null formula list. It is replaced with an empty list so
                    // the lookup below can run, and the channel then takes the add path, which
                    // writes no record.
                    if(MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels==null)
                    {
                        // The new list is stored on the model itself, so the other channel of the
                        // pair and later completions see the same list.
                        MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels = new List<FormulaModel>();
                    }
                    // Matching is by exact ChannelNo text such as "NO.05". The first match
                    // supplies ChannelNo and MaterialNo for the record.
                    var item = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.Where(w => w.ChannelNo == strChannelNo).FirstOrDefault();
                    // A channel missing from the formula list is added with only its channel
                    // fields and weight, and no weighing record is written for it on this call.
                    if (item == null)
                    {
                        // Fields other than these three keep FormulaModel's defaults. The next
                        // completion for this channel on the same model finds this entry and then
                        // writes a record, and a metering switch to true finds it too when it
                        // reads this model.
                        MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.Add(new FormulaModel()
                        { 
                            ChannelNo = strChannelNo,
                            ChannelNo_Sort = ChannelNo_Sort,
                            WeighingValue = WeighingValue
                        });
                    }
                    else
                    {
                        // Every entry with this ChannelNo receives the weight, so duplicate
                        // entries stay in step. Only the first match, item, feeds the record.
                        MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.ForEach(wv => { if (wv.ChannelNo == strChannelNo) wv.WeighingValue = WeighingValue; });

                        // The record write has its own try, so a storage failure is logged as a
                        // data error and UpdateQueue below still runs.
                        try
                        {
                            // One record is written per call, so two completions for the same
                            // channel and batch give two records. WorkOrderNo and CurrentBatch are
                            // taken from the model as it stands when the read completes. The
                            // stored weight is WeighingValue / 1000: a channel value of 1250 is
                            // stored as 1.25, which matches the scale of SetValue that the
                            // metering setters multiply by 1000.
                            WeighingRecordModel m = new WeighingRecordModel()
                            {
                                WorkOrderNo = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(indexScale).WorkOrderNo,
                                Batch = MicroScale_2412PCMS.qScaleSchedulingModels.ElementAt(indexScale).CurrentBatch,
                                ChannelNo = item.ChannelNo,
                                MaterialNo = item.MaterialNo,
                                WeighingValue = WeighingValue/1000
                            };
                            // The one writer built in the constructor serves every channel's
                            // completion.
                            bWeighingRecord.AddRealTimeWeighingRecord(m);
                        }
                        catch (Exception ex)
                        {
                            // The weight is already copied into the formula entries, so after a
                            // failed write the queue holds a weight that has no stored record.
                            global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DataError);
                        }
                    }
                }

                // Runs after every completion, including when indexScale was out of range and when
                // the record write failed.
                MicroScale_2412PCMS.UpdateQueue();
            }
            catch (Exception exx)
            {
                // Failures in the lookup or in UpdateQueue are logged and swallowed, so the
                // calling read handler goes on with its next key.
                global::Common.Log.GetIns().WriteErrorLog(exx, global::Common.Log.LogType.TryCatchError);
            }
        }

        /// <summary>
        /// Starts as empty text, so assigning "" raises no event, while assigning null does.
        /// </summary>
        private string _CorrectBarcode = "";
        /// <summary>
        /// Starts empty. The comparison is ordinal, so a difference only in letter case counts as a
        /// change and raises an event.
        /// </summary>
        public string CorrectBarcode
        {
            get { return _CorrectBarcode; }
            set
            {
                if (_CorrectBarcode != value)
                {
                    _CorrectBarcode = value;
                    OnPropertyChanged("CorrectBarcode");
                }
            }
        }
    }
}
