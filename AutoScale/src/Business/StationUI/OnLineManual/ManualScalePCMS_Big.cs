/*
 * Overrides the network data handler for a scale whose readings arrive as fixed-length text. Each
 * 11-character message is cut to its seven-character middle and parsed as a decimal. The value is
 * pushed onto the current work order's state through the Dispatcher, and checked against the work
 * order's weight limits to set the stability flag.
 */
using System;
using System.Windows;

namespace AutoScale.Business.StationUI.OnLineManual
{
    public class ManualScalePCMS_Big : ManualScalePCMS
    {
        public ManualScalePCMS_Big(): base() { }
        public ManualScalePCMS_Big(string stationName): base(stationName) { }

        /// <summary>
        /// 根据秤芯类型获取到的重量数据
        /// </summary>
        protected override void netGetWeight_DataReceived(object sender, string data)
        {
            try
            {
                //通过网口读取称芯数据的的秤，每次有信号返回时就重置断网时间//200812
                ScaleOffLineTime = 0;

                // Messages of any other length are ignored, though the offline counter above was
                // already reset.
                if (data.Length == 11)
                {
                    decimal weight = 0;

                    // Keeps characters 2 to 8, e.g. "xx0012.50yy" gives "0012.50".
                    data = data.Substring(2, 7);
                    // If the slice is not a number, neither state nor flag changes.
                    if (decimal.TryParse(data, out weight))
                    {
                        // State is updated on the UI thread, while the stability flag below is
                        // computed at once from the weight just received.
                        this.Dispatcher.BeginInvoke(new Action
                        (
                            () =>
                            {
                                CurrentWorkOrder.CurrentState.ScaleState = true;
                                CurrentWorkOrder.CurrentState.RealWeight = weight;
                                // Net reading: a weight of 120.5 with PreSumWeight 100 gives 20.5.
                                CurrentWorkOrder.CurrentState.RealWeightValue = weight - PreSumWeight;
                            }
                        ));
                        stWeighingTimes.stableTimesModel.StableTimesFlag = ((weight <= CurrentWorkOrder.CurrentState.WeightUpperLimit) && (weight >= CurrentWorkOrder.CurrentState.WeightLowerLimit));
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only shown to the user here, not logged.
                MessageBox.Show(ex.Message);
            }

        }
    }
}
