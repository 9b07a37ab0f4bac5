/*
 * Holds the live state of a twelve-channel weighing station for data binding, and feeds finished
 * weighings back into a shared schedule. Every public property raises PropertyChanged, and most do
 * so only when the value actually changes. Setting a channel's NO_Metering_N flag to true copies
 * that channel's target from the static SMicroScale.qScaleSchedulingModels into NO_SetWeight_N.
 * Setting it to false asks that channel's FatekProtocol reader for one D register. Every reader
 * reports to FpWeighing_ReadSeriesDataComplete, which decodes each returned key, picks a schedule
 * entry through SMicroScale.ScaleIndex and hands the value to WeighingComplete. WeighingComplete
 * updates the formula list, writes a record and calls SMicroScale.UpdateQueue.
 */
using AutoScale.BLL.Forms;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.StationUI;
using AutoScale.Model;
using DeviceService;
using DeviceService.NetWork;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Common;
using Action = System.Action;
using FormulaModel = AutoScale.Business.StationUI.FormulaModel;

namespace AutoScale.Business.PropertyUI
{
    /// <summary>
    /// Bindable model of one station. The constructor must find the station's device service before
    /// any register read can be sent. The metering setters, the completion handler and
    /// WeighingComplete all reach SMicroScale through the type name, so they work on static state.
    /// Every instance of this class therefore reads and changes the same schedule and index list.
    /// </summary>
    public class SRealTimeWeighingNotify : INotifyPropertyChanged
    {
        /// <summary>
        /// Created as the field is initialised, unlike the twelve numbered readers. Its completion
        /// handler is attached last in the constructor, so it only gets one when the device service
        /// lookup succeeds.
        /// </summary>
        private FatekProtocol FpWeighing = new FatekProtocol();
        /// <summary>
        /// Channel readers 1 to 12, one per tube, are created only in the constructor after the
        /// device service is found. They stay null otherwise. The metering setters can still run in
        /// that case, because the null-conditional device lookup yields null whenever deviceService
        /// is null, so the readers are never touched.
        /// </summary>
        private FatekProtocol FpWeighing_1;
        private FatekProtocol FpWeighing_2;
        private FatekProtocol FpWeighing_3;
        private FatekProtocol FpWeighing_4;
        private FatekProtocol FpWeighing_5;
        private FatekProtocol FpWeighing_6;
        private FatekProtocol FpWeighing_7;
        private FatekProtocol FpWeighing_8;
        private FatekProtocol FpWeighing_9;
        private FatekProtocol FpWeighing_10;
        private FatekProtocol FpWeighing_11;
        private FatekProtocol FpWeighing_12;
        /// <summary>
        /// Resolved once in the constructor. It supplies the IP, the Port text and the StationNo
        /// for every read, and the "GetWeighing" group whose devices give each channel's register
        /// address. Replacing it later has no effect on which readers exist.
        /// </summary>
        private AutoScale.Business.Common.SystemClass.DeviceService deviceService;
        /// <summary>
        /// Persistence helper used only in WeighingComplete, to store a real-time weighing record
        /// after a known channel is updated.
        /// </summary>
        private B_WeighingRecord bWeighingRecord;
        /// <summary>
        /// Lookup key for the device service. The constructor reads it only after assigning the
        /// same text again, so changing it after construction does not re-resolve deviceService or
        /// create readers.
        /// </summary>
        public string StationName = "SMicroScale01";

        /// <summary>
        /// Runs in a fixed order: create the record helper, find the device service, then create
        /// and subscribe the readers. That order keeps bWeighingRecord non-null even when the early
        /// return leaves the readers unset.
        /// </summary>
        public SRealTimeWeighingNotify()
        {
            StationName = "SMicroScale01";

            bWeighingRecord = new B_WeighingRecord();

            // Takes the first service whose Name equals StationName. If the configuration lists
            // duplicates, only the first is used, and later matches are ignored.
            deviceService = AutoScale.Business.Common.SystemClass.LoadDeviceXml.listDeviceServices.Where(N =>
                N.Name == StationName).FirstOrDefault();
            // Without a matching device service, no reader is created and no handler is attached.
            // Clearing a metering flag then sends no read.
            if (deviceService == null)
                return;
            // Each channel gets its own reader, but all of them subscribe the same handler. The
            // handler ignores the sender and dispatches purely on the dictionary keys it receives,
            // so which reader answered makes no difference to where a value lands.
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
            
            // The field-initialised reader is subscribed after the twelve channel readers. Because
            // of the early return above, it gets no handler when the device service is missing.
            FpWeighing.ReadSeriesDataComplete += FpWeighing_ReadSeriesDataComplete;
        }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing while no one has subscribed. Every property setter in the class routes
        /// through here with its own property name as a literal string, so renaming a property
        /// needs the matching string changed too, or bindings stop updating.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region 称量值显示

        private decimal _NO_1;
        /// <summary>
        /// Weighing value shown for tube 1. Like NO_2 through NO_12, it raises PropertyChanged only
        /// when the new decimal differs from the stored one. Decimal equality ignores trailing
        /// zeros, so writing 1.50 over 1.5 stores nothing and raises nothing.
        /// </summary>
        public decimal NO_1
        {
            set
            {
                if (_NO_1 != value)
                {
                    _NO_1 = value;
                    OnPropertyChanged("NO_1");
                }
            }
            get { return _NO_1; }
        }

        private decimal _NO_2;
        public decimal NO_2
        {
            set
            {
                if (_NO_2 != value)
                {
                    _NO_2 = value;
                    OnPropertyChanged("NO_2");
                }
            }
            get { return _NO_2; }
        }

        private decimal _NO_3;
        public decimal NO_3
        {
            set
            {
                if (_NO_3 != value)
                {
                    _NO_3 = value;
                    OnPropertyChanged("NO_3");
                }
            }
            get { return _NO_3; }
        }

        private decimal _NO_4;
        public decimal NO_4
        {
            set
            {
                if (_NO_4 != value)
                {
                    _NO_4 = value;
                    OnPropertyChanged("NO_4");
                }
            }
            get { return _NO_4; }
        }

        private decimal _NO_5;
        public decimal NO_5
        {
            set
            {
                if (_NO_5 != value)
                {
                    _NO_5 = value;
                    OnPropertyChanged("NO_5");
                }
            }
            get { return _NO_5; }
        }

        private decimal _NO_6;
        public decimal NO_6
        {
            set
            {
                if (_NO_6 != value)
                {
                    _NO_6 = value;
                    OnPropertyChanged("NO_6");
                }
            }
            get { return _NO_6; }
        }

