/*
 * Wraps one System.Timers.Timer per node name and function code, plus read, write and cycle flags
 * for that node. The constructor creates the timer stopped, with the given timeout as its
 * interval, and hooks the elapsed handler. Start restarts the countdown and Stop halts it. If the
 * interval passes first, the handler stops the timer and raises TimeElapsedComplete with the node
 * name and true. The Elapsed event runs on a thread-pool thread, so subscribers are called off the
 * caller's thread.
 */
using System.Timers;

namespace MIMETIA.FreePortComm
{
    class DuFunction
    {
        #region 公共属性
        /// <summary>
        /// 结点标识
        /// </summary>
        public string duName { get; set; }
        /// <summary>
        /// 标志
        /// </summary>
        public int ComAddr { get; set; }
        /// <summary>
        /// 长度
        /// </summary>
        public int Length { get; set; }
        /// <summary>
        /// 功能代码标志
        /// </summary>
        public bool Flag { get; set; }
        /// <summary>
        /// 读标志
        /// </summary>
        public bool RFlag { get; set; }
        /// <summary>
        /// 写标志
        /// </summary>
        public bool WFlag { get; set; }
        public FCodeEnum FunctionCode
        {
            get;
            set;
        }
        public int[] OperationFlag { get; set; }
        private byte _LiFlag = 0;
        /// <summary>
        /// The setter wraps 255 back to 0, so the flag cycles through 0 to 254; for example,
        /// assigning 255 stores 0.
        /// </summary>
        public byte LiFlag
        {
            get { return _LiFlag; }
            set { if (value >= 255) _LiFlag = 0; else _LiFlag = value; }
        }
        #endregion

        public delegate void DountdownEventArgs(string duName, bool result);
        public event DountdownEventArgs TimeElapsedComplete;

        public System.Timers.Timer timersTimer;
        /// <summary>
        /// TimeOut is in milliseconds and becomes the timer interval; Enabled stays false until
        /// Start is called.
        /// </summary>
        public DuFunction(string duName, FCodeEnum FunctionCode, int TimeOut)
        {
            this.duName = duName;
            this.FunctionCode = FunctionCode;
            timersTimer = new System.Timers.Timer();
            timersTimer.Enabled = false;
            timersTimer.Interval = TimeOut;
            timersTimer.Elapsed += new ElapsedEventHandler(timersTimer_Elapsed);
        }

        /// <summary>
        /// 超时后，执行的例程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timersTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (timersTimer != null)
            {
                timersTimer.Close();
                timersTimer.Stop();
            }
            // Stopping the timer first makes each Start produce at most one timeout notification,
            // even though the timer would otherwise repeat.
            TimeElapsedComplete?.Invoke(duName, true);
        }

        /// <summary>
        /// 停止计时
        /// </summary>
        public void Stop()
        {
            if (timersTimer != null)
            {
                timersTimer.Close();
                timersTimer.Stop();
            }
        }
        /// <summary>
        /// 重新开始计时
        /// </summary>
        /// <param name="Params"></param>
        public void Start(params object[] Params)
        {
            // Stopping before starting resets the countdown, so each call measures a full interval
            // from now.
            if (timersTimer != null)
            {
                timersTimer.Close();
                timersTimer.Stop();
                timersTimer.Start();
            }
        }

    }
}
