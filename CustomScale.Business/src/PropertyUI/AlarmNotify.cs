/*
 * Collects on/off changes from 48 bucket, 24 scale and 2 machine alarm objects into one table of
 * active alarms, and turns that table into one comma-separated display string. The constructor
 * creates each child alarm with its number and wires its AlarmChange event to one of three
 * handlers, one for each kind of unit. Each handler derives a table key, an alarm number and a
 * resource code from the alarm type and unit number. It then adds or removes the table entry,
 * calls AlarmChange to rebuild ErrorMassage, and passes the change on through ScaleAlarmEvent.
 * Exceptions inside a handler are logged and are not passed back to the child alarm that raised
 * the event.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Windows;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Xml.Serialization;
using Common;
using SystemEnum = CustomScale.Business.Common.SystemManage.SystemEnum;


namespace CustomScale.Business.PropertyUI
{
    public class AlarmNotify : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// 重大警報
        /// </summary>
        public Dictionary<string, AlarmValue> ImportantAlarm;

        // Create the OnPropertyChanged method to raise the event 
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name only when at least one listener is attached;
        /// ErrorMassage and PCAlarm use it to notify INotifyPropertyChanged listeners.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private string _ErrorMassage = "";
        /// <summary>
        /// Holds the joined text of all active alarms, which AlarmChange rebuilds from
        /// ImportantAlarm. It starts as an empty string and goes back to empty whenever no alarm is
        /// active.
        /// </summary>
        public string ErrorMassage
        {
            get
            {
                return this._ErrorMassage;
            }
            // Raises PropertyChanged on every assignment, even when the value is unchanged, so
            // listeners are told about each step of the rebuild in AlarmChange.
            set
            {
                this._ErrorMassage = value;
                this.OnPropertyChanged("ErrorMassage");
            }
        }

        /// <summary>
        /// BucketNo and ScaleNo are each 0 when the alarm came from another kind of unit. AlarmNo
        /// is the prefixed number, such as "AA007", and obj is passed as null by all three handlers
        /// here.
        /// </summary>
        public delegate void ScaleAlarmEventArgs(SystemEnum.AlarmEnum AlarmType, int BucketNo, int ScaleNo, bool AlarmFlag, string AlarmNo, object obj);

        /// <summary>
        /// Raised once for each child alarm change, after ImportantAlarm and ErrorMassage are
        /// updated. It fires both when an alarm is set and when it is cleared, including when the
        /// table entry was already present or already absent.
        /// </summary>
        public event ScaleAlarmEventArgs ScaleAlarmEvent;


        public delegate void FirstScaleBatchCannelEventArgs();

        public event FirstScaleBatchCannelEventArgs FirstScaleBatchCannelEvent;

        /// <summary>
        /// The constructor numbers these 1 to 48 and hooks each one to BucketAlarm_AlarmChange. The
        /// setters are public, so an instance assigned later does not have the handler that the
        /// constructor attached.
        /// </summary>
        public BucketAlarm BucketAlarm_NO_01 { get; set; }
        public BucketAlarm BucketAlarm_NO_02 { get; set; }
        public BucketAlarm BucketAlarm_NO_03 { get; set; }
        public BucketAlarm BucketAlarm_NO_04 { get; set; }
        public BucketAlarm BucketAlarm_NO_05 { get; set; }
        public BucketAlarm BucketAlarm_NO_06 { get; set; }
        public BucketAlarm BucketAlarm_NO_07 { get; set; }
        public BucketAlarm BucketAlarm_NO_08 { get; set; }
        public BucketAlarm BucketAlarm_NO_09 { get; set; }
        public BucketAlarm BucketAlarm_NO_10 { get; set; }
        public BucketAlarm BucketAlarm_NO_11 { get; set; }
        public BucketAlarm BucketAlarm_NO_12 { get; set; }
        public BucketAlarm BucketAlarm_NO_13 { get; set; }
        public BucketAlarm BucketAlarm_NO_14 { get; set; }
        public BucketAlarm BucketAlarm_NO_15 { get; set; }
        public BucketAlarm BucketAlarm_NO_16 { get; set; }
        public BucketAlarm BucketAlarm_NO_17 { get; set; }
        public BucketAlarm BucketAlarm_NO_18 { get; set; }
        public BucketAlarm BucketAlarm_NO_19 { get; set; }
        public BucketAlarm BucketAlarm_NO_20 { get; set; }
        public BucketAlarm BucketAlarm_NO_21 { get; set; }
        public BucketAlarm BucketAlarm_NO_22 { get; set; }
        public BucketAlarm BucketAlarm_NO_23 { get; set; }
        public BucketAlarm BucketAlarm_NO_24 { get; set; }
        public BucketAlarm BucketAlarm_NO_25 { get; set; }
        public BucketAlarm BucketAlarm_NO_26 { get; set; }
        public BucketAlarm BucketAlarm_NO_27 { get; set; }
        public BucketAlarm BucketAlarm_NO_28 { get; set; }
        public BucketAlarm BucketAlarm_NO_29 { get; set; }
        public BucketAlarm BucketAlarm_NO_30 { get; set; }
        public BucketAlarm BucketAlarm_NO_31 { get; set; }
        public BucketAlarm BucketAlarm_NO_32 { get; set; }
        public BucketAlarm BucketAlarm_NO_33 { get; set; }
        public BucketAlarm BucketAlarm_NO_34 { get; set; }
        public BucketAlarm BucketAlarm_NO_35 { get; set; }
        public BucketAlarm BucketAlarm_NO_36 { get; set; }
        public BucketAlarm BucketAlarm_NO_37 { get; set; }
        public BucketAlarm BucketAlarm_NO_38 { get; set; }
        public BucketAlarm BucketAlarm_NO_39 { get; set; }
        public BucketAlarm BucketAlarm_NO_40 { get; set; }
        public BucketAlarm BucketAlarm_NO_41 { get; set; }
        public BucketAlarm BucketAlarm_NO_42 { get; set; }
        public BucketAlarm BucketAlarm_NO_43 { get; set; }
        public BucketAlarm BucketAlarm_NO_44 { get; set; }
        public BucketAlarm BucketAlarm_NO_45 { get; set; }
        public BucketAlarm BucketAlarm_NO_46 { get; set; }
        public BucketAlarm BucketAlarm_NO_47 { get; set; }
        public BucketAlarm BucketAlarm_NO_48 { get; set; }


        /// <summary>
        /// The constructor numbers these 1 to 24 and hooks each one to ScaleAlarm_AlarmChange.
        /// </summary>
        public ScaleAlarm ScaleAlarm_NO_01 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_02 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_03 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_04 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_05 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_06 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_07 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_08 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_09 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_10 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_11 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_12 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_13 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_14 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_15 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_16 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_17 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_18 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_19 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_20 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_21 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_22 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_23 { get; set; }
        public ScaleAlarm ScaleAlarm_NO_24 { get; set; }

        /// <summary>
        /// The constructor numbers these 1 and 2. The number sets the digit inside the alarm number
        /// and decides whether "NO.xx" is shown.
        /// </summary>
        public MachineAlarm MachineAlarm_NO_01 { get; set; }
        public MachineAlarm MachineAlarm_NO_02 { get; set; }


        //用來控制ＢＵＣＫＥＴ機台動作頻繁上下跳動時，現場語疏過大問題
        bool _PCAlarm = false;

        /// <summary>
        /// The table is created before the child objects and their handlers, because every handler
        /// writes into it.
        /// </summary>
        public AlarmNotify()
        {
            // Starts empty, so ErrorMassage keeps its initial empty value until the first alarm is
            // reported.
            this.ImportantAlarm = new Dictionary<string, AlarmValue>();

            #region BucketAlarm物件產生

            this.BucketAlarm_NO_01 = new BucketAlarm(1);
            this.BucketAlarm_NO_02 = new BucketAlarm(2);
            this.BucketAlarm_NO_03 = new BucketAlarm(3);
            this.BucketAlarm_NO_04 = new BucketAlarm(4);
            this.BucketAlarm_NO_05 = new BucketAlarm(5);
            this.BucketAlarm_NO_06 = new BucketAlarm(6);
            this.BucketAlarm_NO_07 = new BucketAlarm(7);
            this.BucketAlarm_NO_08 = new BucketAlarm(8);
            this.BucketAlarm_NO_09 = new BucketAlarm(9);
            this.BucketAlarm_NO_10 = new BucketAlarm(10);

            this.BucketAlarm_NO_11 = new BucketAlarm(11);
            this.BucketAlarm_NO_12 = new BucketAlarm(12);
            this.BucketAlarm_NO_13 = new BucketAlarm(13);
            this.BucketAlarm_NO_14 = new BucketAlarm(14);
            this.BucketAlarm_NO_15 = new BucketAlarm(15);
            this.BucketAlarm_NO_16 = new BucketAlarm(16);
            this.BucketAlarm_NO_17 = new BucketAlarm(17);
            this.BucketAlarm_NO_18 = new BucketAlarm(18);
            this.BucketAlarm_NO_19 = new BucketAlarm(19);
            this.BucketAlarm_NO_20 = new BucketAlarm(20);

            this.BucketAlarm_NO_21 = new BucketAlarm(21);
            this.BucketAlarm_NO_22 = new BucketAlarm(22);
            this.BucketAlarm_NO_23 = new BucketAlarm(23);
            this.BucketAlarm_NO_24 = new BucketAlarm(24);
            this.BucketAlarm_NO_25 = new BucketAlarm(25);
            this.BucketAlarm_NO_26 = new BucketAlarm(26);
            this.BucketAlarm_NO_27 = new BucketAlarm(27);
            this.BucketAlarm_NO_28 = new BucketAlarm(28);
            this.BucketAlarm_NO_29 = new BucketAlarm(29);
            this.BucketAlarm_NO_30 = new BucketAlarm(30);

            this.BucketAlarm_NO_31 = new BucketAlarm(31);
            this.BucketAlarm_NO_32 = new BucketAlarm(32);
            this.BucketAlarm_NO_33 = new BucketAlarm(33);
            this.BucketAlarm_NO_34 = new BucketAlarm(34);
            this.BucketAlarm_NO_35 = new BucketAlarm(35);
            this.BucketAlarm_NO_36 = new BucketAlarm(36);
            this.BucketAlarm_NO_37 = new BucketAlarm(37);
            this.BucketAlarm_NO_38 = new BucketAlarm(38);
            this.BucketAlarm_NO_39 = new BucketAlarm(39);
            this.BucketAlarm_NO_40 = new BucketAlarm(40);

            this.BucketAlarm_NO_41 = new BucketAlarm(41);
            this.BucketAlarm_NO_42 = new BucketAlarm(42);
            this.BucketAlarm_NO_43 = new BucketAlarm(43);
            this.BucketAlarm_NO_44 = new BucketAlarm(44);
            this.BucketAlarm_NO_45 = new BucketAlarm(45);
            this.BucketAlarm_NO_46 = new BucketAlarm(46);
            this.BucketAlarm_NO_47 = new BucketAlarm(47);
            this.BucketAlarm_NO_48 = new BucketAlarm(48);

            // All 48 buckets share one handler; the bucket number it receives is what keeps their
            // table entries apart.
            this.BucketAlarm_NO_01.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_02.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_03.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_04.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_05.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_06.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_07.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_08.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_09.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_10.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);

            this.BucketAlarm_NO_11.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_12.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_13.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_14.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_15.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_16.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_17.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_18.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_19.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_20.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);

            this.BucketAlarm_NO_21.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_22.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_23.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_24.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_25.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_26.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_27.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_28.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_29.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_30.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);

            this.BucketAlarm_NO_31.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_32.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_33.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_34.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_35.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_36.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_37.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_38.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_39.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_40.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);

            this.BucketAlarm_NO_41.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_42.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_43.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_44.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_45.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_46.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_47.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);
            this.BucketAlarm_NO_48.AlarmChange += new BucketAlarm.AlarmChangeEventArgs(this.BucketAlarm_AlarmChange);

            #endregion

            #region ScaleAlarm物件產生

            this.ScaleAlarm_NO_01 = new ScaleAlarm(1);
            this.ScaleAlarm_NO_02 = new ScaleAlarm(2);
            this.ScaleAlarm_NO_03 = new ScaleAlarm(3);
            this.ScaleAlarm_NO_04 = new ScaleAlarm(4);
            this.ScaleAlarm_NO_05 = new ScaleAlarm(5);
            this.ScaleAlarm_NO_06 = new ScaleAlarm(6);
            this.ScaleAlarm_NO_07 = new ScaleAlarm(7);
            this.ScaleAlarm_NO_08 = new ScaleAlarm(8);
            this.ScaleAlarm_NO_09 = new ScaleAlarm(9);
            this.ScaleAlarm_NO_10 = new ScaleAlarm(10);

            this.ScaleAlarm_NO_11 = new ScaleAlarm(11);
            this.ScaleAlarm_NO_12 = new ScaleAlarm(12);
            this.ScaleAlarm_NO_13 = new ScaleAlarm(13);
            this.ScaleAlarm_NO_14 = new ScaleAlarm(14);
            this.ScaleAlarm_NO_15 = new ScaleAlarm(15);
            this.ScaleAlarm_NO_16 = new ScaleAlarm(16);
            this.ScaleAlarm_NO_17 = new ScaleAlarm(17);
            this.ScaleAlarm_NO_18 = new ScaleAlarm(18);
            this.ScaleAlarm_NO_19 = new ScaleAlarm(19);
            this.ScaleAlarm_NO_20 = new ScaleAlarm(20);

            this.ScaleAlarm_NO_21 = new ScaleAlarm(21);
            this.ScaleAlarm_NO_22 = new ScaleAlarm(22);
            this.ScaleAlarm_NO_23 = new ScaleAlarm(23);
            this.ScaleAlarm_NO_24 = new ScaleAlarm(24);


            // All 24 scales share one handler, which receives the scale number with each change.
            this.ScaleAlarm_NO_01.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_02.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_03.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_04.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_05.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_06.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_07.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_08.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_09.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_10.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);

            this.ScaleAlarm_NO_11.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_12.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_13.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_14.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_15.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_16.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_17.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_18.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_19.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_20.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);

            this.ScaleAlarm_NO_21.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_22.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_23.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);
            this.ScaleAlarm_NO_24.AlarmChange += new ScaleAlarm.AlarmChangeEventArgs(this.ScaleAlarm_AlarmChange);


            #endregion

            #region MachineAlarm物件產生


            this.MachineAlarm_NO_01 = new MachineAlarm(1);
            this.MachineAlarm_NO_02 = new MachineAlarm(2);

            // Both machines share MachineAlarm_AlarmChange; the machine number passed in keeps
            // their entries apart.
            this.MachineAlarm_NO_01.AlarmChange += new MachineAlarm.AlarmChangeEventArgs(this.MachineAlarm_AlarmChange);
            this.MachineAlarm_NO_02.AlarmChange += new MachineAlarm.AlarmChangeEventArgs(this.MachineAlarm_AlarmChange);


            #endregion
        }


        /// <summary>
        /// Handles a bucket alarm turning on or off. Only TimeOut, MeasuringSurplus and LowLevel
        /// get an alarm number and a resource code. Any other type leaves both as empty strings,
        /// but still adds or removes its table entry and still raises ScaleAlarmEvent.
        /// </summary>
        void BucketAlarm_AlarmChange(SystemEnum.AlarmEnum AlarmType, int BucketNo, bool AlarmFlag)
        {
            try
            {
                // The key is the enum name plus the bucket number padded to three digits: TimeOut
                // on bucket 7 gives "TimeOut007". The name part keeps different alarm types on the
                // same bucket in separate entries.
                string s_Key = AlarmType.ToString() + (string.Format("{0:000}", BucketNo));
                //顯示的資料
                string s_LanguageCode = "";
                //記錄最後的警報編號
                string s_AlarmNo = "";

                // For bucket 7, TimeOut gives "AA007" with code "AA000", MeasuringSurplus gives
                // "AB007" with "AB000", and LowLevel gives "AH007" with "AH000". The code is
                // shared by all buckets; the bucket number reaches the display only through
                // FixedText.
                switch (AlarmType)
                {
                    case SystemEnum.AlarmEnum.TimeOut:
                        s_AlarmNo = "AA" + string.Format("{0:000}", BucketNo);
                        s_LanguageCode = "AA000";
                        break;
                    case SystemEnum.AlarmEnum.MeasuringSurplus:
                        s_AlarmNo = "AB" + string.Format("{0:000}", BucketNo);
                        s_LanguageCode = "AB000";
                        break;
                    case SystemEnum.AlarmEnum.LowLevel:
                        s_AlarmNo = "AH" + string.Format("{0:000}", BucketNo);
                        s_LanguageCode = "AH000";
                        break;
                }

                // Setting adds the entry only if its key is absent, so a repeated "on" still
                // leaves one entry. Clearing removes the entry only if it is present, so a
                // repeated "off" leaves the table unchanged.
                if (AlarmFlag)
                {
                    if (!this.ImportantAlarm.ContainsKey(s_Key))
                    {
                        // The "NO.{0:00}" format pads to two digits, so bucket 7 becomes "NO.07"
                        // and bucket 48 becomes "NO.48".
                        this.ImportantAlarm.Add(s_Key, new AlarmValue { FixedText = String.Format("NO.{0:00}", BucketNo), LanguageCode = s_LanguageCode });
                    }
                }
                else
                {
                    if (this.ImportantAlarm.ContainsKey(s_Key))
                    {
                        this.ImportantAlarm.Remove(s_Key);
                    }
                }
                // Runs after every change, even when the table did not change. This way
                // ErrorMassage already matches the table by the time ScaleAlarmEvent subscribers
                // run.
                this.AlarmChange();

                // Bucket alarms report their number in BucketNo and 0 as ScaleNo. Exceptions
                // thrown by subscribers end up in the catch below and are logged.
                if (this.ScaleAlarmEvent != null)
                {
                    this.ScaleAlarmEvent(AlarmType, BucketNo, 0, AlarmFlag, s_AlarmNo, null);
                }
            }
            catch (Exception ex)
            {
                // Logs the exception as a UI message and does not rethrow it, so the child alarm
                // that raised the event carries on normally.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UIMessage);
            }
        }

        /// <summary>
        /// Follows the same flow as the bucket handler, but for scales: ScaleWeightChecking,
        /// MotorOverload, Abnormal and StableTimeOut are mapped, and any other type keeps empty
        /// codes.
        /// </summary>
        void ScaleAlarm_AlarmChange(SystemEnum.AlarmEnum AlarmType, int ScaleNo, bool AlarmFlag)
        {
            try
            {



                //記錄最後的警報編號
                string s_AlarmNo = "";
                // Uses the same key form as buckets: MotorOverload on scale 3 gives
                // "MotorOverload003". Keys from the bucket and scale handlers differ whenever
                // their alarm types differ, even for the same unit number.
                string s_Key = AlarmType.ToString() + (string.Format("{0:000}", ScaleNo));
                //顯示的資料
                string s_LanguageCode = "";

                // For scale 3, ScaleWeightChecking gives "AD003" with "AD000", MotorOverload gives
                // "AC003" with "AC000", Abnormal gives "AE003" with "AE000", and StableTimeOut
                // gives "AF003" with "AF000".
                switch (AlarmType)
                {
                    case SystemEnum.AlarmEnum.ScaleWeightChecking:
                        s_AlarmNo = "AD" + string.Format("{0:000}", ScaleNo);
                        s_LanguageCode = "AD000";
                        break;
                    case SystemEnum.AlarmEnum.MotorOverload:
                        s_AlarmNo = "AC" + string.Format("{0:000}", ScaleNo);
                        s_LanguageCode = "AC000";
                        break;
                    case SystemEnum.AlarmEnum.Abnormal:
                        s_AlarmNo = "AE" + string.Format("{0:000}", ScaleNo);
                        s_LanguageCode = "AE000";
                        break;
                    case SystemEnum.AlarmEnum.StableTimeOut:
                        s_AlarmNo = "AF" + string.Format("{0:000}", ScaleNo);
                        s_LanguageCode = "AF000";
                        break;
                }

                if (AlarmFlag)
                {
                    if (!this.ImportantAlarm.ContainsKey(s_Key))
                    {
                        // Uses the same "NO.xx" text as buckets, so scale 3 and bucket 3 both show
                        // "NO.03" in ErrorMassage. Only the resource text after it tells them
                        // apart.
                        this.ImportantAlarm.Add(s_Key, new AlarmValue { FixedText = String.Format("NO.{0:00}", ScaleNo), LanguageCode = s_LanguageCode });
                    }

                }
                else
                {
                    if (this.ImportantAlarm.ContainsKey(s_Key))
                    {
                        this.ImportantAlarm.Remove(s_Key);
                    }
                }
                this.AlarmChange();

                if (this.ScaleAlarmEvent != null)
                {
                    // Scale alarms report 0 as BucketNo and their own number in ScaleNo.
                    this.ScaleAlarmEvent(AlarmType, 0, ScaleNo, AlarmFlag, s_AlarmNo, null);
                }
            }
            catch (Exception ex)
            {

                Log.GetIns().WriteErrorLog(ex, Log.LogType.UIMessage);
            }
        }

        /// <summary>
        /// Handles a machine alarm; here the sub-type MachineAlarmType, not AlarmType, chooses the
        /// codes. The numeric value of that enum is built into every code, so renumbering the enum
        /// changes the keys, the alarm numbers and the resource lookups.
        /// </summary>
        void MachineAlarm_AlarmChange(SystemEnum.AlarmEnum AlarmType, SystemEnum.MachineAlarmEnum MachineAlarmType, int MachineNo, bool AlarmFlag)
        {
            try
            {

                //顯示所需條碼編號，固定在档機上看到的編號
                string s_LanguageCode = "AG1" + string.Format("{0:00}", (int)MachineAlarmType);
                //寫入mes的編號，依入機台而不同
                string s_AlarmNo = "AG" + string.Format("{0:0}", MachineNo) + string.Format("{0:00}", (int)MachineAlarmType);
                // For example, machine 2 with a sub-type whose value is 3 gives resource code
                // "AG103", alarm number "AG203", and a key made of the AlarmType name plus
                // "AG203". Machine 1 gives "AG103" for both the code and the number. The machine
                // number is not padded, so machine 10 would give "AG1003".
                string s_Key = AlarmType.ToString() + "AG" + string.Format("{0:0}", MachineNo) + string.Format("{0:00}", (int)MachineAlarmType);



                if (AlarmFlag)
                {

                    if (!this.ImportantAlarm.ContainsKey(s_Key))
                    {
                        // Machine 1 gets an empty FixedText, so its part of ErrorMassage starts
                        // with the single space separator; machine 2 shows "NO.02".
                        this.ImportantAlarm.Add(s_Key, new AlarmValue { FixedText = MachineNo > 1 ? String.Format("NO.{0:00}", MachineNo) : "", LanguageCode = s_LanguageCode });
                    }
                }
                else
                {
                    if (this.ImportantAlarm.ContainsKey(s_Key))
                    {
                        this.ImportantAlarm.Remove(s_Key);
                    }
                }
                this.AlarmChange();

                if (this.ScaleAlarmEvent != null)
                {
                    // Machine alarms report 0 for both BucketNo and ScaleNo. Subscribers can tell
                    // machines and sub-types apart only by the alarm number, for example "AG203".
                    this.ScaleAlarmEvent(AlarmType, 0, 0, AlarmFlag, s_AlarmNo, null);
                }
            }
            catch (Exception ex)
            {

                Log.GetIns().WriteErrorLog(ex, Log.LogType.UIMessage);
            }
        }







        /// <summary>
        /// 控制是否發生ＰＣ警報
        /// 用來控制ＢＵＣＫＥＴ機台動作頻繁上下跳動時，現場語疏過大問題
        /// </summary>
        public bool PCAlarm
        {
            // Raises PropertyChanged only when the value actually changes; assigning the current
            // value again notifies nobody.
            set
            {
                if (this._PCAlarm != value)
                {
                    this._PCAlarm = value;
                    this.OnPropertyChanged("PCAlarm");
                }
            }
            get
            {
                return this._PCAlarm;
            }
        }


        /// <summary>
        /// Rebuilds ErrorMassage from scratch from every ImportantAlarm value. Each part is
        /// FixedText, a space, and the text found for LanguageCode in the application's resources.
        /// The three handlers call it after each table update.
        /// </summary>
        public void AlarmChange()
        {
            try
            {
                // Clearing first means an empty table leaves ErrorMassage as an empty string.
                this.ErrorMassage = "";

                // Entries are visited in the Dictionary's enumeration order, which that type does
                // not promise will match the order the alarms were added.
                foreach (AlarmValue dic in this.ImportantAlarm.Values)
                {
                    // A comma goes before every part except the first, so two alarms give "NO.07
                    // text,NO.03 text" with no trailing comma. ErrorMassage raises PropertyChanged
                    // on each assignment, so listeners see every partial string while this loop
                    // runs.
                    if (this.ErrorMassage != "")
                    {
                        this.ErrorMassage += ",";
                    }
                    // A null FixedText, a null LanguageCode, or a key with no matching resource
                    // each become an empty string instead of failing. Any resource that is found
                    // is turned into text by the string concatenation. If no WPF Application
                    // exists, Application.Current is null, and the resulting exception stops the
                    // loop and lands in the catch below.
                    this.ErrorMassage += (dic.FixedText == null ? "" : dic.FixedText)
                        + " "
                        + (dic.LanguageCode == null ? "" : Application.Current.TryFindResource(dic.LanguageCode) == null ? "" : Application.Current.TryFindResource(dic.LanguageCode));
                }
            }
            catch (Exception ex)
            {

                // After an exception, ErrorMassage keeps whatever text was built before the
                // failing entry.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UIMessage);
            }

        }


        #region IDisposable Members

        /// <summary>
        /// The method body is empty, so calling it leaves the child alarm objects, their handlers
        /// and ImportantAlarm exactly as they were.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
