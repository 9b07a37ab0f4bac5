/*
 * Adds serial-port input from configuration to the manual scale station and decodes network scale
 * frames into the current work order's weights. The constructor builds and opens the port, and the
 * data handler parses each frame, queues the UI update and sets the stable-times limit flag.
 */
using RS4In4Out;
using System;
using System.Linq;

namespace AutoScale.Business.StationUI.Manual
{
    public class ManualScalePCBig : ManualScalePC
    {
        /// <summary>
        /// Opens no serial port, because only the named-station constructor reads RSCOM.
        /// </summary>
        public ManualScalePCBig()
        {
        }
        public ManualScalePCBig(string StationName)
            : base(StationName)
        {
            try
            {
                string[] rsCOMArr = System.Configuration.ConfigurationManager.AppSettings["RSCOM"].ToString().Split(',');
                // RSCOM must hold exactly five comma-separated values: port name, baud rate,
                // parity number, data bits and stop-bits number; any other count skips the port
                // silently.
                if (rsCOMArr.Count() == 5)
                {
                    rs = new RSPort(rsCOMArr[0], int.Parse(rsCOMArr[1]), (System.IO.Ports.Parity)int.Parse(rsCOMArr[2]),
                            int.Parse(rsCOMArr[3]), (System.IO.Ports.StopBits)int.Parse(rsCOMArr[4]));
                    rs.ChangeDataReceived += rs_ChangeDataReceived;
                    rs.Open();
                }
            }
            catch (System.Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.palletException);
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        protected override void netGetWeight_DataReceived(object sender, string data)
        {
            try
            {
                // Any received data resets the offline counter, even a frame rejected below.
                ScaleOffLineTime = 0;
                if (data.Length == 11)
                {
                    decimal weight = 0;
                    // Keeps the seven characters from index 2, so a frame whose middle reads
                    // 0012.50 gives 12.50.
                    data = data.Substring(2, 7);
                    if (decimal.TryParse(data, out weight))
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            CurrentWorkOrder.CurrentState.ScaleState = true;
                            CurrentWorkOrder.CurrentState.RealWeight = weight;
                            // The net value subtracts PreSumWeight from the gross reading.
                            CurrentWorkOrder.CurrentState.RealWeightValue = weight - PreSumWeight;
                        }));
                        // Runs on the receiving thread, so the limit flag is judged against this
                        // reading, not RealWeight, which the queued dispatcher update sets later.
                        stWeighingTimes.stableTimesModel.StableTimesFlag = weight <= CurrentWorkOrder.CurrentState.WeightUpperLimit
                            && weight >= CurrentWorkOrder.CurrentState.WeightLowerLimit;
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
    }
}
