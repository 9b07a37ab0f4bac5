using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using AutoScale.DAL;
using AutoScale.Forms;
using AutoScale.Model;

namespace AutoScale.BLL.Forms
{
    /// <summary>
    /// 配方 (t_BAS_Formula, 权限 A/B) 及其明细 (t_BAS_FormulaEntry: 每料桶的原料重量 g 及称量参数)
    /// </summary>
    public class B_Formula
    {
        private const string FormulaSql = "SELECT f.GUID, f.GUIDA, f.FormulaCodeA, f.FormulaCode, f.FormulaName, f.FormulaGroupNo, f.FormulaVersion, " +
            "(SELECT ISNULL(SUM(e.MaterialWeight), 0) FROM t_BAS_FormulaEntry e WHERE e.GUID = f.GUID) AS MaterialTotalWeight, f.MachineCode FROM t_BAS_Formula f ";

        private const string EntrySql = "SELECT e.EntryID, e.MaterialNo, m.PartName, e.BucketNo, e.MaterialWeight, e.EntryID AS ParamID, e.Speed2, e.Speed3, e.Inching, e.DropDiff, e.Tolerance, e.UpdateTime, e.CreateTime " +
            "FROM t_BAS_FormulaEntry e LEFT JOIN t_BAS_Material m ON m.PartNo = e.MaterialNo ";

        /// <summary>
        /// 配方组: GroupNo; All 时第一行为空 (全部). Authority 为空时不分 A/B
        /// </summary>
        public DataTable GetFormulaGroup(bool All, string Authority)
        {
            DataTable dt = DbHelperSQL.Query("SELECT DISTINCT FormulaGroupNo AS GroupNo FROM t_BAS_Formula WHERE (@Authority = '' OR Authority = @Authority) ORDER BY FormulaGroupNo",
                new SqlParameter("@Authority", Authority ?? "")).Tables[0];
            if (All)
            {
                DataRow row = dt.NewRow();
                row["GroupNo"] = "";
                dt.Rows.InsertAt(row, 0);
            }
            return dt;
        }

        /// <summary>
        /// 配方组 (空为全部) 中的配方: GUID, GUIDA, FormulaCodeA, FormulaCode, FormulaName, FormulaGroupNo, FormulaVersion, MaterialTotalWeight (g), MachineCode
        /// </summary>
        public DataTable GetFormula(string FormulaGroupNo, string Authority)
        {
            return QueryFormula(FormulaGroupNo, Authority, false);
        }

        /// <summary>
        /// 同 GetFormula, 只取已审核的配方
        /// </summary>
        public DataTable GetFormula2(string FormulaGroupNo, string Authority)
        {
            return QueryFormula(FormulaGroupNo, Authority, true);
        }

        private DataTable QueryFormula(string FormulaGroupNo, string Authority, bool VerifiedOnly)
        {
            return DbHelperSQL.Query(FormulaSql + "WHERE (@Group = '' OR f.FormulaGroupNo = @Group) AND (@Authority = '' OR f.Authority = @Authority) AND (@Verified = 0 OR f.IsVerify = 1) ORDER BY f.FormulaCode",
                new SqlParameter("@Group", FormulaGroupNo ?? ""), new SqlParameter("@Authority", Authority ?? ""), new SqlParameter("@Verified", VerifiedOnly ? 1 : 0)).Tables[0];
        }

        /// <summary>
        /// A 配方: FormulaCode, FormulaName
        /// </summary>
        public DataTable GetFormulaCodeA()
        {
            return DbHelperSQL.Query("SELECT FormulaCode, FormulaName FROM t_BAS_Formula WHERE Authority = 'A' ORDER BY FormulaCode").Tables[0];
        }

        /// <summary>
        /// 配方 (配方代码) 的明细及参数: EntryID, MaterialNo, PartName, BucketNo, MaterialWeight, ParamID, Speed2, Speed3, Inching, DropDiff, Tolerance, UpdateTime, CreateTime
        /// </summary>
        public DataTable GetFormulaEntryParams(string FormulaCode)
        {
            return DbHelperSQL.Query(EntrySql + "JOIN t_BAS_Formula f ON f.GUID = e.GUID WHERE f.FormulaCode = @FormulaCode ORDER BY e.ChannelNo, e.EntryID",
                new SqlParameter("@FormulaCode", FormulaCode)).Tables[0];
        }

