/*
 * Holds the manual weighing settings and fills them from the first row of the table that
 * Common.XMLHelper.GetXmlToDataTable returns for "ManualScaleParam". GetMSWeightParams must run
 * before the properties hold anything but their defaults.
 */
using System;

namespace AutoScale.Business.CustomModel
{
    /// <summary>
    /// 手动称重参数
    /// </summary>
    public class ManualWeightingParameter
    {
        /// <summary>
        /// 零位上限
        /// </summary>
        public decimal ZeroUpperlimit { get; set; }
        /// <summary>
        /// 零位下限
        /// </summary>
        public decimal ZeroLowerlimit { get; set; }
        /// <summary>
        /// 零点稳定次数
        /// </summary>
        public decimal ZeroStableTimes { get; set; }
        /// <summary>
        /// 物料稳定次数
        /// </summary>
        public decimal WeightStableTimes { get; set; }
        /// <summary>
        /// 手动去皮
        /// </summary>
        public Boolean IsManualTare { get; set; }
        /// <summary>
        /// 斗门自动关闭时间
        /// </summary>
        public decimal BucketAutoCloseTime { get; set; }

        /// <summary>
        /// 获取手工称重的参数
        /// </summary>
        public void GetMSWeightParams()
        {
            try
            {
                System.Data.DataTable dt = global::Common.XMLHelper.GetXmlToDataTable("ManualScaleParam");
                // With a null or empty table nothing is assigned and no error is raised, so the
                // properties keep their earlier values.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Each cell goes through ToString and then Convert.ToDecimal, so an empty or
                    // non-numeric cell throws FormatException, and the properties set before it
                    // keep their new values.
                    ZeroUpperlimit = Convert.ToDecimal(dt.Rows[0]["ZeroUpperlimit"].ToString());
                    ZeroLowerlimit = Convert.ToDecimal(dt.Rows[0]["ZeroLowerlimit"].ToString());
                    ZeroStableTimes = Convert.ToDecimal(dt.Rows[0]["ZeroStableTimes"].ToString());
                    WeightStableTimes = Convert.ToDecimal(dt.Rows[0]["WeightStableTimes"].ToString());
                    // Only the exact text "Y" turns manual tare on; "y", "N" or anything else
                    // gives false.
                    IsManualTare = dt.Rows[0]["IsManualTare"].ToString() == "Y" ? true : false;
                    BucketAutoCloseTime = Convert.ToDecimal(dt.Rows[0]["BucketAutoCloseTime"].ToString());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
