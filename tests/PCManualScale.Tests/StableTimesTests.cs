using System.Collections.Concurrent;
using System.Threading;
using PCManualScale;
using Xunit;

namespace PCManualScale.Tests
{
    /// <summary>
    /// The stable-weight decision as the manual stations use it: the weight handler keeps writing
    /// StableTimesFlag (weight within the limits), Start begins the wait, and only a weight held within
    /// the limits for StableTimes ms confirms it.
    /// </summary>
    public class StableTimesTests
    {
        static (StableTimesClass, BlockingCollection<object>) Timer(int ms)
        {
            var st = new StableTimesClass { stableTimesModel = new StableTimesModel { StableTimes = ms } };
            var results = new BlockingCollection<object>();
            st.StableTimesReadCompleted += flag => results.Add(flag);
            return (st, results);
        }

        [Fact]
        public void WeightHeldWithinTheLimitsConfirmsOnlyAfterTheWholeStableTime()
        {
            var (st, results) = Timer(500);
            st.Start();
            st.stableTimesModel.StableTimesFlag = true;
            Thread.Sleep(300);
            st.stableTimesModel.StableTimesFlag = false;   // the weight left the limits: the count starts again
            Thread.Sleep(300);
            st.stableTimesModel.StableTimesFlag = true;
            Assert.False(results.TryTake(out _, 350));
            Assert.True(results.TryTake(out object flag, 3000));
            Assert.Equal(true, flag);
            Assert.False(results.TryTake(out _, 300));
        }

        [Fact]
        public void StopBeforeTheTimeReportsFalse()
        {
            var (st, results) = Timer(300);
            st.stableTimesModel.StableTimesFlag = true;
            st.Start();
            st.Stop();
            Assert.True(results.TryTake(out object flag, 1000));
            Assert.Equal(false, flag);
            Assert.False(results.TryTake(out _, 600));
            st.Stop();
            Assert.False(results.TryTake(out _, 100));
        }
    }
}
