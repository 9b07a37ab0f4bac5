using System;
using System.Threading;

namespace PCManualScale
{
    public class StableTimesModel
    {
        /// <summary>须保持稳定的时间 (毫秒)</summary>
        public int StableTimes { get; set; }
        /// <summary>当前重量是否在范围内 (由收到重量的一方随时写入)</summary>
        public bool StableTimesFlag { get; set; }
    }

    /// <summary>
    /// 重量稳定计时: Start 后 StableTimesFlag 连续为 true 满 StableTimes 毫秒, 以 true 触发 StableTimesReadCompleted;
    /// 其间 StableTimesFlag 为 false 则重新计时; 计时中 Stop 以 false 触发
    /// </summary>
    public class StableTimesClass
    {
        private const int Interval = 50;
        public StableTimesModel stableTimesModel { get; set; }
        public event Action<object> StableTimesReadCompleted;
        private Timer timer;
        /// <summary>StableTimesFlag 连续为 true 的起点; 为 false 时为 null</summary>
        private DateTime? stableSince;
        private readonly object sync = new object();

        public void Start()
        {
            lock (sync)
            {
                timer?.Dispose();
                stableSince = null;
                timer = new Timer(Tick, null, Interval, Interval);
            }
        }

        public void Stop()
        {
            bool running;
            lock (sync)
            {
                running = timer != null;
                timer?.Dispose();
                timer = null;
            }
            if (running) StableTimesReadCompleted?.Invoke(false);
        }

        private void Tick(object state)
        {
            lock (sync)
            {
                if (timer == null) return;
                if (!stableTimesModel.StableTimesFlag)
                    stableSince = null;
                else if (stableSince == null)
                    stableSince = DateTime.Now;
                if (stableSince == null || (DateTime.Now - stableSince.Value).TotalMilliseconds < stableTimesModel.StableTimes) return;
                timer.Dispose();
                timer = null;
            }
            StableTimesReadCompleted?.Invoke(true);
        }
    }
}