        /// <summary>
        /// 配方 (MFormulaGUID) 的明细及参数, 列同 GetFormulaEntryParams
        /// </summary>
        public DataTable GetFormulaEntryParam(FormulaEntryParamModel model)
        {
            return DbHelperSQL.Query(EntrySql + "WHERE e.GUID = @GUID ORDER BY e.ChannelNo, e.EntryID",
                new SqlParameter("@GUID", (object)model.MFormulaGUID ?? "")).Tables[0];
        }

        /// <summary>
        /// 配方代码已存在
        /// </summary>
        public bool isFormulaExisting(FormulaModel model)
        {
            return Convert.ToInt32(DbHelperSQL.GetSingle("SELECT COUNT(*) FROM t_BAS_Formula WHERE FormulaCode = @FormulaCode",
                new SqlParameter("@FormulaCode", model.FormulaCode))) > 0;
        }

        /// <summary>
        /// 新增配方 (版本 1); 关联 A 配方时复制 A 配方的明细
        /// </summary>
        public void AddFormula(FormulaModel model)
        {
            string guid = Guid.NewGuid().ToString();
            List<KeyValuePair<string, SqlParameter[]>> cmds = new List<KeyValuePair<string, SqlParameter[]>>();
            cmds.Add(new KeyValuePair<string, SqlParameter[]>("INSERT INTO t_BAS_Formula (GUID, FormulaCode, FormulaName, FormulaGroupNo, FormulaVersion, FormulaCodeA, GUIDA, MachineCode, Authority, IsVerify, CreateTime) " +
                "VALUES (@GUID, @FormulaCode, @FormulaName, @FormulaGroupNo, '1', @FormulaCodeA, (SELECT TOP 1 GUID FROM t_BAS_Formula WHERE FormulaCode = @FormulaCodeA), @MachineCode, @Authority, 0, GETDATE())",
                new[] { new SqlParameter("@GUID", guid), new SqlParameter("@FormulaCode", model.FormulaCode), new SqlParameter("@FormulaName", (object)model.FormulaName ?? DBNull.Value),
                    new SqlParameter("@FormulaGroupNo", (object)model.FormulaGroupNo ?? DBNull.Value), new SqlParameter("@FormulaCodeA", (object)model.FormulaCodeA ?? DBNull.Value),
                    new SqlParameter("@MachineCode", (object)model.MachineCode ?? DBNull.Value), new SqlParameter("@Authority", (object)model.Authority ?? "B") }));
            cmds.Add(new KeyValuePair<string, SqlParameter[]>("INSERT INTO t_BAS_FormulaEntry (GUID, ChannelNo, BucketNo, MaterialNo, MaterialWeight, MachineCode, Speed1, Speed2, Speed3, Inching, DropDiff, Tolerance, CreateTime, UpdateTime) " +
                "SELECT @GUID, e.ChannelNo, e.BucketNo, e.MaterialNo, e.MaterialWeight, e.MachineCode, e.Speed1, e.Speed2, e.Speed3, e.Inching, e.DropDiff, e.Tolerance, GETDATE(), GETDATE() " +
                "FROM t_BAS_FormulaEntry e JOIN t_BAS_Formula f ON f.GUID = e.GUID WHERE f.FormulaCode = @FormulaCodeA",
                new[] { new SqlParameter("@GUID", guid), new SqlParameter("@FormulaCodeA", (object)model.FormulaCodeA ?? "") }));
            DbHelperSQL.ExecuteSqlTran(cmds);
        }

        /// <summary>
        /// 改配方关联的 A 配方
        /// </summary>
        public void UpdataFormulaCodeA(FormulaModel model)
        {
            DbHelperSQL.ExecuteSql("UPDATE t_BAS_Formula SET FormulaCodeA = @FormulaCodeA, GUIDA = (SELECT TOP 1 GUID FROM t_BAS_Formula WHERE FormulaCode = @FormulaCodeA), UpdateTime = GETDATE() WHERE FormulaCode = @FormulaCode",
                new SqlParameter("@FormulaCodeA", (object)model.FormulaCodeA ?? DBNull.Value), new SqlParameter("@FormulaCode", model.FormulaCode));
        }

