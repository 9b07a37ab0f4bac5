/*
 * Runs a four-signal handshake with a device whose signals are kept in Redis hashes. The
 * constructor starts a thread that reads the Value field of hash H plus each device key every 80
 * ms and maps ClientHandle 1 to 4 onto Start, Request, Recevie and Complete. Each property setter
 * reacts only to a change: it calls HandShakeChangePre with the new value before storing it, and
 * HandShakeChangeNex after. DeviceAction starts a cycle by raising Start and Request.
 * HandShakeChangePre clears Request once all four signals are up and clears Start once the others
 * have dropped; when everything is low it logs Complete and raises DeviceActionComplete. Signal
 * changes are handled on the polling thread, while DeviceAction runs on its caller's thread.
 */
using System.Threading;
using System.Collections.Generic;
using System.Linq;

namespace RedisService.Redis
{

    public class PcHandShake
    {
        /// <summary>
        /// Replaced with a fresh list before each log call, so it only carries the lines for that
        /// one call.
        /// </summary>
        private System.Collections.ArrayList arrLog = new System.Collections.ArrayList();
        private RedisDatabaseEx redisDbEx { get; }
        /// <summary>
        /// Must hold exactly four devices with ClientHandle 1 to 4; with any other count the reader
        /// thread returns at once and WriteSingleAddr writes nothing.
        /// </summary>
        private List<RedisService.DeviceItem.Device> redisItems { get; }
        private string HandShakeName { get; }
        /// <summary>
        /// Step counter used by HandShakeRequestChange: 0 idle, 1 started by DeviceAction, 2 Start
        /// and Request seen, 3 all four seen and Request cleared, 4 Start cleared, then back to 0
        /// once every signal is low.
        /// </summary>
        private int IsRun { get; set; }
        /// <summary>
        /// Value passed to DeviceAction and handed back through DeviceActionComplete.
        /// </summary>
        private int HandShakeClient { get; set; }
        public delegate void DeviceActionEventArgs(int HandShakeClient);
        public event DeviceActionEventArgs DeviceActionComplete;
        /// <summary>
        /// Serializes HandShakeChangePre, so one signal's reaction finishes before another's
        /// begins.
        /// </summary>
        private object lockHandshake = new object();

        /// <summary>
        /// Last values polled from Redis; only the setters change them, and each change sets off
        /// the handshake logic.
        /// </summary>
        private bool _Start = false;
        private bool _Request = false;
        private bool _Recevie = false;
        private bool _Complete = false;

        public PcHandShake(RedisDatabaseEx redisDbEx, RedisService.DeviceItem.Group redisGroup,string HandShakeName)
        {
            this.redisDbEx = redisDbEx;
            redisItems = redisGroup.Devices;
            this.HandShakeName = HandShakeName;
            IsRun = 0;
            // The thread starts inside the constructor, so polling and setter reactions may run
            // before the caller subscribes to DeviceActionComplete.
            threadread = new Thread(ReadThread);
            threadread.Start();
        }

        Thread threadread;

