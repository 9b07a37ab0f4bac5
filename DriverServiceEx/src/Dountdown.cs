using System;
using System.Timers;
using DriverServiceEx.ReceiveEvent;

namespace DriverServiceEx
{
    /// <summary>
    /// 倒计时: Start 后 Times 秒未 Stop, 以 Start 带入的参数触发 TimeElapsedComplete (一次)
    /// </summary>
    public class Dountdown
    {
        private Timer timersTimer;
        private object[] ActionEventArgs = null;
        public event DountdownEventArgs TimeElapsedComplete;

        /// <param name="Times">倒计时时间(秒)</param>
        public Dountdown(Int32 Times)
        {
            timersTimer = new Timer(Times * 1000) { AutoReset = false };
            timersTimer.Elapsed += (sender, e) => TimeElapsedComplete?.Invoke(ActionEventArgs);
        }

        public void Start(params object[] Params)
        {
            ActionEventArgs = Params;
            timersTimer.Stop();
            timersTimer.Start();
        }

        public void Stop()
        {
            timersTimer.Stop();
        }
    }
}
