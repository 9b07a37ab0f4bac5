/*
 * Rebuilds one shared alarm collection and shows it in the dgAlarmList grid. Each bind method runs
 * on the application dispatcher, clears SystemClass.RealTimeValue.AlarmLists, and adds one
 * ErrorListNotify per alarm text. Each entry gets its NO from a B_WordBank lookup of the trimmed
 * text, and its ErrorInfo is "NO:text". The method then hands the collection to the grid. The
 * methods differ only in where the text comes from: the SwitchScale or CustomTemplate given to a
 * constructor, a dictionary, or a list of string collections. Any exception inside a bind is
 * logged rather than rethrown, so the list can be left partly filled.
 */
using AutoScale.BLL;
using AutoScale.Business.Common.SystemClass;
using SystemClass = AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.UserControls;
using Common;
using OPC.MicroScale.Business.CustomMachine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace AutoScale
{
    /// <summary>
    /// MachineAlarmList.xaml 的交互逻辑
    /// </summary>
    public partial class MachineAlarmList : Window
    {
        /// <summary>
        /// Set only by the SwitchScale constructor. OpcBindAlarmList reads it, so calling that
        /// method on a window built another way raises a NullReferenceException, which its catch
        /// logs.
        /// </summary>
        SwitchScale SS;
        /// <summary>
        /// Set only by the CustomTemplate constructor and read only by OpcBindAlarmLists. On a
        /// window built another way it is null in the same way as SS.
        /// </summary>
        CustomTemplate ct;
        /// <summary>
        /// 初始化机器报警信息
        /// </summary>
        public MachineAlarmList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化机器报警信息
        /// </summary>
        public MachineAlarmList(SwitchScale _ss)
        {
            try
            {
                InitializeComponent();
                SS = _ss;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public MachineAlarmList(CustomTemplate _ct)
        {
            try
            {
                InitializeComponent();
                ct = _ct;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 加载
        /// </summary>
        public void OpcBindAlarmList()
        {
            // Invoke is synchronous: the caller waits until the UI thread has rebuilt the list.
            // AlarmLists feeds a grid, and dgAlarmList is a UI element, so both must be changed on
            // that thread.
            Application.Current.Dispatcher.Invoke(new Action(() => {
                try
                {
                    SystemClass.RealTimeValue.AlarmLists.Clear();
                    foreach (string key in SS.Alarm.ImportantAlarm.Keys)
                    {
                        // Example: FixedText "Motor" plus a code that resolves to "overload" gives
                        // "Motor overload". With FixedText "Motor" and a null code the result is
                        // "Motor ". Trim removes that trailing space for the lookup, but the space
                        // stays in ErrorInfo.
                        string alarmText = SS.Alarm.ImportantAlarm[key].FixedText == null ? "" : SS.Alarm.ImportantAlarm[key].FixedText + " ";
                        // TryFindResource returns null for an unknown key, so an unresolved code
                        // adds nothing instead of throwing. The resource is looked up twice, once
                        // for the test and once for the text.
                        alarmText += SS.Alarm.ImportantAlarm[key].LanguageCode == null ? "" : Application.Current.TryFindResource(SS.Alarm.ImportantAlarm[key].LanguageCode) == null ? "" : Application.Current.TryFindResource(SS.Alarm.ImportantAlarm[key].LanguageCode).ToString();
                        ErrorListNotify error = new ErrorListNotify();
                        // A new B_WordBank is created for every alarm. If both parts are missing,
                        // the text looked up is empty.
                        error.NO = new B_WordBank().GetWordCodeByLanguageText(alarmText.Trim());
                        error.ErrorInfo = error.NO + ":" + alarmText;
                        SystemClass.RealTimeValue.AlarmLists.Add(error);
                    }
                    // The same collection object is assigned on every call, so the grid always
                    // receives the one list that was just cleared and refilled.
                    dgAlarmList.AlarmList = SystemClass.RealTimeValue.AlarmLists;
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex);
                }

            }));
        }
        public void OpcBindAlarmLists()
        {
            Application.Current.Dispatcher.Invoke(new Action(() => {
                try
                {
                    SystemClass.RealTimeValue.AlarmLists.Clear();
                    // Follows the same steps as OpcBindAlarmList, but reads the alarms from the
                    // CustomTemplate.
                    foreach (var item in ct.Alarm.ImportantAlarm.Keys)
                    {
                        // As in OpcBindAlarmList, a space separates FixedText from the translated
                        // text.
                        string alarmText = ct.Alarm.ImportantAlarm[item].FixedText == null ? "" : ct.Alarm.ImportantAlarm[item].FixedText + " ";
                        alarmText += ct.Alarm.ImportantAlarm[item].LanguageCode == null ? "" : Application.Current.TryFindResource(ct.Alarm.ImportantAlarm[item].LanguageCode) == null ? "" : Application.Current.TryFindResource(ct.Alarm.ImportantAlarm[item].LanguageCode).ToString();
                        ErrorListNotify error = new ErrorListNotify();
                        error.NO = new B_WordBank().GetWordCodeByLanguageText(alarmText.Trim());
                        error.ErrorInfo = error.NO + ":" + alarmText;
                        SystemClass.RealTimeValue.AlarmLists.Add(error);
                    }
                    dgAlarmList.AlarmList = SystemClass.RealTimeValue.AlarmLists;
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex);
                }
            }));
        }

        /// <summary>
        /// 初始化显示报警信息
        /// </summary>
        /// <param name="ImportantAlarm"></param>
        public void BindAlarmList(Dictionary<string, string> ImportantAlarm)
        {
            Application.Current.Dispatcher.Invoke(new Action(() => {
                try
                {
                    SystemClass.RealTimeValue.AlarmLists.Clear();
                    // Only the dictionary values are shown; the keys are ignored. ToArray copies
                    // the values before the loop. A null value makes Trim throw, which stops the
                    // loop and leaves the alarms added so far.
                    foreach (var item in ImportantAlarm.Values.ToArray())
                    {
                        ErrorListNotify error = new ErrorListNotify();
                        error.NO = new B_WordBank().GetWordCodeByLanguageText(item.Trim());
                        error.ErrorInfo = error.NO + ":" + item;
                        SystemClass.RealTimeValue.AlarmLists.Add(error);
                    }
                    dgAlarmList.AlarmList = SystemClass.RealTimeValue.AlarmLists;
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex);
                }

            }));
        }

        /// <summary>
        /// 初始化显示报警信息
        /// </summary>
        /// <param name="listObservableCollection"></param>
        public void SBindAlarmList(List<System.Collections.ObjectModel.ObservableCollection<string>> listObservableCollection)
        {
            Application.Current.Dispatcher.Invoke(new Action(() => {
                try
                {
                    SystemClass.RealTimeValue.AlarmLists.Clear();
                    if (listObservableCollection.Count > 0)
                    {
                        for (int i = 0; i < listObservableCollection.Count; i++)
                        {
                            // Each inner collection adds its strings in order, so the grid lists
                            // them collection by collection.
                            if (listObservableCollection[i].Count() > 0)
                            {
                                for (int j = 0; j < listObservableCollection[i].Count; j++)
                                {
                                    ErrorListNotify error = new ErrorListNotify();
                                    error.NO = new B_WordBank().GetWordCodeByLanguageText(listObservableCollection[i][j].Trim());
                                    // Unlike the other bind methods, ErrorInfo here uses the
                                    // trimmed text. For example, " Jam " shows as "NO:Jam".
                                    error.ErrorInfo = error.NO + ":" + listObservableCollection[i][j].Trim();
                                    SystemClass.RealTimeValue.AlarmLists.Add(error);
                                }
                            }
                        }
                    }
                    dgAlarmList.AlarmList = SystemClass.RealTimeValue.AlarmLists;
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex);
                }

            }));
        }

        /// <summary>
        /// 报警信息关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only closes this window. AlarmLists keeps its entries, and the next bind call clears
            // them.
            Close();
        }
        /// <summary>
        /// 报警类
        /// </summary>
        public class AlarmValue
        {
            /// <summary>
            /// Holds the same pair of parts that the Opc bind methods join, with FixedText first
            /// and then the text resolved from LanguageCode.
            /// </summary>
            public string FixedText { get; set; }
            public string LanguageCode { get; set; }
        }
    }
}
