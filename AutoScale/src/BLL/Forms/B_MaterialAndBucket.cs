using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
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

        private const string VATColumns = "v.BigMotorRPM, v.BigMotorHighFreouency, v.BigMotorLowFreouency, v.BigMotorReductionRatio, v.BigMotorAngle, v.SmallMotorRPM, v.SmallMotorFreouency, v.SmallMotorReductionRatio, " +
            "v.FirstSpeed, v.FirstAngle, v.FirstInertia, v.SecondSpeed, v.SecondAngle, v.SecondTime, v.SecondInertia, v.ThirdSpeed, v.ThirdAngle, v.ThirdTime, v.ThirdInertia, v.InchingSpeed, v.InchingTime, v.InchingInertia";

        /// <summary>
        /// 原料主档: id, PartNo, PartName, PartClass, Units, UnitBagWeight, UnitBarcodeWeight, BarcodeFormat, UsefulLife, Notes, ValidFlag
        /// </summary>
        public DataTable GetMaterials()
        {
            return DbHelperSQL.Query("SELECT id, PartNo, PartName, PartClass, Units, UnitBagWeight, UnitBarcodeWeight, BarcodeFormat, UsefulLife, Notes, ValidFlag FROM t_BAS_Material ORDER BY PartNo").Tables[0];
        }

        /// <summary>
        /// 机台的料桶配置: id, BucketNo, cbPartNo (料号), EditTime
        /// </summary>
        public DataTable GetBuckets(string MachineID)
        {
            return DbHelperSQL.Query("SELECT id, BucketNo, PartNo AS cbPartNo, EditTime FROM t_BAS_Bucket WHERE MachineID = @MachineID ORDER BY BucketNo",
                new SqlParameter("@MachineID", int.Parse(MachineID))).Tables[0];
        }

        /// <summary>
        /// 存档原料主档: 表中新增, 修改, 删除的行写入 t_BAS_Material (一个事务)
        /// </summary>
        public void SaveParts(DataTable dt, DataGridView dgv)
        {
            string[] cols = { "PartNo", "PartName", "PartClass", "Units", "UnitBagWeight", "UnitBarcodeWeight", "BarcodeFormat", "UsefulLife", "Notes", "ValidFlag" };
            List<KeyValuePair<string, SqlParameter[]>> cmds = new List<KeyValuePair<string, SqlParameter[]>>();
            foreach (DataRow row in dt.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    cmds.Add(new KeyValuePair<string, SqlParameter[]>("DELETE FROM t_BAS_Material WHERE PartNo = @PartNo",
                        new[] { new SqlParameter("@PartNo", row["PartNo", DataRowVersion.Original]) }));
                    continue;
                }
                if (row.RowState != DataRowState.Added && row.RowState != DataRowState.Modified) continue;
                List<SqlParameter> ps = new List<SqlParameter>();
                foreach (string c in cols)
                    ps.Add(new SqlParameter("@" + c, c == "ValidFlag" && row[c] == DBNull.Value ? true : row[c]));
                if (row.RowState == DataRowState.Added)
                    cmds.Add(new KeyValuePair<string, SqlParameter[]>("INSERT INTO t_BAS_Material (" + string.Join(", ", cols) + ", CreateTime) VALUES (@" + string.Join(", @", cols) + ", GETDATE())", ps.ToArray()));
                else
                {
                    ps.Add(new SqlParameter("@id", row["id"]));
                    cmds.Add(new KeyValuePair<string, SqlParameter[]>("UPDATE t_BAS_Material SET " + string.Join(", ", Array.ConvertAll(cols, c => c + " = @" + c)) + " WHERE id = @id", ps.ToArray()));
                }
            }
            if (cmds.Count > 0) DbHelperSQL.ExecuteSqlTran(cmds);
            dt.AcceptChanges();
        }

        /// <summary>
        /// 原料可否删除: 没有料桶用它, 也没有未完成工单用它
        /// </summary>
        public bool CanBeDelete(string PartNo)
        {
            return Convert.ToInt32(DbHelperSQL.GetSingle("SELECT (SELECT COUNT(*) FROM t_BAS_Bucket WHERE PartNo = @PartNo) + " +
                "(SELECT COUNT(*) FROM t_MFG_WorkOrderFormula wf JOIN t_MFG_WorkOrder w ON w.WorkOrderNo = wf.WorkOrderNo WHERE wf.MaterialNo = @PartNo AND w.OrderState IN (1, 2))",
                new SqlParameter("@PartNo", PartNo))) == 0;
        }

        /// <summary>
        /// 有效原料: PartNo, PartName
        /// </summary>
        public DataTable GetPartNoList()
        {
            return DbHelperSQL.Query("SELECT PartNo, PartName FROM t_BAS_Material WHERE ValidFlag = 1 ORDER BY PartNo").Tables[0];
        }

        /// <summary>
        /// 存档料桶配置: 各行的料号 (cbPartNo) 及修改时间
        /// </summary>
        public void SaveBuckets(DataTable dt, DataGridView dgv)
        {
            List<KeyValuePair<string, SqlParameter[]>> cmds = new List<KeyValuePair<string, SqlParameter[]>>();
            foreach (DataRow row in dt.Rows)
            {
                if (row.RowState != DataRowState.Modified && row.RowState != DataRowState.Added) continue;
                cmds.Add(new KeyValuePair<string, SqlParameter[]>("UPDATE t_BAS_Bucket SET PartNo = @PartNo, EditTime = @EditTime WHERE id = @id",
                    new[] { new SqlParameter("@PartNo", row["cbPartNo"]), new SqlParameter("@EditTime", row["EditTime"] == DBNull.Value ? DateTime.Now : row["EditTime"]), new SqlParameter("@id", row["id"]) }));
            }
            if (cmds.Count > 0) DbHelperSQL.ExecuteSqlTran(cmds);
        }

        /// <summary>
        /// 有效库存: BucketNo, MaterialNo (每桶每料一行)
        /// </summary>
        public DataTable getBucketStocks()
        {
            return DbHelperSQL.Query("SELECT BucketNo, MaterialNo FROM t_BAS_BucketStock WHERE Validflag = 1 GROUP BY BucketNo, MaterialNo").Tables[0];
        }

        /// <summary>
        /// 料桶换料后: 桶内其他原料的有效库存清零 (Validflag 0), 清掉的数量记入库存调整
        /// </summary>
        public void uptBucketStocks(DataTable dtBucket)
        {
            List<KeyValuePair<string, SqlParameter[]>> cmds = new List<KeyValuePair<string, SqlParameter[]>>();
            foreach (DataRow row in dtBucket.Rows)
            {
                if (row.RowState == DataRowState.Deleted) continue;
                cmds.Add(new KeyValuePair<string, SqlParameter[]>("INSERT INTO t_BAS_BucketStockAdjustment (BucketNo, MaterialNo, Qty, AdjustTime) SELECT BucketNo, MaterialNo, -SUM(Qty), GETDATE() FROM t_BAS_BucketStock " +
                    "WHERE BucketNo = @BucketNo AND MaterialNo <> @PartNo AND Validflag = 1 GROUP BY BucketNo, MaterialNo",
                    new[] { new SqlParameter("@BucketNo", row["BucketNo"]), new SqlParameter("@PartNo", row["cbPartNo"]) }));
                cmds.Add(new KeyValuePair<string, SqlParameter[]>("UPDATE t_BAS_BucketStock SET Validflag = 0 WHERE BucketNo = @BucketNo AND MaterialNo <> @PartNo AND Validflag = 1",
                    new[] { new SqlParameter("@BucketNo", row["BucketNo"]), new SqlParameter("@PartNo", row["cbPartNo"]) }));
            }
            if (cmds.Count > 0) DbHelperSQL.ExecuteSqlTran(cmds);
        }

        /// <summary>
        /// 手动秤 (SWS) 机台的料桶及其阀门参数: BucketNo, PartNo, MachineCode 及 MachineVATParameters 的各参数
        /// </summary>
        public DataSet GetSWSMaterialBuckets(int MachineID)
        {
            return DbHelperSQL.Query("SELECT b.BucketNo, b.PartNo, b.MachineCode, " + VATColumns + " FROM t_BAS_Bucket b " +
                "JOIN t_BAS_MachineVATParameters v ON v.ChannelNo = b.BucketNo AND v.MachineID = b.MachineID WHERE b.MachineID = @MachineID ORDER BY b.BucketNo",
                new SqlParameter("@MachineID", MachineID));
        }

        /// <summary>
        /// 各料桶各原料的有效库存 (库存调整画面): BucketNo, MaterialNo, Qty
        /// </summary>
        public DataTable GetBucketStockList()
        {
            return DbHelperSQL.Query("SELECT BucketNo, MaterialNo, SUM(Qty) Qty FROM t_BAS_BucketStock WHERE Validflag = 1 GROUP BY BucketNo, MaterialNo ORDER BY BucketNo, MaterialNo").Tables[0];
        }

        /// <summary>
        /// 库存调整: 料桶该原料的有效库存调为 Qty, 差额记入库存 (操作人 op1) 及库存调整 (一个事务)
        /// </summary>
        public void AdjustBucketStock(string BucketNo, string MaterialNo, decimal Qty, string op1)
        {
            decimal now = Convert.ToDecimal(DbHelperSQL.GetSingle("SELECT ISNULL(SUM(Qty), 0) FROM t_BAS_BucketStock WHERE BucketNo = @BucketNo AND MaterialNo = @MaterialNo AND Validflag = 1",
                new SqlParameter("@BucketNo", BucketNo), new SqlParameter("@MaterialNo", MaterialNo)));
            if (now == Qty) return;
            List<KeyValuePair<string, SqlParameter[]>> cmds = new List<KeyValuePair<string, SqlParameter[]>>();
            cmds.Add(new KeyValuePair<string, SqlParameter[]>("INSERT INTO t_BAS_BucketStock (BucketNo, MaterialNo, Qty, Validflag, op1, CreateTime) VALUES (@BucketNo, @MaterialNo, @Qty, 1, @op1, GETDATE())",
                new[] { new SqlParameter("@BucketNo", BucketNo), new SqlParameter("@MaterialNo", MaterialNo), new SqlParameter("@Qty", Qty - now), new SqlParameter("@op1", (object)op1 ?? DBNull.Value) }));
            cmds.Add(new KeyValuePair<string, SqlParameter[]>("INSERT INTO t_BAS_BucketStockAdjustment (BucketNo, MaterialNo, Qty, AdjustTime) VALUES (@BucketNo, @MaterialNo, @Qty, GETDATE())",
                new[] { new SqlParameter("@BucketNo", BucketNo), new SqlParameter("@MaterialNo", MaterialNo), new SqlParameter("@Qty", Qty - now) }));
            DbHelperSQL.ExecuteSqlTran(cmds);
        }

        /// <summary>
        /// 原料条码 (线边仓): id, Barcode, MaterialNo, Qty, ExpiryDate, CreateTime; MaterialNo 为空时全部
        /// </summary>
        public DataTable GetMaterialBarcodes(string MaterialNo)
        {
            return DbHelperSQL.Query("SELECT id, Barcode, MaterialNo, Qty, ExpiryDate, CreateTime FROM LineInventory.dbo.t_BAS_MaterialBarcode WHERE (@MaterialNo = '' OR MaterialNo = @MaterialNo) ORDER BY CreateTime DESC, id DESC",
                new SqlParameter("@MaterialNo", MaterialNo ?? "")).Tables[0];
        }

        /// <summary>
        /// 条码已存在
        /// </summary>
        public bool IsMaterialBarcodeExisting(string Barcode)
        {
            return Convert.ToInt32(DbHelperSQL.GetSingle("SELECT COUNT(*) FROM LineInventory.dbo.t_BAS_MaterialBarcode WHERE Barcode = @Barcode", new SqlParameter("@Barcode", Barcode))) > 0;
        }

        /// <summary>
        /// 登记原料条码: 条码, 原料, 重量, 有效期
        /// </summary>
        public void AddMaterialBarcode(string Barcode, string MaterialNo, decimal Qty, DateTime ExpiryDate)
        {
            DbHelperSQL.ExecuteSql("INSERT INTO LineInventory.dbo.t_BAS_MaterialBarcode (Barcode, MaterialNo, Qty, ExpiryDate, CreateTime) VALUES (@Barcode, @MaterialNo, @Qty, @ExpiryDate, GETDATE())",
                new SqlParameter("@Barcode", Barcode), new SqlParameter("@MaterialNo", MaterialNo), new SqlParameter("@Qty", Qty), new SqlParameter("@ExpiryDate", ExpiryDate));
        }

        /// <summary>
        /// 本机台料桶的参数 (料桶参数画面): id, BucketNo, PartNo, BucketGroup, MachineCode, IOValue
        /// </summary>
        public DataTable GetBucketParams()
        {
            return DbHelperSQL.Query("SELECT id, BucketNo, PartNo, BucketGroup, MachineCode, IOValue FROM t_BAS_Bucket WHERE MachineID = @MachineID ORDER BY BucketNo",
                new SqlParameter("@MachineID", B_MainForm.MachineID())).Tables[0];
        }

        /// <summary>
        /// 存档本机台料桶的参数: 表中新增, 修改, 删除的行写入 t_BAS_Bucket (一个事务)
        /// </summary>
        public void SaveBucketParams(DataTable dt)
        {
            string[] cols = { "BucketNo", "PartNo", "BucketGroup", "MachineCode", "IOValue" };
            List<KeyValuePair<string, SqlParameter[]>> cmds = new List<KeyValuePair<string, SqlParameter[]>>();
            foreach (DataRow row in dt.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    cmds.Add(new KeyValuePair<string, SqlParameter[]>("DELETE FROM t_BAS_Bucket WHERE id = @id", new[] { new SqlParameter("@id", row["id", DataRowVersion.Original]) }));
                    continue;
                }
                if (row.RowState != DataRowState.Added && row.RowState != DataRowState.Modified) continue;
                List<SqlParameter> ps = new List<SqlParameter>();
                foreach (string c in cols)
                    ps.Add(new SqlParameter("@" + c, row[c] == DBNull.Value && (c == "MachineCode" || c == "IOValue") ? (object)0 : row[c]));
                ps.Add(new SqlParameter("@MachineID", B_MainForm.MachineID()));
                if (row.RowState == DataRowState.Added)
                    cmds.Add(new KeyValuePair<string, SqlParameter[]>("INSERT INTO t_BAS_Bucket (" + string.Join(", ", cols) + ", MachineID, EditTime) VALUES (@" + string.Join(", @", cols) + ", @MachineID, GETDATE())", ps.ToArray()));
                else
                {
                    ps.Add(new SqlParameter("@id", row["id"]));
                    cmds.Add(new KeyValuePair<string, SqlParameter[]>("UPDATE t_BAS_Bucket SET " + string.Join(", ", Array.ConvertAll(cols, c => c + " = @" + c)) + ", EditTime = GETDATE() WHERE id = @id AND MachineID = @MachineID", ps.ToArray()));
                }
            }
            if (cmds.Count > 0) DbHelperSQL.ExecuteSqlTran(cmds);
            dt.AcceptChanges();
        }
    }
}
