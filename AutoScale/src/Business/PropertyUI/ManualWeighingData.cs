/*
 * Plain data holder for one manual weighing: a work order id, batch counters, an end value and
 * five material and weight slots. The constructor fills all five slots, so callers can set values
 * on any slot without a null check.
 */
namespace AutoScale.Business.PropertyUI
{
    public class ManualWeighingData
    {
        public ManualWeighingData()
        {
            UpLoadWeighingData_1 = new ManualUpLoadWeighingData();
            UpLoadWeighingData_2 = new ManualUpLoadWeighingData();
            UpLoadWeighingData_3 = new ManualUpLoadWeighingData();
            UpLoadWeighingData_4 = new ManualUpLoadWeighingData();
            UpLoadWeighingData_5 = new ManualUpLoadWeighingData();

        }

        public int WorkOrderid { get; set; }

        public int Batch { get; set; }

        public int CurrentBatch { get; set; }

        public int WeighingEnd { get; set; }



        public ManualUpLoadWeighingData UpLoadWeighingData_1 { get; set; }

        public ManualUpLoadWeighingData UpLoadWeighingData_2 { get; set; }

        public ManualUpLoadWeighingData UpLoadWeighingData_3 { get; set; }

        public ManualUpLoadWeighingData UpLoadWeighingData_4 { get; set; }

        public ManualUpLoadWeighingData UpLoadWeighingData_5 { get; set; }
    }

    /// <summary>
    /// Materialid and WeightValue stay 0 until a caller sets them.
    /// </summary>
    public class ManualUpLoadWeighingData
    {
        public int Materialid { get; set; }

        public double WeightValue { get; set; }
    }
}