        private decimal _NO_7;
        public decimal NO_7
        {
            set
            {
                if (_NO_7 != value)
                {
                    _NO_7 = value;
                    OnPropertyChanged("NO_7");
                }
            }
            get { return _NO_7; }
        }

        private decimal _NO_8;
        public decimal NO_8
        {
            set
            {
                if (_NO_8 != value)
                {
                    _NO_8 = value;
                    OnPropertyChanged("NO_8");
                }
            }
            get { return _NO_8; }
        }

        private decimal _NO_9;
        public decimal NO_9
        {
            set
            {
                if (_NO_9 != value)
                {
                    _NO_9 = value;
                    OnPropertyChanged("NO_9");
                }
            }
            get { return _NO_9; }
        }

        private decimal _NO_10;
        public decimal NO_10
        {
            set
            {
                if (_NO_10 != value)
                {
                    _NO_10 = value;
                    OnPropertyChanged("NO_10");
                }
            }
            get { return _NO_10; }
        }

        private decimal _NO_11;
        public decimal NO_11
        {
            set
            {
                if (_NO_11 != value)
                {
                    _NO_11 = value;
                    OnPropertyChanged("NO_11");
                }
            }
            get { return _NO_11; }
        }

        private decimal _NO_12;
        public decimal NO_12
        {
            set
            {
                if (_NO_12 != value)
                {
                    _NO_12 = value;
                    OnPropertyChanged("NO_12");
                }
            }
            get { return _NO_12; }
        }

        #endregion

