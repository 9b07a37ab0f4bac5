/*
 * Polls the PLC of one configured machine in the background and reports whether it answers,
 * through the ConnectionComplete event and the shared plcConnectionState object. The constructor
 * looks up the device by name, subscribes to the protocol's loop-back reply and starts polling.
 * Unloaded cancels the poll and Loaded starts a new one. Each round sends a loop-back and waits
 * for the reply handler to set isState; if the reply does not arrive in time, the round reports
 * false, while the handler itself reports true.
 */
using AutoScale.Business.Common.SystemClass;
using Common;
using DeviceService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace AutoScale.Business.StationUI.Manual
{
    /// <summary>
    /// ConnectionState.xaml 的交互逻辑
    /// </summary>
    public partial class ConnectionState : UserControl
    {
        private Common.SystemClass.DeviceService deviceService;
        private string MachineID = "";
        private FatekProtocol FpConnectionStatus;

        public event StateCompleteEventArgs ConnectionComplete;
        public delegate void StateCompleteEventArgs(bool state);

        public PLCConnectionState plcConnectionState = new PLCConnectionState();
        /// <summary>
        /// The polling loop clears this before each loop-back and the reply handler sets it; the
        /// loop then reads it to decide whether a reply arrived in time.
        /// </summary>
        private bool isState = false;//是否知道PLC状况
        /// <summary>
        /// It is zero so the first round starts at once; after its first loop-back the loop sets it
        /// to 3000, so later rounds start three seconds apart.
        /// </summary>
        private int sleepTime = 0;
        private CancellationTokenSource pollCts;
        public ConnectionState(string MachineID)
        {
            InitializeComponent();
            this.MachineID = MachineID;
            this.deviceService = Common.SystemClass.LoadDeviceXml.listDeviceServices.Where(N => N.Name == MachineID).FirstOrDefault();
            // If no configured device has this name, the control returns here without polling and
            // without load handlers.
            if (this.deviceService == null)
                return;
            this.FpConnectionStatus = new DeviceService.FatekProtocol();
            this.FpConnectionStatus.LoopBackComplete += FpConnectionStatus_LoopBackComplete;
            // The constructor already starts polling, so Loaded only restarts it after an Unloaded
            // has cancelled and cleared pollCts.
            this.Loaded += ConnectionState_Loaded;
            this.Unloaded += ConnectionState_Unloaded;
            TestPLCState();
        }

        private void ConnectionState_Loaded(object sender, RoutedEventArgs e)
        {
            if (pollCts == null)
                TestPLCState();
        }

        private void ConnectionState_Unloaded(object sender, RoutedEventArgs e)
        {
            if (pollCts != null)
            {
                // The loop only checks the token at the top of each round, so a round in progress
                // still finishes and may still raise ConnectionComplete.
                pollCts.Cancel();
                pollCts = null;
            }
        }

        /// <summary>
        /// 测试PLC能否连接
        /// </summary>
        private void TestPLCState()
        {
            try
            {
                pollCts = new CancellationTokenSource();
                CancellationToken token = pollCts.Token;
                Task newTask = new Task(() =>
                {
                    // The loop runs until the control is unloaded, and
                    // listeners are called on this worker thread.
                    while (!token.IsCancellationRequested)
                    {
                        Thread.Sleep(sleepTime);

                        isState = false;
                        GC.Collect();
                        // The reply is not awaited here; it arrives through LoopBackComplete,
                        // which the wait below checks through isState.
                        this.FpConnectionStatus.LoopBack(deviceService.IP,
                            int.Parse(deviceService.Port),
                            deviceService.StationNo,
                             CommandCode.Other,
                           "ABC");

                        sleepTime = 3000;
                        // This checks isState up to 30 times at 100 ms intervals (i = 0 to 29),
                        // which gives the reply about three seconds before the round counts as
                        // failed.
                        for (int i = 0; i * 100 < 3000; i++)
                        {
                            if (isState)
                                break;
                            else
                                Thread.Sleep(100);

                        }
                        if (isState == false)
                        {
                            if (ConnectionComplete != null)
                                ConnectionComplete(false);
                            plcConnectionState.PLCState = false;
                        }
                    }


                });
                newTask.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Serious);
            }
        }
        private void FpConnectionStatus_LoopBackComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // An empty reply neither sets isState nor reports success, so the polling loop
                // reports failure when its wait runs out.
                if (pointValue.Count > 0)
                {
                    isState = true;
                    if (ConnectionComplete != null)
                        ConnectionComplete(true);
                    plcConnectionState.PLCState = true;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Serious);
            }
        }
    }
}
