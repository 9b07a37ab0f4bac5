using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using System.ComponentModel;

using System.Runtime.CompilerServices;

using AutoScale.Business.StationUI;

using AutoScale.Business.Common;
using AutoScale.BLL.Forms;
using AutoScale.Model;
using SystemClass = AutoScale.Business.Common.SystemClass;


namespace AutoScale.Business.PropertyUI
{
    public partial class AlarmNotify_2412 : INotifyPropertyChanged
    {

        #region 液压站油缸压力不足

        /// <summary>
        /// 液压站油缸压力不足
        /// </summary>
        public Boolean LiquidStressShortage
        {
            get
            {
                return _LiquidStressShortage;
            }
            set
            {
                // Side effects run only on a real change of value. A poller that writes true on
                // every cycle therefore adds the alarm text and calls AlarmMassage once per
                // false-to-true edge, not once per write.
                if (this._LiquidStressShortage != value)
                {
                    // On a rising edge AlarmMassage receives type 0, the resource key as the code,
                    // entry index 0, an empty channel and sort 1. The alarm is therefore recorded
                    // against whatever entry is first in the scheduling collection at that moment.
                    if (value)
                    {
                        // The dictionary key is the property name and the value is the display
                        // text. The ContainsKey check means Add never receives a key that is
                        // already present, for example one placed by other code.
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("LiquidStressShortage") == false)
                        {
                            // FindResource throws when AG120 cannot be found in the application's
                            // resources. Because the backing field is written only at the end,
                            // such a throw leaves the old false value in place, and the next write
                            // of true runs this whole branch again.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("LiquidStressShortage", Application.Current.FindResource("AG120").ToString());
                        }
                        // ImportantMassage is set to an empty string in both branches, so any text
                        // held there does not outlast a change to ImportantAlarm.
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    
                    //报警数据入库

                     AlarmMassage(0, "AG120", 0, "", 1);

                    }
                    else
                    {
                        // The falling edge removes only the display entry. The in-memory record
                        // and the code set kept by AlarmMassage stay as they are, so raising AG120
                        // again on the same scheduling entry writes no second database row.
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("LiquidStressShortage") == true)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("LiquidStressShortage");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";

                    }

                    // The field is stored after the side effects and before the notification, so
                    // PropertyChanged handlers already see ImportantAlarm updated.
                    this._LiquidStressShortage = value;
                    this.OnPropertyChanged("LiquidStressShortage");
                }
            }

        }

        #endregion

        #region 推杆气缸伸出超时

        /// <summary>
        /// 推杆气缸伸出超时
        /// </summary>
        public Boolean PushExtendTimeOut
        {
            get
            {
                return _PushExtendTimeOut;
            }
            set
            {
                if (this._PushExtendTimeOut != value)
                {
                    if (value)
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("PushExtendTimeOut") == false)
                        {
                            // Suppose AG120 was raised first on the same scheduling entry. AG133
                            // then finds the type-0 record already present, so AlarmMassage adds
                            // no second record but still writes one row, because AG133 is new to
                            // that entry's code set.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("PushExtendTimeOut", Application.Current.FindResource("AG133").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    
                    //报警数据入库

                     AlarmMassage(0, "AG133", 0, "", 1);

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("PushExtendTimeOut") == true)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("PushExtendTimeOut");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";

                    }

                    this._PushExtendTimeOut = value;
                    this.OnPropertyChanged("PushExtendTimeOut");
                }
            }

        }

        #endregion

        #region 推杆气缸缩回超时

        /// <summary>
        /// 推杆气缸缩回超时
        /// </summary>
        public Boolean PushRetractTimeOut
        {
            get
            {
                return _PushRetractTimeOut;
            }
            set
            {
                // Extend and retract timeouts use separate dictionary keys, so both can be listed
                // at once, and clearing one leaves the other in ImportantAlarm.
                if (this._PushRetractTimeOut != value)
                {
                    if (value)
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("PushRetractTimeOut") == false)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("PushRetractTimeOut", Application.Current.FindResource("AG134").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    
                    //报警数据入库

                     AlarmMassage(0, "AG134", 0, "", 1);

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("PushRetractTimeOut") == true)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("PushRetractTimeOut");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";

                    }

                    this._PushRetractTimeOut = value;
                    this.OnPropertyChanged("PushRetractTimeOut");
                }
            }

        }

        #endregion

        #region 链式输送机运行超时

        /// <summary>
        /// 链式输送机运行超时
        /// </summary>
        public Boolean ChainRunningTimeOut
        {
            get
            {
                return _ChainRunningTimeOut;
            }
            set
            {
                if (this._ChainRunningTimeOut != value)
                {
                    // Because AlarmMassage is handed index 0, AG135 is charged to the entry that
                    // is first at the moment of the rising edge. If the first entry changes later,
                    // only a new edge records against the new one.
                    if (value)
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("ChainRunningTimeOut") == false)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("ChainRunningTimeOut", Application.Current.FindResource("AG135").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    
                    //报警数据入库

                     AlarmMassage(0, "AG135", 0, "", 1);

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("ChainRunningTimeOut") == true)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("ChainRunningTimeOut");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";

                    }

                    this._ChainRunningTimeOut = value;
                    this.OnPropertyChanged("ChainRunningTimeOut");
                }
            }

        }

        #endregion

        #region 入桶确认超时

        /// <summary>
        /// 入桶确认超时
        /// </summary>
        public Boolean IntoBucketTimeOut
        {
            get
            {
                return _IntoBucketTimeOut;
            }
            set
            {
                if (this._IntoBucketTimeOut != value)
                {
                    if (value)
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("IntoBucketTimeOut") == false)
                        {
                            // The display text is read once, when the key is added. A later change
                            // to the AG136 resource does not alter the text held under
                            // IntoBucketTimeOut until the alarm is cleared and raised again.
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("IntoBucketTimeOut", Application.Current.FindResource("AG136").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    
                    //报警数据入库

                     AlarmMassage(0, "AG136", 0, "", 1);

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("IntoBucketTimeOut") == true)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("IntoBucketTimeOut");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";

                    }

                    this._IntoBucketTimeOut = value;
                    this.OnPropertyChanged("IntoBucketTimeOut");
                }
            }

        }

        #endregion

        #region 排查推杆气缸等异常

        /// <summary>
        /// 排查推杆气缸等异常
        /// </summary>
        public Boolean TroubleshootingPushRodCylinder
        {
            get
            {
                return _TroubleshootingPushRodCylinder;
            }
            set
            {
                if (this._TroubleshootingPushRodCylinder != value)
                {
                    if (value)
                    {
                        // AG114 goes through the same type-0, empty-channel path in AlarmMassage
                        // as every other flag here, so it shares the single in-memory record on
                        // the entry and differs only by its code in the code set.
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("TroubleshootingPushRodCylinder") == false)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("TroubleshootingPushRodCylinder", Application.Current.FindResource("AG114").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    
                    //报警数据入库

                     AlarmMassage(0, "AG114", 0, "", 1);

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("TroubleshootingPushRodCylinder") == true)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("TroubleshootingPushRodCylinder");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";

                    }

                    this._TroubleshootingPushRodCylinder = value;
                    this.OnPropertyChanged("TroubleshootingPushRodCylinder");
                }
            }

        }

        #endregion

        #region 称量计量料筒超时1

        /// <summary>
        /// 称量计量料筒超时1
        /// </summary>
        public Boolean StableTimeOut_1
        {
            get
            {
                return _StableTimeOut_1;
            }
            set
            {
                if (this._StableTimeOut_1 != value)
                {
                    if (value)
                    {
                        // The twelve StableTimeOut properties map number n to key StableTimeOut_n
                        // and a resource numbered to match, for example 1 to AF001 and 12 to
                        // AF012. Each needs its own backing field, key literal and resource entry.
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_1") == false)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("StableTimeOut_1", Application.Current.FindResource("AF001").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    
                    //报警数据入库

                     AlarmMassage(0, "AF001", 0, "", 1);

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_1") == true)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_1");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";

                    }

                    this._StableTimeOut_1 = value;
                    this.OnPropertyChanged("StableTimeOut_1");
                }
            }

        }

        #endregion

        #region 称量计量料筒超时2

        /// <summary>
        /// 称量计量料筒超时2
        /// </summary>
        public Boolean StableTimeOut_2
        {
            get
            {
                return _StableTimeOut_2;
            }
            set
            {
                // Each numbered flag has its own dictionary key. Two stable timeouts raised
                // together therefore appear as two ImportantAlarm entries, while AlarmMassage
                // counts them as one record with two codes and two rows.
                if (this._StableTimeOut_2 != value)
                {
                    if (value)
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_2") == false)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("StableTimeOut_2", Application.Current.FindResource("AF002").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    
                    //报警数据入库

                     AlarmMassage(0, "AF002", 0, "", 1);

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_2") == true)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_2");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";

                    }

                    this._StableTimeOut_2 = value;
                    this.OnPropertyChanged("StableTimeOut_2");
                }
            }

        }

        #endregion

        #region 称量计量料筒超时3

        /// <summary>
        /// 称量计量料筒超时3
        /// </summary>
        public Boolean StableTimeOut_3
        {
            get
            {
                return _StableTimeOut_3;
            }
            set
            {
                // Writing the current value again does nothing. If other code removes the
                // StableTimeOut_3 key while the flag is true, the key stays absent until the flag
                // goes false and then true again.
                if (this._StableTimeOut_3 != value)
                {
                    if (value)
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_3") == false)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("StableTimeOut_3", Application.Current.FindResource("AF003").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    
                    //报警数据入库

                     AlarmMassage(0, "AF003", 0, "", 1);

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_3") == true)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_3");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";

                    }

                    this._StableTimeOut_3 = value;
                    this.OnPropertyChanged("StableTimeOut_3");
                }
            }

        }

        #endregion

        #region 称量计量料筒超时4

        /// <summary>
        /// 称量计量料筒超时4
        /// </summary>
        public Boolean StableTimeOut_4
        {
            get
            {
                return _StableTimeOut_4;
            }
            set
            {
                // If the scheduling collection is empty at the rising edge, AF004 still appears in
                // ImportantAlarm but no record or row is made. None follows later unless the flag
                // falls and rises again while an entry exists.
                if (this._StableTimeOut_4 != value)
                {
                    if (value)
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_4") == false)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("StableTimeOut_4", Application.Current.FindResource("AF004").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    
                    //报警数据入库

                     AlarmMassage(0, "AF004", 0, "", 1);

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_4") == true)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_4");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";

                    }

                    this._StableTimeOut_4 = value;
                    this.OnPropertyChanged("StableTimeOut_4");
                }
            }

        }

        #endregion

        #region 称量计量料筒超时5

        /// <summary>
        /// 称量计量料筒超时5
        /// </summary>
        public Boolean StableTimeOut_5
        {
            get
            {
                return _StableTimeOut_5;
            }
            set
            {
                if (this._StableTimeOut_5 != value)
                {
                    if (value)
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_5") == false)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("StableTimeOut_5", Application.Current.FindResource("AF005").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    
                    //报警数据入库

                     AlarmMassage(0, "AF005", 0, "", 1);

                    }
                    else
                    {
                        // Because of this guard, the false branch does nothing to the dictionary
                        // when the key is already gone.
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_5") == true)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_5");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";

                    }

                    this._StableTimeOut_5 = value;
                    this.OnPropertyChanged("StableTimeOut_5");
                }
            }

        }

        #endregion

        #region 称量计量料筒超时6

        /// <summary>
        /// 称量计量料筒超时6
        /// </summary>
        public Boolean StableTimeOut_6
        {
            get
            {
                return _StableTimeOut_6;
            }
            set
            {
                if (this._StableTimeOut_6 != value)
                {
                    // AlarmMassage catches and logs its own failures, so a database error for
                    // AF006 does not stop the backing field from being stored. Only a throw from
                    // FindResource or from the dictionary does.
                    if (value)
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_6") == false)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("StableTimeOut_6", Application.Current.FindResource("AF006").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    
                    //报警数据入库

                     AlarmMassage(0, "AF006", 0, "", 1);

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_6") == true)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_6");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";

                    }

                    this._StableTimeOut_6 = value;
                    this.OnPropertyChanged("StableTimeOut_6");
                }
            }

        }

        #endregion

        #region 称量计量料筒超时7

        /// <summary>
        /// 称量计量料筒超时7
        /// </summary>
        public Boolean StableTimeOut_7
        {
            get
            {
                return _StableTimeOut_7;
            }
            set
            {
                // Take the sequence true, false, true on the same entry. It shows the alarm twice
                // in ImportantAlarm, but the second AlarmMassage call finds AF007 already in the
                // code set and the type-0 record present, so the database keeps one row.
                if (this._StableTimeOut_7 != value)
                {
                    if (value)
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_7") == false)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("StableTimeOut_7", Application.Current.FindResource("AF007").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    
                    //报警数据入库

                     AlarmMassage(0, "AF007", 0, "", 1);

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_7") == true)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_7");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";

                    }

                    this._StableTimeOut_7 = value;
                    this.OnPropertyChanged("StableTimeOut_7");
                }
            }

        }

        #endregion

        #region 称量计量料筒超时8

        /// <summary>
        /// 称量计量料筒超时8
        /// </summary>
        public Boolean StableTimeOut_8
        {
            get
            {
                return _StableTimeOut_8;
            }
            set
            {
                // The code set belongs to the alarm list object of the entry. Once another entry
                // with its own list is first, AF008 counts as new and is written again for that
                // entry.
                if (this._StableTimeOut_8 != value)
                {
                    if (value)
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_8") == false)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("StableTimeOut_8", Application.Current.FindResource("AF008").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    
                    //报警数据入库

                     AlarmMassage(0, "AF008", 0, "", 1);

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_8") == true)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_8");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";

                    }

                    this._StableTimeOut_8 = value;
                    this.OnPropertyChanged("StableTimeOut_8");
                }
            }

        }

        #endregion

        #region 称量计量料筒超时9

        /// <summary>
        /// 称量计量料筒超时9
        /// </summary>
        public Boolean StableTimeOut_9
        {
            get
            {
                return _StableTimeOut_9;
            }
            set
            {
                if (this._StableTimeOut_9 != value)
                {
                    // AlarmMassage filters AlarmType 3 on channel NO.01, but these setters pass 0
                    // and an empty channel. That filter therefore never applies to AF009 or to any
                    // other code raised here.
                    if (value)
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_9") == false)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("StableTimeOut_9", Application.Current.FindResource("AF009").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    
                    //报警数据入库

                     AlarmMassage(0, "AF009", 0, "", 1);

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_9") == true)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_9");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";

                    }

                    this._StableTimeOut_9 = value;
                    this.OnPropertyChanged("StableTimeOut_9");
                }
            }

        }

        #endregion

        #region 称量计量料筒超时10

        /// <summary>
        /// 称量计量料筒超时10
        /// </summary>
        public Boolean StableTimeOut_10
        {
            get
            {
                return _StableTimeOut_10;
            }
            set
            {
                // The property name is typed by hand five times: in two ContainsKey calls, in Add,
                // in Remove and in OnPropertyChanged. Renaming the property means updating all
                // five literals.
                if (this._StableTimeOut_10 != value)
                {
                    if (value)
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_10") == false)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("StableTimeOut_10", Application.Current.FindResource("AF010").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    
                    //报警数据入库

                     AlarmMassage(0, "AF010", 0, "", 1);

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_10") == true)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_10");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";

                    }

                    this._StableTimeOut_10 = value;
                    this.OnPropertyChanged("StableTimeOut_10");
                }
            }

        }

        #endregion

        #region 称量计量料筒超时11

        /// <summary>
        /// 称量计量料筒超时11
        /// </summary>
        public Boolean StableTimeOut_11
        {
            get
            {
                return _StableTimeOut_11;
            }
            set
            {
                if (this._StableTimeOut_11 != value)
                {
                    if (value)
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_11") == false)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("StableTimeOut_11", Application.Current.FindResource("AF011").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    
                    //报警数据入库

                     AlarmMassage(0, "AF011", 0, "", 1);

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_11") == true)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_11");
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";

                    }

                    // A getter sees the new true value only after AlarmMassage has returned,
                    // because the field is written after that call.
                    this._StableTimeOut_11 = value;
                    this.OnPropertyChanged("StableTimeOut_11");
                }
            }

        }

        #endregion

        #region 称量计量料筒超时12

        /// <summary>
        /// 称量计量料筒超时12
        /// </summary>
        public Boolean StableTimeOut_12
        {
            get
            {
                return _StableTimeOut_12;
            }
            set
            {
                if (this._StableTimeOut_12 != value)
                {
                    if (value)
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_12") == false)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Add("StableTimeOut_12", Application.Current.FindResource("AF012").ToString());
                        }
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";
                    
                    //报警数据入库

                     AlarmMassage(0, "AF012", 0, "", 1);

                    }
                    else
                    {
                        if (SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.ContainsKey("StableTimeOut_12") == true)
                        {
                            SystemClass.RealTimeValue_2412.MachineAlarm.ImportantAlarm.Remove("StableTimeOut_12");
                        }
                        // Clearing StableTimeOut_12 does not take AF012 out of the code set, so
                        // that set only grows for as long as its list object lives.
                        SystemClass.RealTimeValue_2412.MachineAlarm.ImportantMassage = "";

                    }

                    this._StableTimeOut_12 = value;
                    this.OnPropertyChanged("StableTimeOut_12");
                }
            }

        }

        #endregion
         

        // Alarm codes already written for each scheduling entry's alarm list.
        private readonly ConditionalWeakTable<object, HashSet<string>> alarmCodesByList = new ConditionalWeakTable<object, HashSet<string>>();

        /// <summary>
        /// Records an alarm against the scheduling entry at position indexScale, at most once per
        /// (ChannelNo, AlarmType) pair for that entry. If the queue holds indexScale entries or
        /// fewer, nothing is recorded and no error is raised. Every alarm setter in this class
        /// passes type 0, scale 0, an empty channel and sort 1, so they share one in-memory record,
        /// while each distinct alarm code is still written to the database once for the entry.
        /// </summary>
        private void AlarmMassage(int AlarmType,string AlarmCode,int indexScale,string strChannelNo,int ChannelNoSort)
        {
            // The whole body sits inside this try. A failure while reading the scheduling
            // collection, in ElementAt or in the list query is logged under LogType.Sys and
            // swallowed, so the setters here never receive an exception from this method.
            try
            {
                // Count must exceed indexScale for ElementAt to be in range; with indexScale 0
                // this just means the collection is not empty, and on Count 0 nothing is recorded
                // or kept for later. In the filtered case below, AlarmType 3 on channel NO.01, no
                // record is ever added. The lookup then keeps returning null, and every call for
                // that case writes another row.
                if (StationUI.MicroScale_2412.qScaleSchedulingModels.Count>indexScale)
                {
                    // A null list is replaced with a new empty one. Because alarmCodesByList is
                    // keyed by list object, the new list starts with an empty code set.
                    if (StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels == null)
                    {
                        StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels = new List<AlarmInformationModel>();
                    }
                    //查询对应通道号对应的报警记录
                    AlarmInformationModel alarmInformationModel = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels.Where(w => w.ChannelNo == strChannelNo && w.AlarmType == AlarmType).FirstOrDefault();
                    // GetOrCreateValue ties one HashSet to this exact list object, matched by
                    // reference, and the table does not keep the list alive. HashSet.Add returns
                    // true only the first time a code is seen, and the code is marked before any
                    // write. Trace with an empty list: AG120 finds no record and is new, so record
                    // {0, "", 1} is added and a row is written. AG133 then finds that record but
                    // is new, so only a row is written. AG120 again finds the record and is not
                    // new, so nothing happens.
                    bool isNewCode = alarmCodesByList.GetOrCreateValue(StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels).Add(AlarmCode);
                    //如果无相应记录
                    if (alarmInformationModel==null || isNewCode)
                    {
                        //临时过滤
                        if ((AlarmType==3&&strChannelNo=="NO.01") || alarmInformationModel!=null)
                        {
                            
                        }
                        else
                        {
                            //加入报警记录
                            StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(indexScale).listAlarmInformationModels.Add(new AlarmInformationModel
                            {
                                AlarmType = AlarmType,
                                ChannelNo = strChannelNo,
                                ChannelNo_Sort = ChannelNoSort
                            });
                        }

                        //报警数据入库
                        try
                        {
                            // The database write happens only when no matching record existed or
                            // the alarm code is new for this entry, so repeated rising edges of any
                            // setter do not add more rows while the in-memory record stays. Note the fields are swapped by meaning: the
                            // numeric AlarmType goes into AlarmCode and the resource key goes into
                            // AlarmMsg. Work order and batch are read from the same queue entry
                            // the record was attached to.
                            new B_Alarm().AddAlarm(new AlarmModel
                            {
                                AlarmCode = AlarmType.ToString(),
                                AlarmMsg = AlarmCode,
                                AlarmNote = "",
                                WorkOrderNo = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(indexScale).WorkOrderNo,
                                Batch = StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(indexScale).CurrentBatch
                            });
                        }
                        catch (Exception ex)
                        {
                            // A failed AddAlarm is logged as LogType.ProdEx and leaves both the
                            // record and the code set as they were. While that record stays, the
                            // same code is not tried again for this entry.
                            global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.ProdEx);
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                // This catch covers the collection and list handling above. Changes made before
                // the failure, such as a newly created list, are kept.
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Sys);
            }
        }


        /// <summary>
        /// Works on the last entry of qScaleSchedulingModels, taken as Count - 1, rather than on
        /// entry 0 as the alarm setters do. It also works on the first item of
        /// listWorkCommandModels.
        /// </summary>
        private void FristBarrelWeightCheckingOverproof()
        {
            // Any exception, including one from UpdateQueue, is logged under LogType.Sys and
            // swallowed. Whatever changes were already made to the entry and the work command stay
            // in place.
            try
            {
                // Nothing happens when the collection is empty. Otherwise the last entry gets
                // CurrentBatch 0 and isWeighing false before anything else is checked.
                if (StationUI.MicroScale_2412.qScaleSchedulingModels.Count>0)
                {
                    //设置为不用称
                    StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.qScaleSchedulingModels.Count-1).CurrentBatch = 0;
                    // CurrentBatch 0 and isWeighing false are set even when listWorkCommandModels
                    // is empty; an empty list only skips the batch deduction.
                    StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.qScaleSchedulingModels.Count - 1).isWeighing = false;

                    //称量计量料筒计量完成，清平台上料斗,并扣除批次(生成入桶工单要减去一个批次)
                    if (StationUI.MicroScale_2412.listWorkCommandModels.Count>0)
                    {
                        // This test must come before the write below that sets isEmptyBarrel to
                        // true, because that order limits the deduction to once per entry. Trace:
                        // with work command CurrentBatch 5 and isEmptyBarrel false, the batch
                        // becomes 4 and the barrel is flagged as failed. A second call while the
                        // same entry is still last finds isEmptyBarrel true and leaves the batch
                        // at 4.
                        if (StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.qScaleSchedulingModels.Count - 1).isEmptyBarrel == false)
                        {
                            // The deduction always goes to listWorkCommandModels[0], whichever
                            // entry is last, and ISFailureBarrel is set to true in the same step.
                            // Neither value is restored here.
                            StationUI.MicroScale_2412.listWorkCommandModels[0].CurrentBatch--;
                            //入桶时判断是否超重.超重则报废
                            StationUI.MicroScale_2412.listWorkCommandModels[0].ISFailureBarrel = true;
                        }
                    }
                    
                    // The entry is marked empty in every non-empty case, including when no work
                    // command exists. A later call made after a work command is added therefore
                    // never deducts for this entry.
                    StationUI.MicroScale_2412.qScaleSchedulingModels.ElementAt(StationUI.MicroScale_2412.qScaleSchedulingModels.Count - 1).isEmptyBarrel = true;
                    //从队列中移除料
                    StationUI.MicroScale_2412.UpdateQueue();

                }
            }
            catch (Exception ex)
            {
                // Failures here are logged under the Sys category, the same one used by the outer
                // catch of AlarmMassage.
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Sys);
            }
        }

    }
}
