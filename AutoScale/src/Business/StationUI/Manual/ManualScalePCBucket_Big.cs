/*
 * Handles text frames from a large bucket scale: an 11-character frame has the 7 characters from
 * index 2 parsed as the weight, which is posted to the current work order on the UI thread and
 * checked against the order's weight limits to set the stable-times flag.
 */
using System;
using System.Windows;

namespace AutoScale.Business.StationUI.Manual
{
    /// <summary>
    /// 大称（投料框） 支持2个称
    /// </summary>
    public class ManualScalePCBucket_Big : ManualScalePCBucket
    {
        public ManualScalePCBucket_Big()
            : base()
        { }

        public ManualScalePCBucket_Big(string StationName)
           : base(StationName)
        { }


        protected override void netGetWeight_DataReceived(object sender, string data)
        {
            try
            {
                // Resets the offline counter on any received frame, even one that is later
                // ignored.
                ScaleOffLineTime = 0;
                // Frames of any other length are dropped without updating the weight.
                if (data.Length == 11)
                {
                    decimal weight = 0;
                    data = data.Substring(2, 7);
                    if (decimal.TryParse(data, out weight))
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            CurrentWorkOrder.CurrentState.ScaleState = true;
                            CurrentWorkOrder.CurrentState.RealWeight = weight;
                            CurrentWorkOrder.CurrentState.RealWeightValue = weight - PreSumWeight;
                        }));
                        // 判断此时重量是否处于称量上下限之间，若是则auto放料按钮高亮
                        this.stWeighingTimes.stableTimesModel.StableTimesFlag = weight <= CurrentWorkOrder.CurrentState.WeightUpperLimit && weight >= CurrentWorkOrder.CurrentState.WeightLowerLimit;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
