/*
 * Hosts a static Modbus TCP server wrapper and feeds it bucket quantities read from the database.
 * StartModbusTcpServer creates the ModbusTcpInf instance and forwards its work-order refresh
 * notification through the static CustomFunCodeRefreshWOEvent. It has to run before SetBucketQty;
 * until then that method's calls fail and are silently dropped. GetBucketQty maps database rows
 * for buckets NO.01 to NO.24 onto keys 1 to 24 and hands them to SetBucketQty. GetWorderOrderInfo
 * looks up a work order's formula code and target batch count, and returns empty values when
 * nothing is found.
 */
using AutoScale.BLL.Forms;
using ModbusInterface;
using System;
using System.Collections.Generic;
using System.Data;

namespace AutoScale.Business
{
    public class ModbusServer
    {
        /// <summary>
        /// Single server instance shared by all static members; null until StartModbusTcpServer
        /// runs, and replaced by each later call.
        /// </summary>
        static ModbusTcpInf mti;
        /// <summary>
        /// Raised with true whenever the server reports a write to the work-order area; subscribers
        /// receive the value as object.
        /// </summary>
        public static event CustomFunCodeRefreshWOArgs CustomFunCodeRefreshWOEvent;

        /// <summary>
        /// 启动ModbusTcp服务端
        /// </summary>
        /// <param name="CommType">2为适用于大屏,3为适用于MES</param>
        public static void StartModbusTcpServer(int CommType)
        {
            try
            {
                // Calling this again creates a new instance, and the forwarding handler is
                // attached only to that new instance.
                mti = new ModbusTcpInf(CommType, "AWS01");
                mti.CustomFunCodeRefreshWOEvent += CustomFunCodeRefreshWO;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 从数据库获取料桶情况并更新输出区
        /// </summary>
        public static void GetBucketQty()
        {
            
            try
            {
                // Only the first table is read; a null DataSet or one with no tables leaves the
                // dictionary empty, so nothing is pushed.
                DataSet ds = new B_MaterialAndBucket().GetBucketsQty();
                Dictionary<int, int> BucketDataVale = new Dictionary<int, int>();
                if(ds != null)
                {
                    if(ds.Tables.Count > 0)
                    {
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            // Only bucket numbers "NO.01" to "NO.24" are mapped, to keys 1 to 24,
                            // and other values are skipped. Qty is parsed as double and cast to
                            // int, which drops the fraction, so "12.7" becomes 12. A repeated
                            // bucket number makes Add throw; the exception reaches the caller and
                            // nothing is pushed.
                            switch(row["BucketNo"].ToString())
                            {
                                case "NO.01":
                                    BucketDataVale.Add(1, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.02":
                                    BucketDataVale.Add(2, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.03":
                                    BucketDataVale.Add(3, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.04":
                                    BucketDataVale.Add(4, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.05":
                                    BucketDataVale.Add(5, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.06":
                                    BucketDataVale.Add(6, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.07":
                                    BucketDataVale.Add(7, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.08":
                                    BucketDataVale.Add(8, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.09":
                                    BucketDataVale.Add(9, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.10":
                                    BucketDataVale.Add(10, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.11":
                                    BucketDataVale.Add(11, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.12":
                                    BucketDataVale.Add(12, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.13":
                                    BucketDataVale.Add(13, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.14":
                                    BucketDataVale.Add(14, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.15":
                                    BucketDataVale.Add(15, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.16":
                                    BucketDataVale.Add(16, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.17":
                                    BucketDataVale.Add(17, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.18":
                                    BucketDataVale.Add(18, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.19":
                                    BucketDataVale.Add(19, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.20":
                                    BucketDataVale.Add(20, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.21":
                                    BucketDataVale.Add(21, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.22":
                                    BucketDataVale.Add(22, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.23":
                                    BucketDataVale.Add(23, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                                case "NO.24":
                                    BucketDataVale.Add(24, (int)double.Parse(row["Qty"].ToString()));
                                    break;
                            }
                        }
                    }
                }
                // Also called when the dictionary is empty, in which case the loop sends nothing.
                SetBucketQty(BucketDataVale);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 设置MODBUS料桶输出
        /// </summary>
        /// <param name="dic"></param>
        public static void SetBucketQty(Dictionary<int, int> dic)
        {
            try
            {
                // Each bucket is sent separately. The first exception stops the loop and is
                // swallowed, including the one from a null mti before the server starts. Later
                // buckets are then not sent, and the caller sees no error.
                foreach (var bucket in dic)
                {
                    mti.SetBucketQty(bucket.Key, bucket.Value);
                }
            }
            catch
            {
                ;
            }
        }
        /// <summary>
        /// 获取工单配方代码与下料数
        /// </summary>
        /// <param name="WorkOrder"></param>
        /// <param name="_FormulaCode"></param>
        /// <param name="_PlanBatch"></param>
        private static void GetWorderOrderInfo(string WorkOrder, ref string _FormulaCode, ref int _PlanBatch)
        {
            try
            {
                // A null or empty work order and a lookup that returns no rows both yield an empty
                // formula code and a batch count of 0.
                if (string.IsNullOrEmpty(WorkOrder))
                {
                    _FormulaCode = string.Empty;
                    _PlanBatch = 0;
                }
                else
                {
                    DataTable dt = new B_WorkOrder().GetWorkOrderInfoForModbus(WorkOrder);
                    if (dt.Rows.Count <= 0)
                    {
                        _FormulaCode = string.Empty;
                        _PlanBatch = 0;                        
                    }
                    else
                    {
                        _FormulaCode = dt.Rows[0]["FormulaCode"].ToString();
                        // Only the first row is used; if TargetBatchNum is not an integer string,
                        // int.Parse throws and the exception is rethrown.
                        _PlanBatch = int.Parse(dt.Rows[0]["TargetBatchNum"].ToString());
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 处理ModbusTcp服务端开始工单区地址写入的事件
        /// </summary>
        static void CustomFunCodeRefreshWO()
        {
            //发出更新工单事件
            if (CustomFunCodeRefreshWOEvent != null)
                CustomFunCodeRefreshWOEvent(true);
        }

        /// <summary>
        /// Signature of CustomFunCodeRefreshWOEvent; the only value the forwarding handler ever
        /// passes is true.
        /// </summary>
        public delegate void CustomFunCodeRefreshWOArgs(object obj);
    }
}
