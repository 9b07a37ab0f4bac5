/*
 * Bucket station variant that leaves frame decoding to GetScaleWeightData. Every frame resets the
 * offline counter, updates the work order weights through the UI dispatcher, and sets the
 * stable-time flag from the weight limits.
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
    public class ManualScalePCMSBucket_Little : ManualScalePCMSBucket
    {
        public ManualScalePCMSBucket_Little() : base()
        {

        }

        public ManualScalePCMSBucket_Little(string stationName) : base(stationName)
        {

        }

        protected override void netGetWeight_DataReceived(object sender, string data)
        {
            try
            {
                ScaleOffLineTime = 0;
                // Frames are not filtered by length here. Any exception from GetScaleWeightData is
                // logged and shown in a message box.
                decimal weight = GetScaleWeightData(data);

                // The state update is queued. The limit check below uses inclusive bounds: with
                // limits 9.5 and 10.5, a weight of 10.5 gives true and 10.6 gives false.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    CurrentWorkOrder.CurrentState.ScaleState = true;
                    CurrentWorkOrder.CurrentState.RealWeight = weight;
                    // Net weight: the gross weight minus PreSumWeight.
                    CurrentWorkOrder.CurrentState.RealWeightValue = weight - PreSumWeight;
                }), null);
                // Judged on the weight just received, not RealWeight, which the BeginInvoke update
                // sets later.
                stWeighingTimes.stableTimesModel.StableTimesFlag = weight <= CurrentWorkOrder.CurrentState.WeightUpperLimit && weight >= CurrentWorkOrder.CurrentState.WeightLowerLimit;

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Fatal);
                MessageBox.Show(ex.Message);
            }
        }
    }
}
