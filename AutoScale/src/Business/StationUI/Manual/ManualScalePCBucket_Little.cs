/*
 * Handles readings from a small bucket scale: GetScaleWeightData parses the frame, the weight is
 * posted to the current work order on the UI thread, and a check against the order's weight limits
 * sets the stable-times flag.
 */
using System;
using Common;
using System.Windows;

namespace AutoScale.Business.StationUI.Manual
{
    /// <summary>
    /// 小称（投料框） 小称只支持一个称
    /// </summary>
    public class ManualScalePCBucket_Little : ManualScalePCBucket
    {
        public ManualScalePCBucket_Little()
            : base()
        { }

        public ManualScalePCBucket_Little(string StationName)
           : base(StationName)
        { }


        protected override void netGetWeight_DataReceived(object sender, string data)
        {
            try
            {
                this.ScaleOffLineTime = 0;
                decimal weight = this.GetScaleWeightData(data);
                // The UI update is only queued, while the flag below is set at once on the
                // receiving thread. Example: weight 12.5 with PreSumWeight 10 gives
                // RealWeightValue 2.5.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    CurrentWorkOrder.CurrentState.ScaleState = true;
                    CurrentWorkOrder.CurrentState.RealWeight = weight;
                    CurrentWorkOrder.CurrentState.RealWeightValue = weight - PreSumWeight;
                }));

                // 判断此时重量是否处于称量上下限之间，若是则auto放料按钮高亮，否则不高亮
                this.stWeighingTimes.stableTimesModel.StableTimesFlag = weight <= CurrentWorkOrder.CurrentState.WeightUpperLimit && weight >= CurrentWorkOrder.CurrentState.WeightLowerLimit;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.PC称量通讯异常);
                MessageBox.Show(ex.Message);
            }
        }
    }
}
