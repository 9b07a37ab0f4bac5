/*
 * Runs a timeout countdown for one named request with a System.Timers.Timer, and carries that
 * request's function code, address, length and flags. The constructor creates a disabled timer and
 * hooks the elapsed handler. Start restarts the timer, and Stop halts and closes it. When the
 * interval passes, the handler does the same and then raises TimeElapsedComplete with the name.
 */
using System.Timers;

namespace MIMETIA.Modbus
{
    internal class DuFunctionBak
    {
        /// <summary>
        /// Only the name is passed, so a subscriber learns which countdown expired but receives no
        /// result flag.
        /// </summary>
        public delegate void DountdownEventArgs(string duName);

        public event DountdownEventArgs TimeElapsedComplete;

        private byte _LiFlag = 0x00;

        public Timer timersTimer;

        public string duName { get; set; }

        public int ComAddr { get; set; }

        public int Length { get; set; }

        public bool Flag { get; set; }

        public bool RFlag { get; set; }

        public bool WFlag { get; set; }

        public FCodeEnum FunctionCode { get; set; }

        public int[] OperationFlag { get; set; }

        public DuFunctionBak(string duName, FCodeEnum FunctionCode, int TimeOut)
        {
            this.duName = duName;
            this.FunctionCode = FunctionCode;
            timersTimer = new Timer();
            timersTimer.Enabled = false;
            timersTimer.Interval = TimeOut;
            timersTimer.Elapsed += timersTimer_Elapsed;
        }

        public byte LiFlag
        {
            get
            {
                return _LiFlag;
            }
            set
            {
                // Only 0xFF can reach this branch, and it is stored as 0x00, so 0xFE + 1 wraps to
                // 0x00 and 0xFF is never held.
                if (value >= 0xFF)
                {
                    _LiFlag = 0x00;
                }
                else
                {
                    _LiFlag = value;
                }
            }
        }

        private void timersTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (timersTimer != null)
            {
                timersTimer.Stop();
                // Close only stops the timer. After a timeout or a Stop, a later Start runs the
                // countdown again.
                timersTimer.Close();
            }

            TimeElapsedComplete?.Invoke(duName);
        }

        public void Stop()
        {
            if (timersTimer != null)
            {
                timersTimer.Stop();
                timersTimer.Close();
            }
        }

        public void Start(params object[] Params)
        {
            if (timersTimer != null)
            {
                // Calling Stop before Start makes the countdown begin again from the full Interval
                // instead of continuing a running one.
                timersTimer.Stop();
                timersTimer.Start();
            }
        }
    }
}
