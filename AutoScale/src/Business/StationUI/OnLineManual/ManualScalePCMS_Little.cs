/*
 * Handles each network reading from the scale by resetting the offline counter and leaving the
 * parsing to GetScaleWeightData. It then queues the current work order's weight updates onto the
 * UI thread. Finally it sets the stability flag from the new weight against the work order's
 * limits.
 */
using Common;
using System;
using System.Windows;

namespace AutoScale.Business.StationUI.OnLineManual
{
    public class ManualScalePCMS_Little : ManualScalePCMS
    {
        public ManualScalePCMS_Little() : base() { }
        public ManualScalePCMS_Little(string stationName) : base(stationName) { }

        /// <summary>
        /// 根据秤芯类型获取到的重量数据
        /// </summary>
        protected override void netGetWeight_DataReceived(object sender, string data)
        {
            try
            {
                //通过网口读取称芯数据的的秤，每次有信号返回时就重置断网时间//200812
                ScaleOffLineTime = 0;

                // Every message goes to this parse with no length check, and any exception it
                // raises reaches the catch below.
                decimal weight = GetScaleWeightData(data);
                this.Dispatcher.BeginInvoke(new Action
                (
                    () =>
                    {
                        CurrentWorkOrder.CurrentState.ScaleState = true;
                        CurrentWorkOrder.CurrentState.RealWeight = weight;
                        // Net weight above the previous total, e.g. 80 read with PreSumWeight 50
                        // gives 30.
                        CurrentWorkOrder.CurrentState.RealWeightValue = weight - PreSumWeight;
                    }
                ));
                // Judged on the weight just received, not RealWeight, which the queued UI update
                // sets later; both limits are inclusive.
                stWeighingTimes.stableTimesModel.StableTimesFlag = ((weight <= CurrentWorkOrder.CurrentState.WeightUpperLimit) && (weight >= CurrentWorkOrder.CurrentState.WeightLowerLimit));
            }
            catch (Exception ex)
            {
                // The error is logged before the blocking message box is shown.
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }

        }
    }
}