        /// <summary>
        /// 手动模式改配方明细 (ParamID) 的称量参数
        /// </summary>
        public void SaveFormulaParameterForManualMode(FormulaEntryParamModel model)
        {
            DbHelperSQL.ExecuteSql("UPDATE t_BAS_FormulaEntry SET Speed2 = @Speed2, Speed3 = @Speed3, Inching = @Inching, DropDiff = @DropDiff, Tolerance = @Tolerance, UpdateTime = GETDATE() WHERE EntryID = @ParamID",
                new SqlParameter("@Speed2", model.Speed2), new SqlParameter("@Speed3", model.Speed3), new SqlParameter("@Inching", model.Inching),
                new SqlParameter("@DropDiff", model.DropDiff), new SqlParameter("@Tolerance", model.Tolerance), new SqlParameter("@ParamID", model.ParamID));
        }
    
        /// <summary>
        /// 存档配方 (GUID) 的明细: 表中各行依次为 ChannelNo 1..n (BucketNo, MaterialNo, MaterialWeight g, Speed2, Speed3, Inching, DropDiff, Tolerance);
        /// MachineCode 取本机台该料桶的 (一个事务)
        /// </summary>
        public void SaveFormulaEntries(string GUID, DataTable dt)
        {
            List<KeyValuePair<string, SqlParameter[]>> cmds = new List<KeyValuePair<string, SqlParameter[]>>();
            cmds.Add(new KeyValuePair<string, SqlParameter[]>("DELETE FROM t_BAS_FormulaEntry WHERE GUID = @GUID", new[] { new SqlParameter("@GUID", GUID) }));
            int channel = 0;
            foreach (DataRow row in dt.Rows)
            {
                if (row.RowState == DataRowState.Deleted) continue;
                Func<string, object> num = c => dt.Columns.Contains(c) && row[c] != DBNull.Value ? row[c] : (object)0m;
                cmds.Add(new KeyValuePair<string, SqlParameter[]>("INSERT INTO t_BAS_FormulaEntry (GUID, ChannelNo, BucketNo, MaterialNo, MaterialWeight, MachineCode, Speed2, Speed3, Inching, DropDiff, Tolerance, CreateTime, UpdateTime) " +
                    "VALUES (@GUID, @ChannelNo, @BucketNo, @MaterialNo, @MaterialWeight, ISNULL((SELECT TOP 1 MachineCode FROM t_BAS_Bucket WHERE BucketNo = @BucketNo AND MachineID = @MachineID), 0), @Speed2, @Speed3, @Inching, @DropDiff, @Tolerance, GETDATE(), GETDATE())",
                    new[] { new SqlParameter("@GUID", GUID), new SqlParameter("@ChannelNo", ++channel), new SqlParameter("@BucketNo", row["BucketNo"] == DBNull.Value ? "" : row["BucketNo"]),
                        new SqlParameter("@MaterialNo", row["MaterialNo"]), new SqlParameter("@MaterialWeight", num("MaterialWeight")), new SqlParameter("@MachineID", B_MainForm.MachineID()),
                        new SqlParameter("@Speed2", num("Speed2")), new SqlParameter("@Speed3", num("Speed3")), new SqlParameter("@Inching", num("Inching")),
                        new SqlParameter("@DropDiff", num("DropDiff")), new SqlParameter("@Tolerance", num("Tolerance")) }));
            }
            cmds.Add(new KeyValuePair<string, SqlParameter[]>("UPDATE t_BAS_Formula SET UpdateTime = GETDATE() WHERE GUID = @GUID", new[] { new SqlParameter("@GUID", GUID) }));
            DbHelperSQL.ExecuteSqlTran(cmds);
        }

        /// <summary>
        /// 配方改到另一配方组
        /// </summary>
        public void UpdateFormulaGroup(string FormulaCode, string FormulaGroupNo)
        {
            DbHelperSQL.ExecuteSql("UPDATE t_BAS_Formula SET FormulaGroupNo = @FormulaGroupNo, UpdateTime = GETDATE() WHERE FormulaCode = @FormulaCode",
                new SqlParameter("@FormulaGroupNo", FormulaGroupNo), new SqlParameter("@FormulaCode", FormulaCode));
        }
    }
}
