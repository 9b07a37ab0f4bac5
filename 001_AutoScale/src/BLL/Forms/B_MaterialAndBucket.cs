using System.Data;
using AutoScale.DAL;

namespace AutoScale.BLL.Forms
{
    /// <summary>
    /// 原料及料桶
    /// </summary>
    public class B_MaterialAndBucket
    {
        /// <summary>
        /// 各料桶的有效库存: BucketNo (如 NO.01), Qty
        /// </summary>
        public DataSet GetBucketsQty()
        {
            return DbHelperSQL.Query("SELECT BucketNo, SUM(Qty) Qty FROM t_BAS_BucketStock WHERE Validflag=1 GROUP BY BucketNo");
        }
    }
}
