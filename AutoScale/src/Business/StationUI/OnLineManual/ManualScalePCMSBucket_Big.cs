/*
 * Bucket station variant whose scale sends fixed 11-character frames. Every frame resets the
 * offline counter. The weight is taken from characters 2 to 8, posted to the work order state
 * through the UI dispatcher, and checked against the weight limits to set the stable-time flag.
 */
using AutoScale.Business.Common.SystemClass;
using Common;
using DeviceService;
using DeviceService.NetWork;
using DeviceService.NetWork.ReceiveEvent;
using System;
using System.Windows;
using System.Windows.Media.Animation;


namespace AutoScale.Business.StationUI.OnLineManual
{
    public class ManualScalePCMSBucket_Big : ManualScalePCMSBucket
    {
        public ManualScalePCMSBucket_Big() : base()
        {

        }

        public ManualScalePCMSBucket_Big(string stationName) : base(stationName)
        {

        }

        protected override void netGetWeight_DataReceived(object sender, string data)
        {
            try
            {
                ScaleOffLineTime = 0;
                //特殊协议处理 「IIII-SST」为接收到的数据
                if (data.Length == 11)
                {
                    decimal decWeight;
                    decWeight = default(decimal);
                    // Example: the 11-character frame "XY0012.50ZZ" gives "0012.50", which parses
                    // as 12.50. Frames of any other length, and slices that do not parse, are
                    // dropped.
                    data = data.Substring(2, 7);
                    if (decimal.TryParse(data, out decWeight))
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            CurrentWorkOrder.CurrentState.ScaleState = true;
                            CurrentWorkOrder.CurrentState.RealWeight = decWeight;
                            // RealWeightValue is the net weight: the received weight minus
                            // PreSumWeight.
                            CurrentWorkOrder.CurrentState.RealWeightValue = decWeight - PreSumWeight;
                        }), null);

                        // Uses the weight just received, not RealWeight, which the queued
                        // dispatcher update sets later.
                        stWeighingTimes.stableTimesModel.StableTimesFlag = decWeight <= CurrentWorkOrder.CurrentState.WeightUpperLimit && decWeight >= CurrentWorkOrder.CurrentState.WeightLowerLimit;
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