        #region 称量状态
        /// <summary>
        /// 1号管称量状态
        /// </summary>
        private bool _NO_Metering_1 = false;
        /// <summary>
        /// Metering flag for tube 1. Only a real change does anything. A change to true loads the
        /// tube's target weight from the schedule. A change to false requests the tube's current
        /// reading from the device and clears the target. Writing the same value twice triggers
        /// neither action nor notification.
        /// </summary>
        public bool NO_Metering_1
        {
            set
            {
                if (_NO_Metering_1 != value)
                {
                    _NO_Metering_1 = value;

                    // Entering metering: the target comes from the schedule entry counted back
                    // from the end of the ScaleIndex list. Tube N uses element ScaleIndex.Count()
                    // minus N of qScaleSchedulingModels.
                    if (value)
                    {
                        // Tube 1 needs at least one ScaleIndex entry. With an empty list there is
                        // no entry to count back from, so the target falls back to zero.
                        if (SMicroScale.ScaleIndex.Count() > 0)
                        {
                            // The schedule must hold at least as many entries as ScaleIndex, so
                            // the element read below exists. For example, three ScaleIndex entries
                            // with only two schedule entries fail here and give a zero target.
                            if (SMicroScale.qScaleSchedulingModels.Count >= SMicroScale.ScaleIndex.Count())
                            {
                                // Counting back means tube 1 reads the last indexed position. With
                                // ScaleIndex holding 3 entries, tube 1 reads element 2, tube 2
                                // reads element 1, and tube 3 reads element 0. The formula entry
                                // is matched by the exact channel text "NO.01", and the first
                                // match wins.
                                FormulaModel FModel = SMicroScale.qScaleSchedulingModels.ElementAt(SMicroScale.ScaleIndex.Count() - 1).listFormulaModels
                                    .Where(w => w.ChannelNo == "NO.01").FirstOrDefault();
                                if (FModel != null)
                                {
                                    // SetValue is scaled by 1000, formatted, parsed as a double,
                                    // formatted again and parsed as a decimal. For example, a
                                    // SetValue of 1.25 gives 1250. Both parse steps use the
                                    // current culture, the same as the formatting, and throw a
                                    // FormatException out of this setter if the text cannot be
                                    // read back.
                                    NO_SetWeight_1 = decimal.Parse((double.Parse((FModel.SetValue * 1000).ToString())).ToString());
                                }
                                else
                                {
                                    // A schedule entry without a "NO.01" formula row leaves the
                                    // tube without a target, shown as zero.
                                    NO_SetWeight_1 = 0;
                                }
                            }
                            else { NO_SetWeight_1 = 0; }
                        }
                        else { NO_SetWeight_1 = 0; }
                    }
                    else
                    {
                        // Register addresses come from the device service's "GetWeighing" group,
                        // matched by the two-digit device Title "01". Without the service or the
                        // group no read is sent.
                        Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "01").FirstOrDefault();
                        // The read needs both a device service and a device titled "01" in its
                        // "GetWeighing" group. The two-digit title must match exactly. If either
                        // is missing, no request is sent, but the target below is still reset.
                        if (device != null)
                        {
                            // Asks for one D register starting at the device's configured address.
                            // Port is stored as text and must parse as an int, or this setter
                            // throws. The value does not come back here. It arrives through
                            // ReadSeriesDataComplete and is handled by
                            // FpWeighing_ReadSeriesDataComplete.
                            FpWeighing_1.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                                CommandCode.ReadD, device.IO_Address, 1);
                        }
                        // Leaving metering always clears the target, whether or not a read was
                        // sent.
                        NO_SetWeight_1 = 0;
                    }
                    // Raised after the target has been updated, so subscribers see NO_SetWeight_1
                    // change before the flag's own notification.
                    OnPropertyChanged("NO_Metering_1");
                }
            }
            get { return _NO_Metering_1; }
        }

        /// <summary>
        /// 2号管称量状态
        /// </summary>
        private bool _NO_Metering_2 = false;
        /// <summary>
        /// Metering flag for tube 2. Same flow as tube 1, but with the channel text "NO.02", the
        /// device title "02" and its own reader. The schedule element used is ScaleIndex.Count()
        /// minus 2.
        /// </summary>
        public bool NO_Metering_2
        {
            set
            {
                if (_NO_Metering_2 != value)
                {
                    _NO_Metering_2 = value;
                    if (value)
                    {
                        // Tube 2 needs at least two ScaleIndex entries, because the element index
                        // below is Count() minus 2 and must not go negative.
                        if (SMicroScale.ScaleIndex.Count() > 1)
                        {
                            if (SMicroScale.qScaleSchedulingModels.Count >= SMicroScale.ScaleIndex.Count())
                            {
                                // With 2 ScaleIndex entries this reads element 0; with 5 it reads
                                // element 3. Each step further from the end belongs to the next
                                // higher tube number.
                                FormulaModel FModel = SMicroScale.qScaleSchedulingModels.ElementAt(SMicroScale.ScaleIndex.Count() - 2).listFormulaModels
                                    .Where(w => w.ChannelNo == "NO.02").FirstOrDefault();
                                if (FModel != null)
                                {
                                    NO_SetWeight_2 = decimal.Parse((double.Parse((FModel.SetValue * 1000).ToString())).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_2 = 0;
                                }
                            }
                            else { NO_SetWeight_2 = 0; }
                        }
                        else { NO_SetWeight_2 = 0; }
                    }
                    else
                    {
                        Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "02").FirstOrDefault();
                        if (device != null)
                        {
                            FpWeighing_2.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                                CommandCode.ReadD, device.IO_Address, 1);
                        }
                        NO_SetWeight_2 = 0;
                    }
                    OnPropertyChanged("NO_Metering_2");
                }
            }
            get { return _NO_Metering_2; }
        }

        /// <summary>
        /// 3号管称量状态
        /// </summary>
        private bool _NO_Metering_3 = false;
        /// <summary>
        /// Metering flag for tube 3, which uses "NO.03", device title "03" and element
        /// ScaleIndex.Count() minus 3.
        /// </summary>
        public bool NO_Metering_3
        {
            set
            {
                if (_NO_Metering_3 != value)
                {
                    _NO_Metering_3 = value;
                    if (value)
                    {
                        if (SMicroScale.ScaleIndex.Count() > 2)
                        {
                            // From tube 3 on, the size check on the schedule is looser than for
                            // tubes 1 and 2. Here the schedule must hold at least
                            // ScaleIndex.Count() minus 1 entries. For example, 4 ScaleIndex
                            // entries pass with a schedule of 3, and element 1 is then read.
                            if (SMicroScale.qScaleSchedulingModels.Count >= SMicroScale.ScaleIndex.Count() - 1)
                            {
                                FormulaModel FModel = SMicroScale.qScaleSchedulingModels.ElementAt(SMicroScale.ScaleIndex.Count() - 3).listFormulaModels
                                    .Where(w => w.ChannelNo == "NO.03").FirstOrDefault();
                                if (FModel != null)
                                {
                                    NO_SetWeight_3 = decimal.Parse((double.Parse((FModel.SetValue * 1000).ToString())).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_3 = 0;
                                }
                            }
                            else { NO_SetWeight_3 = 0; }
                        }
                        else { NO_SetWeight_3 = 0; }
                    }
                    else
                    {
                        Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "03").FirstOrDefault();
                        if (device != null)
                        {
                            FpWeighing_3.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                                CommandCode.ReadD, device.IO_Address, 1);
                        }
                        NO_SetWeight_3 = 0;
                    }

                    OnPropertyChanged("NO_Metering_3");
                }
            }
            get { return _NO_Metering_3; }
        }

        /// <summary>
        /// 4号管称量状态
        /// </summary>
        private bool _NO_Metering_4 = false;
        /// <summary>
        /// Metering flag for tube 4, which uses "NO.04", device title "04" and element
        /// ScaleIndex.Count() minus 4. It has the same schedule-size check as tube 3.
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
                        if (SMicroScale.ScaleIndex.Count() > 3)
                        {
                            if (SMicroScale.qScaleSchedulingModels.Count >= SMicroScale.ScaleIndex.Count() - 1)
                            {
                                FormulaModel FModel = SMicroScale.qScaleSchedulingModels.ElementAt(SMicroScale.ScaleIndex.Count() - 4).listFormulaModels
                                    .Where(w => w.ChannelNo == "NO.04").FirstOrDefault();
                                if (FModel != null)
                                {
                                    NO_SetWeight_4 = decimal.Parse((double.Parse((FModel.SetValue * 1000).ToString())).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_4 = 0;
                                }
                            }
                            else { NO_SetWeight_4 = 0; }
                        }
                        else { NO_SetWeight_4 = 0; }
                    }
                    else
                    {
                        Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "04").FirstOrDefault();
                        if (device != null)
                        {
                            FpWeighing_4.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                                CommandCode.ReadD, device.IO_Address, 1);
                        }
                        NO_SetWeight_4 = 0;
                    }

                    OnPropertyChanged("NO_Metering_4");
                }
            }
            get { return _NO_Metering_4; }
        }

        /// <summary>
        /// 5号管称量状态
        /// </summary>
        private bool _NO_Metering_5 = false;
        /// <summary>
        /// Metering flag for tube 5, which uses "NO.05", device title "05" and element
        /// ScaleIndex.Count() minus 5.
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
                        if (SMicroScale.ScaleIndex.Count() > 4)
                        {
                            // For tubes 5 and 6 the schedule must hold at least ScaleIndex.Count()
                            // minus 2 entries. With 6 ScaleIndex entries, a schedule of 4 passes,
                            // and tube 5 then reads element 1.
                            if (SMicroScale.qScaleSchedulingModels.Count >= SMicroScale.ScaleIndex.Count() - 2)
                            {
                                FormulaModel FModel = SMicroScale.qScaleSchedulingModels.ElementAt(SMicroScale.ScaleIndex.Count() - 5).listFormulaModels
                                    .Where(w => w.ChannelNo == "NO.05").FirstOrDefault();
                                if (FModel != null)
                                {
                                    NO_SetWeight_5 = decimal.Parse((double.Parse((FModel.SetValue * 1000).ToString())).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_5 = 0;
                                }
                            }
                            else { NO_SetWeight_5 = 0; }
                        }
                        else { NO_SetWeight_5 = 0; }
                    }
                    else
                    {
                        Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "05").FirstOrDefault();
                        if (device != null)
                        {
                            FpWeighing_5.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                                CommandCode.ReadD, device.IO_Address, 1);
                        }
                        NO_SetWeight_5 = 0;
                    }

                    OnPropertyChanged("NO_Metering_5");
                }
            }
            get { return _NO_Metering_5; }
        }

        /// <summary>
        /// 6号管称量状态
        /// </summary>
        private bool _NO_Metering_6 = false;
        /// <summary>
        /// Metering flag for tube 6, which uses "NO.06", device title "06" and element
        /// ScaleIndex.Count() minus 6. It has the same schedule-size check as tube 5.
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
                        if (SMicroScale.ScaleIndex.Count() > 5)
                        {
                            if (SMicroScale.qScaleSchedulingModels.Count >= SMicroScale.ScaleIndex.Count() - 2)
                            {
                                FormulaModel FModel = SMicroScale.qScaleSchedulingModels.ElementAt(SMicroScale.ScaleIndex.Count() - 6).listFormulaModels
                                    .Where(w => w.ChannelNo == "NO.06").FirstOrDefault();
                                if (FModel != null)
                                {
                                    NO_SetWeight_6 = decimal.Parse((double.Parse((FModel.SetValue * 1000).ToString())).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_6 = 0;
                                }
                            }
                            else { NO_SetWeight_6 = 0; }
                        }
                        else { NO_SetWeight_6 = 0; }
                    }
                    else
                    {
                        Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "06").FirstOrDefault();
                        if (device != null)
                        {
                            FpWeighing_6.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                                CommandCode.ReadD, device.IO_Address, 1);
                        }
                        NO_SetWeight_6 = 0;
                    }

                    OnPropertyChanged("NO_Metering_6");
                }
            }
            get { return _NO_Metering_6; }
        }

        /// <summary>
        /// 7号管称量状态
        /// </summary>
        private bool _NO_Metering_7 = false;
        /// <summary>
        /// Metering flag for tube 7, which uses "NO.07", device title "07" and element
        /// ScaleIndex.Count() minus 7.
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
                        if (SMicroScale.ScaleIndex.Count() > 6)
                        {
                            // For tubes 7 and 8 the schedule must hold at least ScaleIndex.Count()
                            // minus 3 entries. For example, 8 ScaleIndex entries with a schedule
                            // of 5 pass, and tube 7 then reads element 1.
                            if (SMicroScale.qScaleSchedulingModels.Count >= SMicroScale.ScaleIndex.Count() - 3)
                            {
                                FormulaModel FModel = SMicroScale.qScaleSchedulingModels.ElementAt(SMicroScale.ScaleIndex.Count() - 7).listFormulaModels
                                    .Where(w => w.ChannelNo == "NO.07").FirstOrDefault();
                                if (FModel != null)
                                {
                                    NO_SetWeight_7 = decimal.Parse((double.Parse((FModel.SetValue * 1000).ToString())).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_7 = 0;
                                }
                            }
                            else { NO_SetWeight_7 = 0; }
                        }
                        else { NO_SetWeight_7 = 0; }
                    }
                    else
                    {
                        Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "07").FirstOrDefault();
                        if (device != null)
                        {
                            FpWeighing_7.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                                CommandCode.ReadD, device.IO_Address, 1);
                        }
                        NO_SetWeight_7 = 0;
                    }

                    OnPropertyChanged("NO_Metering_7");
                }
            }
            get { return _NO_Metering_7; }
        }

        /// <summary>
        /// 8号管称量状态
        /// </summary>
        private bool _NO_Metering_8 = false;
        /// <summary>
        /// Metering flag for tube 8, which uses "NO.08", device title "08" and element
        /// ScaleIndex.Count() minus 8. It has the same schedule-size check as tube 7.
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
                        if (SMicroScale.ScaleIndex.Count() > 7)
                        {
                            if (SMicroScale.qScaleSchedulingModels.Count >= SMicroScale.ScaleIndex.Count()- 3)
                            {
                                FormulaModel FModel = SMicroScale.qScaleSchedulingModels.ElementAt(SMicroScale.ScaleIndex.Count() - 8).listFormulaModels
                                    .Where(w => w.ChannelNo == "NO.08").FirstOrDefault();
                                if (FModel != null)
                                {
                                    NO_SetWeight_8 = decimal.Parse((double.Parse((FModel.SetValue * 1000).ToString())).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_8 = 0;
                                }
                            }
                            else { NO_SetWeight_8 = 0; }
                        }
                        else { NO_SetWeight_8 = 0; }
                    }
                    else
                    {
                        Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "08").FirstOrDefault();
                        if (device != null)
                        {
                            FpWeighing_8.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                                CommandCode.ReadD, device.IO_Address, 1);
                        }
                        NO_SetWeight_8 = 0;
                    }

                    OnPropertyChanged("NO_Metering_8");
                }
            }
            get { return _NO_Metering_8; }
        }

        /// <summary>
        /// 9号管称量状态
        /// </summary>
        private bool _NO_Metering_9 = false;
        /// <summary>
        /// Metering flag for tube 9, which uses "NO.09", device title "09" and element
        /// ScaleIndex.Count() minus 9.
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
                        if (SMicroScale.ScaleIndex.Count() > 8)
                        {
                            // For tubes 9 and 10 the schedule must hold at least
                            // ScaleIndex.Count() minus 4 entries. For example, 10 ScaleIndex
                            // entries with a schedule of 6 pass, and tube 9 then reads element 1.
                            if (SMicroScale.qScaleSchedulingModels.Count >= SMicroScale.ScaleIndex.Count() - 4)
                            {
                                FormulaModel FModel = SMicroScale.qScaleSchedulingModels.ElementAt(SMicroScale.ScaleIndex.Count() - 9).listFormulaModels
                                    .Where(w => w.ChannelNo == "NO.09").FirstOrDefault();
                                if (FModel != null)
                                {
                                    NO_SetWeight_9 = decimal.Parse((double.Parse((FModel.SetValue * 1000).ToString())).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_9 = 0;
                                }
                            }
                            else { NO_SetWeight_9 = 0; }
                        }
                        else { NO_SetWeight_9 = 0; }
                    }
                    else
                    {
                        Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "09").FirstOrDefault();
                        if (device != null)
                        {
                            FpWeighing_9.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                                CommandCode.ReadD, device.IO_Address, 1);
                        }
                        NO_SetWeight_9 = 0;
                    }

                    OnPropertyChanged("NO_Metering_9");
                }
            }
            get { return _NO_Metering_9; }
        }

        /// <summary>
        /// 10号管称量状态
        /// </summary>
        private bool _NO_Metering_10 = false;
        /// <summary>
        /// Metering flag for tube 10, which uses "NO.10", device title "10" and element
        /// ScaleIndex.Count() minus 10. It has the same schedule-size check as tube 9.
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
                        if (SMicroScale.ScaleIndex.Count() > 9)
                        {
                            if (SMicroScale.qScaleSchedulingModels.Count >= SMicroScale.ScaleIndex.Count() - 4)
                            {
                                FormulaModel FModel = SMicroScale.qScaleSchedulingModels.ElementAt(SMicroScale.ScaleIndex.Count() - 10).listFormulaModels
                                    .Where(w => w.ChannelNo == "NO.10").FirstOrDefault();
                                if (FModel != null)
                                {
                                    NO_SetWeight_10 = decimal.Parse((double.Parse((FModel.SetValue * 1000).ToString())).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_10 = 0;
                                }
                            }
                            else { NO_SetWeight_10 = 0; }
                        }
                        else { NO_SetWeight_10 = 0; }
                    }
                    else
                    {
                        Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "10").FirstOrDefault();
                        if (device != null)
                        {
                            FpWeighing_10.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                                CommandCode.ReadD, device.IO_Address, 1);
                        }
                        NO_SetWeight_10 = 0;
                    }

                    OnPropertyChanged("NO_Metering_10");
                }
            }
            get { return _NO_Metering_10; }
        }

        /// <summary>
        /// 11号管称量状态
        /// </summary>
        private bool _NO_Metering_11 = false;
        /// <summary>
        /// Metering flag for tube 11, which uses "NO.11", device title "11" and element
        /// ScaleIndex.Count() minus 11.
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
                        if (SMicroScale.ScaleIndex.Count() > 10)
                        {
                            // For tubes 11 and 12 the schedule must hold at least
                            // ScaleIndex.Count() minus 5 entries. For example, 12 ScaleIndex
                            // entries with a schedule of 7 pass, and tube 11 then reads element 1.
                            if (SMicroScale.qScaleSchedulingModels.Count >= SMicroScale.ScaleIndex.Count() - 5)
                            {
                                FormulaModel FModel = SMicroScale.qScaleSchedulingModels.ElementAt(SMicroScale.ScaleIndex.Count() - 11).listFormulaModels
                                    .Where(w => w.ChannelNo == "NO.11").FirstOrDefault();
                                if (FModel != null)
                                {
                                    NO_SetWeight_11 = decimal.Parse((double.Parse((FModel.SetValue * 1000).ToString())).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_11 = 0;
                                }
                            }
                            else { NO_SetWeight_11 = 0; }
                        }
                        else { NO_SetWeight_11 = 0; }
                    }
                    else
                    {
                        Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "11").FirstOrDefault();
                        if (device != null)
                        {
                            FpWeighing_11.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                                CommandCode.ReadD, device.IO_Address, 1);
                        }
                        NO_SetWeight_11 = 0;
                    }

                    OnPropertyChanged("NO_Metering_11");
                }
            }
            get { return _NO_Metering_11; }
        }

        /// <summary>
        /// 12号管称量状态
        /// </summary>
        private bool _NO_Metering_12 = false;
        /// <summary>
        /// Metering flag for tube 12, the last channel. It needs at least 12 ScaleIndex entries,
        /// and with exactly 12 it reads schedule element 0, the front of the schedule.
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
                        if (SMicroScale.ScaleIndex.Count() > 11)
                        {
                            if (SMicroScale.qScaleSchedulingModels.Count >= SMicroScale.ScaleIndex.Count() - 5)
                            {
                                FormulaModel FModel = SMicroScale.qScaleSchedulingModels.ElementAt(SMicroScale.ScaleIndex.Count() - 12).listFormulaModels
                                    .Where(w => w.ChannelNo == "NO.12").FirstOrDefault();
                                if (FModel != null)
                                {
                                    NO_SetWeight_12 = decimal.Parse((double.Parse((FModel.SetValue * 1000).ToString())).ToString());
                                }
                                else
                                {
                                    NO_SetWeight_12 = 0;
                                }
                            }
                            else { NO_SetWeight_12 = 0; }
                        }
                        else { NO_SetWeight_12 = 0; }
                    }
                    else
                    {
                        // Titles from "10" up have no leading zero, so the device configuration
                        // must use exactly these two-character titles for the matching reader to
                        // be used.
                        Device device = deviceService?.listGroups.Where(g => g.Name == "GetWeighing").ToList().FirstOrDefault()?.listDevices.Where(t => t.Title == "12").FirstOrDefault();
                        if (device != null)
                        {
                            FpWeighing_12.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo,
                                CommandCode.ReadD, device.IO_Address, 1);
                        }
                        NO_SetWeight_12 = 0;
                    }

                    OnPropertyChanged("NO_Metering_12");
                }
            }
            get { return _NO_Metering_12; }
        }


        #endregion

        /// <summary>
        /// 第1号料桶解锁状态
        /// </summary>
        private bool _BucketLocking_NO1 = true;
        /// <summary>
        /// Unlock state of bucket 1. Like the other eleven bucket flags, it starts as true and
        /// raises PropertyChanged only on a real change. Nothing in this class reads it.
        /// </summary>
        public bool BucketLocking_NO1
        {
            set
            {
                if (_BucketLocking_NO1 != value)
                {
                    _BucketLocking_NO1 = value;
                    OnPropertyChanged("BucketLocking_NO1");
                }
            }
            get { return _BucketLocking_NO1; }
        }


        /// <summary>
        /// 第2号料桶解锁状态
        /// </summary>
        private bool _BucketLocking_NO2 = true;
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
            get { return _BucketLocking_NO2; }
        }


        /// <summary>
        /// 第3号料桶解锁状态
        /// </summary>
        private bool _BucketLocking_NO3 = true;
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
            get { return _BucketLocking_NO3; }
        }

        /// <summary>
        /// 第4号料桶解锁状态
        /// </summary>
        private bool _BucketLocking_NO4 = true;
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
            get { return _BucketLocking_NO4; }
        }

        /// <summary>
        /// 第5号料桶解锁状态
        /// </summary>
        private bool _BucketLocking_NO5 = true;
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
            get { return _BucketLocking_NO5; }
        }

        /// <summary>
        /// 第6号料桶解锁状态
        /// </summary>
        private bool _BucketLocking_NO6 = true;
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
            get { return _BucketLocking_NO6; }
        }

        /// <summary>
        /// 第7号料桶解锁状态
        /// </summary>
        private bool _BucketLocking_NO7 = true;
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
            get { return _BucketLocking_NO7; }
        }

        /// <summary>
        /// 第8号料桶解锁状态
        /// </summary>
        private bool _BucketLocking_NO8 = true;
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
            get { return _BucketLocking_NO8; }
        }

        /// <summary>
        /// 第9号料桶解锁状态
        /// </summary>
        private bool _BucketLocking_NO9 = true;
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
            get { return _BucketLocking_NO9; }
        }

        /// <summary>
        /// 第10号料桶解锁状态
        /// </summary>
        private bool _BucketLocking_NO10 = true;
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
            get { return _BucketLocking_NO10; }
        }

        /// <summary>
        /// 第11号料桶解锁状态
        /// </summary>
        private bool _BucketLocking_NO11 = true;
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
            get { return _BucketLocking_NO11; }
        }

        /// <summary>
        /// 第12号料桶解锁状态
        /// </summary>
        private bool _BucketLocking_NO12 = true;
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
            get { return _BucketLocking_NO12; }
        }


        #region 桶数量
        /// <summary>
        /// 第1片区料桶数量
        /// </summary>
        private string _NO_BucketQty_1 = "0";
        /// <summary>
        /// Bucket count for area 1, kept as text and starting at "0". The change guard compares
        /// strings by ordinal equality, so "05" and "5" count as different values and both notify.
        /// </summary>
        public string NO_BucketQty_1
        {
            set
            {
                if (_NO_BucketQty_1 != value)
                {
                    _NO_BucketQty_1 = value;
                    OnPropertyChanged("NO_BucketQty_1");
                }
            }
            get { return _NO_BucketQty_1; }
        }

        /// <summary>
        /// 第2片区料桶数量
        /// </summary>
        private string _NO_BucketQty_2 = "0";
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
            get { return _NO_BucketQty_2; }
        }


        /// <summary>
        /// 第3片区料桶数量
        /// </summary>
        private string _NO_BucketQty_3 = "0";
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
            get { return _NO_BucketQty_3; }
        }

        /// <summary>
        /// 第4片区料桶数量
        /// </summary>
        private string _NO_BucketQty_4 = "0";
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
            get { return _NO_BucketQty_4; }
        }

        /// <summary>
        /// 第5片区料桶数量
        /// </summary>
        private string _NO_BucketQty_5 = "0";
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
            get { return _NO_BucketQty_5; }
        }


        /// <summary>
        /// 第6片区料桶数量
        /// </summary>
        private string _NO_BucketQty_6 = "0";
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
            get { return _NO_BucketQty_6; }
        }

        /// <summary>
        /// 第7片区料桶数量
        /// </summary>
        private string _NO_BucketQty_7 = "0";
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
            get { return _NO_BucketQty_7; }
        }

        /// <summary>
        /// 第8片区料桶数量
        /// </summary>
        private string _NO_BucketQty_8 = "0";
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
            get { return _NO_BucketQty_8; }
        }

        /// <summary>
        /// 第9片区料桶数量
        /// </summary>
        private string _NO_BucketQty_9 = "0";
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
            get { return _NO_BucketQty_9; }
        }

        /// <summary>
        /// 第10片区料桶数量
        /// </summary>
        private string _NO_BucketQty_10 = "0";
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
            get { return _NO_BucketQty_10; }
        }

        /// <summary>
        /// 第11片区料桶数量
        /// </summary>
        private string _NO_BucketQty_11 = "0";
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
            get { return _NO_BucketQty_11; }
        }

        /// <summary>
        /// 第12片区料桶数量
        /// </summary>
        private string _NO_BucketQty_12 = "0";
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
            get { return _NO_BucketQty_12; }
        }

        #endregion

        #region 称量设定值
        private decimal _NO_SetWeight_1;
        /// <summary>
        /// Target weight for tube 1, written by NO_Metering_1. It holds the thousandfold SetValue
        /// while metering and zero otherwise. The same guard means resetting an already-zero target
        /// raises nothing.
        /// </summary>
        public decimal NO_SetWeight_1
        {
            set
            {
                if (_NO_SetWeight_1 != value)
                {
                    _NO_SetWeight_1 = value;
                    OnPropertyChanged("NO_SetWeight_1");
                }
            }
            get { return _NO_SetWeight_1; }
        }

        private decimal _NO_SetWeight_2;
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
            get { return _NO_SetWeight_2; }
        }

        private decimal _NO_SetWeight_3;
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
            get { return _NO_SetWeight_3; }
        }

        private decimal _NO_SetWeight_4;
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
            get { return _NO_SetWeight_4; }
        }

        private decimal _NO_SetWeight_5;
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
            get { return _NO_SetWeight_5; }
        }

        private decimal _NO_SetWeight_6;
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
            get { return _NO_SetWeight_6; }
        }

        private decimal _NO_SetWeight_7;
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
            get { return _NO_SetWeight_7; }
        }

        private decimal _NO_SetWeight_8;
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
            get { return _NO_SetWeight_8; }
        }

        private decimal _NO_SetWeight_9;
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
            get { return _NO_SetWeight_9; }
        }

        private decimal _NO_SetWeight_10;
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
            get { return _NO_SetWeight_10; }
        }

        private decimal _NO_SetWeight_11;
        public decimal NO_SetWeight_11
        {
            set
            {
                if (_NO_SetWeight_11 != value)
                {
                    _NO_SetWeight_11 = value;
                    OnPropertyChanged("NO_SetWeight_11");
                }
            }
            get { return _NO_SetWeight_11; }
        }

        private decimal _NO_SetWeight_12;
        public decimal NO_SetWeight_12
        {
            set
            {
                if (_NO_SetWeight_12 != value)
                {
                    _NO_SetWeight_12 = value;
                    OnPropertyChanged("NO_SetWeight_12");
                }
            }
            get { return _NO_SetWeight_12; }
        }
        #endregion
        #region 报警 

        /// <summary>
        /// 料桶报警
        /// </summary>
        private bool _Alarm_NO_1 = false;
        /// <summary>
        /// Bucket alarm. Unlike the other alarms, it has no change guard: every assignment, even of
        /// the current value, raises PropertyChanged again, so bound views refresh on each write.
        /// </summary>
        public bool Alarm_NO_1
        {
            set
            {
                _Alarm_NO_1 = value;

                OnPropertyChanged("Alarm_NO_1");
            }
            get { return _Alarm_NO_1; }
        }

        /// <summary>
        /// 加料报警
        /// </summary>
        private bool _Alarm_NO_2 = false;
        /// <summary>
        /// Feeding alarm. This one and alarms 3 to 12 notify only when the flag actually flips.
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
            get { return _Alarm_NO_2; }
        }

        /// <summary>
        /// 溶解缸压力报警
        /// </summary>
        private bool _Alarm_NO_3 = false;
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
            get { return _Alarm_NO_3; }
        }

        /// <summary>
        /// 进料管溢出
        /// </summary>
        private bool _Alarm_NO_4 = false;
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
            get { return _Alarm_NO_4; }
        }

        /// <summary>
        /// 称量时间超限报警
        /// </summary>
        private bool _Alarm_NO_5 = false;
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
            get { return _Alarm_NO_5; }
        }

        /// <summary>
        /// 保险丝1报警
        /// </summary>
        private bool _Alarm_NO_6 = false;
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
            get { return _Alarm_NO_6; }
        }

        /// <summary>
        /// 保险丝2报警
        /// </summary>
        private bool _Alarm_NO_7 = false;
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
            get { return _Alarm_NO_7; }
        }

        /// <summary>
        /// 保险丝3报警
        /// </summary>
        private bool _Alarm_NO_8 = false;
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
            get { return _Alarm_NO_8; }
        }

        /// <summary>
        /// 保险丝4报警
        /// </summary>
        private bool _Alarm_NO_9 = false;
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
            get { return _Alarm_NO_9; }
        }

        /// <summary>
        /// 保险丝5报警
        /// </summary>
        private bool _Alarm_NO_10 = false;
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
            get { return _Alarm_NO_10; }
        }

        /// <summary>
        /// 保险丝6报警
        /// </summary>
        private bool _Alarm_NO_11 = false;
        public bool Alarm_NO_11
        {
            set
            {
                if (_Alarm_NO_11 != value)
                {
                    _Alarm_NO_11 = value;

                    OnPropertyChanged("Alarm_NO_11");
                }
            }
            get { return _Alarm_NO_11; }
        }

        /// <summary>
        /// 保险丝7报警
        /// </summary>
        private bool _Alarm_NO_12 = false;
        public bool Alarm_NO_12
        {
            set
            {
                if (_Alarm_NO_12 != value)
                {
                    _Alarm_NO_12 = value;

                    OnPropertyChanged("Alarm_NO_12");
                }
            }
            get { return _Alarm_NO_12; }
        }

        #endregion

        #region 报警编号
        /// <summary>
        /// 料桶报警编号
        /// </summary>
        private int _AlarmNum_NO_1 = 0;
        /// <summary>
        /// Bucket alarm number. Like Alarm_NO_1, it notifies on every assignment, including repeats
        /// of the current number, while AlarmNum_NO_2 to AlarmNum_NO_12 notify only on change.
        /// </summary>
        public int AlarmNum_NO_1
        {
            set
            {
                _AlarmNum_NO_1 = value;

                OnPropertyChanged("AlarmNum_NO_1");
            }
            get { return _AlarmNum_NO_1; }
        }

        /// <summary>
        /// 加料报警编号
        /// </summary>
        private int _AlarmNum_NO_2 = 0;
        /// <summary>
        /// Feeding alarm number, which notifies only when the number changes.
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
            get { return _AlarmNum_NO_2; }
        }

        /// <summary>
        /// 溶解缸压力报警编号
        /// </summary>
        private int _AlarmNum_NO_3 = 0;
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
            get { return _AlarmNum_NO_3; }
        }

        /// <summary>
        /// 进料管溢出编号
        /// </summary>
        private int _AlarmNum_NO_4 = 0;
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
            get { return _AlarmNum_NO_4; }
        }

        /// <summary>
        /// 称量时间超限报警编号
        /// </summary>
        private int _AlarmNum_NO_5 = 0;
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
            get { return _AlarmNum_NO_5; }
        }

        /// <summary>
        /// 保险丝1报警编号
        /// </summary>
        private int _AlarmNum_NO_6 = 0;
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
            get { return _AlarmNum_NO_6; }
        }

        /// <summary>
        /// 保险丝2报警
        /// </summary>
        private int _AlarmNum_NO_7 = 0;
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
            get { return _AlarmNum_NO_7; }
        }

        /// <summary>
        /// 保险丝3报警编号
        /// </summary>
        private int _AlarmNum_NO_8 = 0;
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
            get { return _AlarmNum_NO_8; }
        }

        /// <summary>
        /// 保险丝4报警编号
        /// </summary>
        private int _AlarmNum_NO_9 = 0;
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
            get { return _AlarmNum_NO_9; }
        }

        /// <summary>
        /// 保险丝5报警编号
        /// </summary>
        private int _AlarmNum_NO_10 = 0;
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
            get { return _AlarmNum_NO_10; }
        }

        /// <summary>
        /// 保险丝6报警编号
        /// </summary>
        private int _AlarmNum_NO_11 = 0;
        public int AlarmNum_NO_11
        {
            set
            {
                if (_AlarmNum_NO_11 != value)
                {
                    _AlarmNum_NO_11 = value;

                    OnPropertyChanged("AlarmNum_NO_11");
                }
            }
            get { return _AlarmNum_NO_11; }
        }

        /// <summary>
        /// 保险丝7报警编号
        /// </summary>
        private int _AlarmNum_NO_12 = 0;
        public int AlarmNum_NO_12
        {
            set
            {
                if (_AlarmNum_NO_12 != value)
                {
                    _AlarmNum_NO_12 = value;

                    OnPropertyChanged("AlarmNum_NO_12");
                }
            }
            get { return _AlarmNum_NO_12; }
        }

     

        #endregion

        #region 读取数据
        /// <summary>
        /// Shared completion handler for all readers. Each key in the returned dictionary names a
        /// register. Twelve known keys, two apart from "DD02300" to "DD02322", map to tubes 1 to
        /// 12, and any other key is skipped. Each decoded value goes to WeighingComplete together
        /// with the schedule index taken from the same position of SMicroScale.ScaleIndex.
        /// </summary>
        private void FpWeighing_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Any failure while decoding, for example register text the parse cannot read, is
            // logged as an error. The remaining keys in the same dictionary are then not
            // processed.
            try
            {
                // Divisor for the raw register value. When the meter is set to 3 digits, the value
                // is used as is; otherwise it is divided by 10. For example, a raw 12345 becomes
                // 12345 or 1234.5.
                int i = global::Common.Mtd.MeterDigits == 3 ? 1 : 10;
                // Results are discarded outside automatic mode. The check comes before the
                // dictionary is touched, so a reading that arrives in manual mode does not update
                // the schedule, write a record or refresh the queue.
                if (!SRealTimeValue.AutoManualNotify.AutoModel)
                    return;
                // An empty result does nothing, and in particular UpdateQueue is not called.
                if (pointValue.Keys.Count > 0)
                {
                    decimal value = 0.000M;
                    // Keys are handled one by one, so a reply carrying several registers updates
                    // several tubes in a single pass, each with its own WeighingComplete call.
                    foreach (string key in pointValue.Keys)
                    {
                        #region 读取数据
                        // Key-to-tube mapping: each tube occupies two register positions. Tube N's
                        // key is 2300 plus 2 times (N minus 1), so tube 4 is "DD02306". Keys must
                        // match this text exactly.
                        switch (key)
                        {
                            case "DD02300"://1号管称量值
                                // A tube is handled only if ScaleIndex has an entry at its
                                // position, here index 0. Otherwise the reading is dropped without
                                // notice.
                                if (SMicroScale.ScaleIndex.Count() > 0)
                                {
                                    // The register text goes through Convert16To10, and the result
                                    // is formatted and parsed back as a decimal before the digit
                                    // divisor is applied. For example, a conversion result of 2500
                                    // with a non-3-digit meter gives 250.0.
                                    value = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i;
                                    // Tube 1's reading is applied to the schedule entry whose
                                    // index is stored first in ScaleIndex. The metering setter, by
                                    // contrast, chose its entry by counting back from the end of
                                    // the list.
                                    WeighingComplete(1, SMicroScale.ScaleIndex[0], "NO.01", value);
                                }
                                break;
                            case "DD02302"://2号管称量值
                                if (SMicroScale.ScaleIndex.Count() > 1)
                                {
                                    value = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i;
                                    WeighingComplete(2, SMicroScale.ScaleIndex[1], "NO.02", value);
                                }
                                break;
                            case "DD02304"://3号管称量值
                                if (SMicroScale.ScaleIndex.Count() > 2)
                                {
                                    value = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i;
                                    WeighingComplete(3, SMicroScale.ScaleIndex[2], "NO.03", value);
                                }
                                break;
                            case "DD02306"://4号管称量值
                                if (SMicroScale.ScaleIndex.Count() > 3)
                                {
                                    value = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i;
                                    WeighingComplete(4, SMicroScale.ScaleIndex[3], "NO.04", value);
                                }
                                break;
                            case "DD02308"://5号管称量值
                                if (SMicroScale.ScaleIndex.Count() > 4)
                                {
                                    value = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i;
                                    WeighingComplete(5, SMicroScale.ScaleIndex[4], "NO.05", value);
                                }
                                break;
                            case "DD02310"://6号管称量值
                                if (SMicroScale.ScaleIndex.Count() > 5)
                                {
                                    value = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i;
                                    WeighingComplete(6, SMicroScale.ScaleIndex[5], "NO.06", value);
                                }
                                break;
                            case "DD02312"://7号管称量值
                                if (SMicroScale.ScaleIndex.Count() > 6)
                                {
                                    value = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i;
                                    WeighingComplete(7, SMicroScale.ScaleIndex[6], "NO.07", value);
                                }
                                break;
                            case "DD02314"://8号管称量值
                                if (SMicroScale.ScaleIndex.Count() > 7)
                                {
                                    value = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i;
                                    WeighingComplete(8, SMicroScale.ScaleIndex[7], "NO.08", value);
                                }
                                break;
                            case "DD02316"://9号管称量值
                                if (SMicroScale.ScaleIndex.Count() > 8)
                                {
                                    value = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i;
                                    WeighingComplete(9, SMicroScale.ScaleIndex[8], "NO.09", value);
                                }
                                break;
                            case "DD02318"://10号管称量值
                                if (SMicroScale.ScaleIndex.Count() > 9)
                                {
                                    value = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i;
                                    WeighingComplete(10, SMicroScale.ScaleIndex[9], "NO.10", value);
                                }
                                break;
                            case "DD02320"://11号管称量值
                                if (SMicroScale.ScaleIndex.Count() > 10)
                                {
                                    value = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i;
                                    WeighingComplete(11, SMicroScale.ScaleIndex[10], "NO.11", value);
                                }
                                break;
                            case "DD02322"://12号管称量值
                                if (SMicroScale.ScaleIndex.Count() > 11)
                                {
                                    value = decimal.Parse(global::Common.Function.GetIns().Convert16To10(pointValue[key]).ToString()) / i;
                                    // The last tube uses ScaleIndex[11], so ScaleIndex needs at
                                    // least twelve entries before tube 12 readings are applied.
                                    WeighingComplete(12, SMicroScale.ScaleIndex[11], "NO.12", value);
                                }
                                break;
                        }
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                //写错误日志
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 实时称量完成
        /// </summary>
        private void WeighingComplete(int ChannelNo_Sort, int indexScale, string strChannelNo, decimal WeighingValue)
        {
            // Applies one tube reading to one schedule entry. Unknown channels are added to the
            // formula list without a database write. Known channels are updated in place and then
            // recorded in the database. UpdateQueue runs afterwards whenever no exception escapes.
            try
            {
                // Guards the element access. When indexScale is at or past the end of the
                // schedule, the reading is ignored, but UpdateQueue still runs below.
                if (SMicroScale.qScaleSchedulingModels.Count > indexScale)
                {
                    //读取配方
                    if (SMicroScale.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels == null)
                    {
                        // A schedule entry with no formula list gets an empty one, so the lookup
                        // and the add below can proceed.
                        SMicroScale.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels = new List<FormulaModel>();
                    }

                    //判断配方中是否已经存在此料仓码
                    FormulaModel formulaModel = SMicroScale.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.Where(w => w.ChannelNo == strChannelNo).FirstOrDefault();
                    // First reading for a channel that is not yet in the formula: a new row
                    // carries only the channel text, its sort number and the value. It is not
                    // written to the database, because there is no material number to record.
                    if (formulaModel == null)
                    {
                        //添加配方
                        SMicroScale.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.Add
                          (new FormulaModel { ChannelNo = strChannelNo, ChannelNo_Sort = ChannelNo_Sort, WeighingValue = WeighingValue });
                    }
                    else
                    {
                        //赋值配方
                        SMicroScale.qScaleSchedulingModels.ElementAt(indexScale).listFormulaModels.ForEach(wv =>
                        {
                            // Every row with this channel text gets the new value, not just the
                            // first, so duplicate rows stay in step.
                            if (wv.ChannelNo == strChannelNo) wv.WeighingValue = WeighingValue;
                        });

                        // A database failure is logged at Normal level and swallowed, so the
                        // in-memory update above stands and UpdateQueue is still called.
                        try
                        {
                            //写称量数到数据库
                            WeighingRecordModel wModel = new WeighingRecordModel();
                            // The work order and batch are read from the same schedule entry at
                            // the moment of writing, so the record reflects whichever batch is
                            // current when the reading arrives.
                            wModel.WorkOrderNo = SMicroScale.qScaleSchedulingModels.ElementAt(indexScale).WorkOrderNo;
                            wModel.Batch = SMicroScale.qScaleSchedulingModels.ElementAt(indexScale).CurrentBatch;

                            // The channel and material come from the first matching formula row
                            // found before the update.
                            wModel.ChannelNo = formulaModel.ChannelNo;
                            wModel.MaterialNo = formulaModel.MaterialNo;

                            // Stored value is the reading divided by 1000, mirroring the
                            // times-1000 applied to SetValue when the target was loaded. For
                            // example, a reading of 1250 is stored as 1.25.
                            wModel.WeighingValue = WeighingValue / 1000;
                            bWeighingRecord.AddRealTimeWeighingRecord(wModel);
                            
                        }
                        catch (Exception ex)
                        {
                            //写错误日志
                            global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Normal);
                        }
                    }
                }
                // Runs after both the add and the update paths, and also when indexScale was out
                // of range. It is skipped only if an exception occurred earlier in this method.
                SMicroScale.UpdateQueue();
            }
            catch (Exception ex)
            {
                //写错误日志
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }


        #endregion

        /// <summary>
        /// Bucket check code. It starts empty and raises PropertyChanged only when the text changes
        /// by ordinal comparison. Nothing in this class reads or sets it.
        /// </summary>
        private string _CorrectBarcode = "";
        /// <summary>
        /// 料桶校验码
        /// </summary>
        public string CorrectBarcode
        {
            set
            {
                if (_CorrectBarcode != value)
                {
                    _CorrectBarcode = value;
                    OnPropertyChanged("CorrectBarcode");
                }
            }
            get { return _CorrectBarcode; }
        }


    }
}