        private void ReadThread(object Value)
        {
            try
            {
                // The count is checked once; with anything other than four devices the method
                // returns and nothing is ever polled.
                if (redisItems != null && redisItems.Count == 4)
                {
                    while (true)
                    {
                        try
                        {                          
                            foreach (var item in redisItems)
                            {
                                switch (item.ClientHandle)
                                {
                                    case 1:
                                        // A signal counts as set only when the returned text
                                        // equals "1"; any other value, including null, reads as
                                        // false.
                                        Start = redisDbEx.GetHashValue(string.Format("H{0}", item.Key), "Value") == "1";
                                        break;
                                    case 2:
                                        Request = redisDbEx.GetHashValue(string.Format("H{0}", item.Key), "Value") == "1";
                                        break;
                                    case 3:
                                        Recevie = redisDbEx.GetHashValue(string.Format("H{0}", item.Key), "Value") == "1";
                                        break;
                                    case 4:
                                        Complete = redisDbEx.GetHashValue(string.Format("H{0}", item.Key), "Value") == "1";
                                        break;
                                    default:
                                        break;
                                }                                  
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // An exception ends the current pass, so the devices after the failing
                            // one stay unread until the next pass; the loop itself keeps running.
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                        }
                        // 80 ms pause between passes, so a signal pulse shorter than that can go
                        // unseen.
                        Thread.Sleep(80);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }


        /// <summary>
        /// With all four signals up it only clears Request; with Start and Request both low it
        /// writes 1 to both; any other mix writes nothing. The flags tested are the last polled
        /// values and can lag Redis by up to one pass.
        /// </summary>
        public void DeviceAction(int HandShakeClient=0)
        {
            try
            {
                this.HandShakeClient = HandShakeClient;
                IsRun = 1;

                arrLog = new System.Collections.ArrayList();
                arrLog.Add("Run");
                // Logged to a file named after HandShakeName in the System folder.
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.System, HandShakeName);


                if (Start && Request && Recevie && Complete)
                {
                    WriteSingleAddr(2, "0");
                }
                else if (!Start && !Request)
                {
                    WriteSingleAddr(1,"1");
                    WriteSingleAddr(2, "1");
                }
            }
            catch (System.Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
         
        }

     
        /// <summary>
        /// Picks the first device with the given ClientHandle and passes its key and the value to
        /// WriteControlAddr; if there is no match, or the list does not hold four devices, nothing
        /// is written.
        /// </summary>
        private void WriteSingleAddr(int ClientHandle,string Value)
        {
            try
            {
                if (redisItems != null && redisItems.Count == 4)
                {
                    var item = (from h in redisItems
                                where h.ClientHandle == ClientHandle
                                select h).FirstOrDefault();
                    if (item != null)
                    {
                        redisDbEx.WriteControlAddr(item.Key, Value);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// The checks run one after another in a single call, so with IsRun 1 and all four signals
        /// up one call moves to 2 and then to 3.
        /// </summary>
        private void HandShakeRequestChange()
        {
            try
            {
                if (IsRun == 1 && Start && Request)
                {
                    IsRun = 2;
                }
                arrLog = new System.Collections.ArrayList();
                arrLog.Add($"Start:{Start},Request:{Request},Receive:{Recevie},Complete:{Complete},IsRun:{IsRun},HandShakeClient:{HandShakeClient}");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.System, HandShakeName);

                if (IsRun == 4 && !Start && !Request && !Recevie && !Complete)
                {
                    IsRun = 0;
                    arrLog = new System.Collections.ArrayList();
                    arrLog.Add("Complete");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.System, HandShakeName);
                    // The event is raised before HandShakeClient is reset, so handlers receive the
                    // value that DeviceAction stored.
                    DeviceActionComplete?.Invoke(HandShakeClient);
                    HandShakeClient = 0;
                }
                if (IsRun == 2 && Start && Request && Recevie && Complete)
                {
                    IsRun = 3;
                    WriteSingleAddr(2, "0");
                }
                if (IsRun == 3 && Start && !Request && !Recevie && !Complete)
                {
                    IsRun = 4;
                    WriteSingleAddr(1, "0");
                }
                // Whenever Start and Request are both low at the end of a call, the step counter
                // and client go back to 0, whatever step was reached.
                if (!Start && !Request)
                {
                    HandShakeClient = 0;
                    IsRun = 0;
                }
            }
            catch (System.Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        private void HandShakeReceiveChange()
        {
        }

        /// <summary>
        /// Called from a setter before the backing field changes, so Clienthandle names the signal
        /// that moved and value is its new state, while the other three flags are read as stored.
        /// </summary>
        private void HandShakeChangePre(int Clienthandle, bool value)
        {
            try
            {
                lock (lockHandshake)
                {
                    // Example cycle: DeviceAction writes Start and Request to 1; the device raises
                    // Recevie and Complete, and the last of those rises with the others up and
                    // clears Request; once Request, Recevie and Complete are down with Start still
                    // up, the last to fall clears Start; Start then falls with the others low and
                    // DeviceActionComplete is raised.
                    switch (Clienthandle)
                    {
                        case 1:
                            // Start rising while the other three are already up clears Request,
                            // the same as the last rise of any other signal.
                            if (value)
                            {
                                if (Request && Recevie && Complete)
                                {
                                    WriteSingleAddr(2, "0");
                                }
                            }
                            else
                            {
                                // Start falling with the other three already low ends the cycle;
                                // the event is raised while lockHandshake is held, on the polling
                                // thread.
                                if (!Request && !Recevie && !Complete)
                                {
                                    arrLog = new System.Collections.ArrayList();
                                    arrLog.Add("Complete");
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.System, HandShakeName);

                                    DeviceActionComplete?.Invoke(HandShakeClient);
                                }
                                else if (Request)
                                {
                                    // Start dropped while Request is still up, so Request is
                                    // written to 0.
                                    WriteSingleAddr(2, "0");
                                }
                            }
                            break;
                        case 2:
                            if (value)
                            {
                                // Request rising while the other three are up clears it again at
                                // once.
                                if (Start && Recevie && Complete)
                                {
                                    WriteSingleAddr(2, "0");
                                }
                            }
                            else
                            {
                                if (!Start && !Recevie && !Complete)
                                {
                                    arrLog = new System.Collections.ArrayList();
                                    arrLog.Add("Complete");
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.System, HandShakeName);
                                    DeviceActionComplete?.Invoke(HandShakeClient);
                                }
                                else if (Start && !Recevie && !Complete)
                                {
                                    // Request dropped while Start is the only signal still up, so
                                    // Start is written to 0.
                                    WriteSingleAddr(1, "0");
                                }
                            }
                            break;
                        case 3:
                            if (value)
                            {
                                // Cases 3 and 4 follow the same pattern as case 2, for Recevie and
                                // Complete.
                                if (Start && Request && Complete)
                                {
                                    WriteSingleAddr(2, "0");
                                }
                            }
                            else
                            {
                                if (!Start && !Request && !Complete)
                                {
                                    arrLog = new System.Collections.ArrayList();
                                    arrLog.Add("Complete");
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.System, HandShakeName);

                                    DeviceActionComplete?.Invoke(HandShakeClient);
                                }
                                else if (Start && !Request && !Complete)
                                {
                                    WriteSingleAddr(1, "0");
                                }
                            }
                            break;
                        case 4:
                            if (value)
                            {
                                if (Start && Request && Recevie)
                                {
                                    WriteSingleAddr(2, "0");
                                }
                            }
                            else
                            {
                                if (!Start && !Request && !Recevie)
                                {
                                    arrLog = new System.Collections.ArrayList();
                                    arrLog.Add("Complete");
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.System, HandShakeName);

                                    DeviceActionComplete?.Invoke(HandShakeClient);
                                }
                                else if (Start && !Request && !Recevie)
                                {
                                    WriteSingleAddr(1, "0");
                                }
                            }
                            break;
                        default:
                            break;
                    }

                }
            }
            catch (System.Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Runs after the backing field is updated, so the logged line shows the new state of all
        /// four signals.
        /// </summary>
        private void HandShakeChangeNex()
        {
            try { 
                arrLog = new System.Collections.ArrayList();
                arrLog.Add($"Start:{Start},Request:{Request},Receive:{Recevie},Complete:{Complete},HandShakeClient:{HandShakeClient}");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.System, HandShakeName);
            }
            catch (System.Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        //根据状态变化




        public bool Start
        {
            get { return _Start; }
            set
            {
                // Equal values return early, so polling an unchanged signal sets off nothing.
                if (_Start != value)
                {
                    HandShakeChangePre(1, value);
                    _Start = value;
                    HandShakeChangeNex();
                }
            }
        }
        public bool Request
        {
            get { return _Request; }
            set
            {
                if (_Request != value)
                {
                    HandShakeChangePre(2, value);
                    _Request = value;
                    HandShakeChangeNex();
                }
            }
        }
        public bool Recevie
        {
            get { return _Recevie; }
            set
            {
                if (_Recevie != value)
                {
                    HandShakeChangePre(3, value);
                    _Recevie = value;
                    HandShakeChangeNex();
                }
            }
        }
        public bool Complete
        {
            get { return _Complete; }
            set
            {
                if (_Complete != value)
                {
                    HandShakeChangePre(4, value);
                    _Complete = value;
                    HandShakeChangeNex();
                }
            }
        }
    }
}
