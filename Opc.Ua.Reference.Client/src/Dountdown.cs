/*
 * Runs a restartable one-shot countdown. Start saves its arguments and restarts a
 * System.Timers.Timer, and when the interval passes the Elapsed handler stops the timer and raises
 * TimeElapsedComplete with those saved arguments, so the event fires once per Start.
 */
using static Opc.Ua.Reference.Client.Event.ReceiveEvent;
using System;
using System.Timers;

namespace Opc.Ua.Reference.Client
{
    /// <summary>
    /// 倒计时
    /// </summary>
    public class Dountdown
    {
        /// <summary>
        /// 倒计时计数器
        /// </summary>
        Timer timersTimer;
        /// <summary>
        /// 倒计时结束后执行的事件
        /// </summary>
        public event DountdownEventArgs TimeElapsedComplete;
        /// <summary>
        /// Set by Start and read when the timer fires; a later Start replaces it before the timer
        /// restarts.
        /// </summary>
        private object[] ActionEventArgs=null;

        /// <summary>
        /// 初始化倒计时
        /// </summary>
        /// <param name="Times">倒计时时间(秒）</param>
        public Dountdown(Int32 Times)
        {
            //创建一个定时器
            timersTimer = new Timer();
            timersTimer.Enabled = false;

            //每次间隔Times秒，如果timersTimer.Enabled = true，那么此事件将循环执行
            timersTimer.Interval = Times * 1000;
            // Times is in seconds, so Times = 5 gives a 5000 ms interval; zero or a negative value
            // makes the Interval setter throw.
            timersTimer.Elapsed += new ElapsedEventHandler(timersTimer_Elapsed);
        }

        private void timersTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (timersTimer != null)
            {
                // Stopping here turns the normally repeating timer into a one-shot.
                timersTimer.Stop();
            }
            // Runs on the timer's thread-pool thread, not on the thread that called Start.
            TimeElapsedComplete?.Invoke(ActionEventArgs);
        }

        /// <summary>
        /// 终止倒计时
        /// </summary>
        public void Stop()
        {
            if (timersTimer != null)
            {
                timersTimer.Stop();
            }
        }

        /// <summary>
        /// 开始倒计时
        /// </summary>
        /// <param name="Params">带入参数</param>
        public void Start(params object[] Params)
        {
            // Stored before the restart so the handler always sees the arguments of the latest
            // Start.
            ActionEventArgs = Params;
            if (timersTimer != null)
            {
                //终止一次。若之前没有启动可以去掉
                timersTimer.Stop();
                //开始启动一次定时器，显然，开始startTimer就会进入timersTimer_Elapsed那个事件函数
                timersTimer.Start();
            }
        }
    }
}
