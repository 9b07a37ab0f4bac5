/*
 * Small-scale station that, when built with a station name, also opens a serial port described by
 * the RSCOM app setting and routes that port's events to rs_ChangeDataReceived. Weight frames are
 * handled as in the small bucket variant: parsed, pushed to the work order on the UI thread, and
 * checked against the weight limits.
 */
using System;
using System.Linq;
using System.Configuration;
using RS4In4Out;
using Common;
using System.Windows;

namespace AutoScale.Business.StationUI.Manual
{
    public class ManualScalePCLittle : ManualScalePC
    {
        /// <summary>
        /// This constructor opens no serial port.
        /// </summary>
        public ManualScalePCLittle()
            : base()
        { }

        public ManualScalePCLittle(string StationName)
            : base(StationName)
        {
            try
            {
                string[] configBefore = ConfigurationManager.AppSettings["RSCOM"].ToString().Split(',');
                // RSCOM must hold exactly five comma-separated values, a string followed by four
                // integers; the third is cast to Parity (0 is None) and the fifth to StopBits (1
                // is One). Any other count leaves rs unset without an error.
                if (configBefore.Count() == 5)
                {
                    rs = new RSPort(configBefore[0], int.Parse(configBefore[1]), (System.IO.Ports.Parity)int.Parse(configBefore[2]), int.Parse(configBefore[3]), (System.IO.Ports.StopBits)int.Parse(configBefore[4]));
                    rs.ChangeDataReceived += new ReceiveEvent.DictionaryDataReceivedHandler(rs_ChangeDataReceived);
                    rs.Open();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.PC称量通讯异常);
                MessageBox.Show(ex.Message);
            }
        }


        protected override void netGetWeight_DataReceived(object sender, string data)
        {
            try
            {
                this.ScaleOffLineTime = 0;
                decimal weight = this.GetScaleWeightData(data);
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
