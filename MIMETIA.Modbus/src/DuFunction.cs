/*
 * Runs a timeout countdown for one named request with a System.Timers.Timer, and carries that
 * request's function code, address, length and flags. The constructor builds a disabled timer and
 * hooks the elapsed handler. Start and Stop drive the timer, and when the interval passes the
 * handler shuts it down and raises TimeElapsedComplete.
 */
using System.Timers;

namespace MIMETIA.Modbus
{
    internal class DuFunction
    {
        /// <summary>
        /// Subscribers receive the name given to the constructor and a result flag; this class only
        /// ever passes true.
        /// </summary>
        public delegate void DountdownEventArgs(string duName, bool result);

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

        /// <summary>
        /// TimeOut becomes the Interval in milliseconds, and System.Timers.Timer rejects zero or
        /// negative values with ArgumentException. The timer stays off until Start.
        /// </summary>
        public DuFunction(string duName, FCodeEnum FunctionCode, int TimeOut)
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
                // A byte cannot exceed 0xFF, so this branch catches exactly 0xFF and stores 0x00
                // instead: incrementing from 0xFE gives 0x00, so stored values stay within 0x00 to
                // 0xFE.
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
                // Here the timer is closed before it is stopped. Close only stops the timer.
                timersTimer.Close();
                timersTimer.Stop();
            }

            // This runs on the timer's callback thread, not on the thread that called Start.
            TimeElapsedComplete?.Invoke(duName, true);
        }

        public void Stop()
        {
            if (timersTimer != null)
            {
                timersTimer.Close();
                timersTimer.Stop();
            }
        }

        /// <summary>
        /// Close runs before Stop and Start; Close only stops the timer, so Start runs it again.
        /// Params is never read.
        /// </summary>
        public void Start(params object[] Params)
        {
            if (timersTimer != null)
            {
                timersTimer.Close();
                timersTimer.Stop();
                timersTimer.Start();
            }
        }
    }
}
