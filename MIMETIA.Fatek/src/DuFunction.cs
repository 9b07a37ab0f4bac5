/*
 * Tracks a timeout for one named function code using a System.Timers.Timer that starts disabled,
 * with its interval set from the constructor's TimeOut. Start begins the countdown and Stop halts
 * it. When the interval elapses, the handler shuts the timer down and raises TimeElapsedComplete
 * with duName. LiFlag is a separate byte counter that wraps to zero.
 */
using System.Timers;

namespace MIMETIA.Fatek
{
    /// <summary>
    /// 功能代码
    /// </summary>
    class DuFunction
    {
        /// <summary>
        /// The handler receives duName so a single subscriber can tell which function's timeout
        /// fired.
        /// </summary>
        public delegate void DountdownEventArgs(string duName);
        public event DountdownEventArgs TimeElapsedComplete;
        /// <summary>
        /// 功能代码标题
        /// </summary>
        public string duName { get; set; }
        /// <summary>
        /// 通讯站号
        /// </summary>
        public int ComAddr { get; set; }
        /// <summary>
        /// 通讯字符长度
        /// </summary>
        public int Length { get; set; }
        /// <summary>
        /// 设置标志符
        /// </summary>
        public bool Flag { get; set; }
        /// <summary>
        /// 设置读标志符
        /// </summary>
        public bool RFlag { get; set; }
        /// <summary>
        /// 设置写标志符
        /// </summary>
        public bool WFlag { get; set; }
        /// <summary>
        /// 功能代码
        /// </summary>
        public FCodeEnum FunctionCode { get; set; }
        /// <summary>
        /// 计数器
        /// </summary>
        public System.Timers.Timer timersTimer;

        /// <summary>
        /// 功能代码构造函数
        /// </summary>
        /// <param name="duName">功能代码标题</param>
        /// <param name="FunctionCode">读写功能标识符</param>
        /// <param name="TimeOut">读写超时时间</param>
        public DuFunction(string duName, FCodeEnum FunctionCode, int TimeOut)
        {
            this.duName = duName;
            this.FunctionCode = FunctionCode;
            timersTimer = new System.Timers.Timer();
            // Disabled here so no countdown runs until Start is called.
            timersTimer.Enabled = false;
            // Interval is in milliseconds; a TimeOut of zero or less makes the timer throw
            // ArgumentException.
            timersTimer.Interval = TimeOut;
            timersTimer.Elapsed += new ElapsedEventHandler(timersTimer_Elapsed);
        }
        byte _LiFlag = 0;
        /// <summary>
        /// 控制线程的临时变量
        /// </summary>
        public byte LiFlag
        {
            get { return _LiFlag; }
            set
            {
                // Keeps the value in 0..254: incrementing from 254 yields 255, which is stored as
                // 0.
                if (value >= 255)
                {
                    _LiFlag = 0;
                }
                else
                {
                    _LiFlag = value;
                }
            }
        }

        private void timersTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (timersTimer != null)
            {
                timersTimer.Close();
                timersTimer.Stop();
            }
            // The timer is shut down before subscribers run. Elapsed is raised on a thread-pool
            // thread, so subscribers run there and not on the thread that called Start.
            TimeElapsedComplete?.Invoke(duName);
        }

        /// <summary>
        /// 关闭当前计时器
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
        /// 开启当前计时器
        /// </summary>
        /// <param name="Params"></param>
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
