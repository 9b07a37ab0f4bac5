using System;
using System.Data;
using System.Data.SqlClient;
using AutoScale.DAL;
using Common;

namespace AutoScale.BLL
{
    /// <summary>
    /// 词库 (t_SYS_WordBank: 词条代码, 类型, 语言, 文字) 及画面的多语言文字 (t_SYS_MultiLanguage); 语言为 Mtd.Language
    /// </summary>
    public class B_WordBank
    {
        /// <summary>
        /// 画面 (窗体名) 各控件的文字: ControlName, ControlText
        /// </summary>
        public DataTable GetMultiLanguageWords(string FormName)
        {
            return DbHelperSQL.Query("SELECT ControlName, ControlText FROM t_SYS_MultiLanguage WHERE FormName = @FormName AND Language = @Language",
                new SqlParameter("@FormName", FormName), new SqlParameter("@Language", Mtd.Language ?? "")).Tables[0];
        }

        /// <summary>
        /// 一类词条的前 Count 个: WordCode, WordName; Language 为 null 时取 Mtd.Language
        /// </summary>
        public DataTable GetWords(string WordType, int Count, string Language = null)
        {
            return DbHelperSQL.Query("SELECT TOP (@Count) WordCode, WordName FROM t_SYS_WordBank WHERE WordType = @WordType AND Language = @Language ORDER BY Sort, WordCode",
                new SqlParameter("@Count", Count), new SqlParameter("@WordType", WordType), new SqlParameter("@Language", Language ?? Mtd.Language ?? "")).Tables[0];
        }

        /// <summary>
        /// 词条代码的文字; 没有时为代码本身; Language 为 null 时取 Mtd.Language
        /// </summary>
        public string GetLanguageTextByWordCode(string WordCode, string Language = null)
        {
            object o = DbHelperSQL.GetSingle("SELECT WordName FROM t_SYS_WordBank WHERE WordCode = @WordCode AND Language = @Language",
                new SqlParameter("@WordCode", WordCode), new SqlParameter("@Language", Language ?? Mtd.Language ?? ""));
            return o == null || o == DBNull.Value ? WordCode : o.ToString();
        }

        /// <summary>
        /// 文字的词条代码 (任一语言); 没有时为空
        /// </summary>
        public string GetWordCodeByLanguageText(string Text)
        {
            object o = DbHelperSQL.GetSingle("SELECT TOP 1 WordCode FROM t_SYS_WordBank WHERE WordName = @Text ORDER BY CASE WHEN Language = @Language THEN 0 ELSE 1 END",
                new SqlParameter("@Text", Text), new SqlParameter("@Language", Mtd.Language ?? ""));
            return o == null || o == DBNull.Value ? "" : o.ToString();
        }

        /// <summary>
        /// 导出 (CSV): 工单的报警, 报警信息为词条的文字
        /// </summary>
        public DataTable GetWorkOrderForExport_Alarm(string WorkOrderNo)
        {
            return DbHelperSQL.Query("SELECT a.WorkOrderNo, a.Batch, a.AlarmCode, ISNULL(w.WordName, a.AlarmMsg) AS AlarmMsg, a.AlarmNote, a.AlarmGroup, a.AlarmTime FROM t_SYS_AlarmLog a " +
                "LEFT JOIN t_SYS_WordBank w ON w.WordCode = a.AlarmMsg AND w.Language = @Language WHERE a.WorkOrderNo = @WorkOrderNo ORDER BY a.AlarmTime, a.id",
                new SqlParameter("@WorkOrderNo", WorkOrderNo), new SqlParameter("@Language", Mtd.Language ?? "")).Tables[0];
        }

        /// <summary>
        /// 一类词条的全部 (当前语言, 班组 Groups / 班次 Shifts 画面): id, WordCode, WordName, Sort
        /// </summary>
        public DataTable GetWordList(string WordType)
        {
            return DbHelperSQL.Query("SELECT id, WordCode, WordName, Sort FROM t_SYS_WordBank WHERE WordType = @WordType AND Language = @Language ORDER BY Sort, WordCode",
                new SqlParameter("@WordType", WordType), new SqlParameter("@Language", Mtd.Language ?? "")).Tables[0];
        }

        /// <summary>
        /// 存档一类词条 (当前语言): 表中新增, 修改, 删除的行写入 t_SYS_WordBank (一个事务)
        /// </summary>
        public void SaveWordList(string WordType, DataTable dt)
        {
            var cmds = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, SqlParameter[]>>();
            foreach (DataRow row in dt.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                    cmds.Add(new System.Collections.Generic.KeyValuePair<string, SqlParameter[]>("DELETE FROM t_SYS_WordBank WHERE id = @id", new[] { new SqlParameter("@id", row["id", DataRowVersion.Original]) }));
                else if (row.RowState == DataRowState.Added)
                    cmds.Add(new System.Collections.Generic.KeyValuePair<string, SqlParameter[]>("INSERT INTO t_SYS_WordBank (WordCode, WordType, Language, WordName, Sort) VALUES (@WordCode, @WordType, @Language, @WordName, @Sort)",
                        new[] { new SqlParameter("@WordCode", row["WordCode"]), new SqlParameter("@WordType", WordType), new SqlParameter("@Language", Mtd.Language ?? ""),
                            new SqlParameter("@WordName", row["WordName"]), new SqlParameter("@Sort", row["Sort"] == DBNull.Value ? (object)0 : row["Sort"]) }));
                else if (row.RowState == DataRowState.Modified)
                    cmds.Add(new System.Collections.Generic.KeyValuePair<string, SqlParameter[]>("UPDATE t_SYS_WordBank SET WordCode = @WordCode, WordName = @WordName, Sort = @Sort WHERE id = @id",
                        new[] { new SqlParameter("@WordCode", row["WordCode"]), new SqlParameter("@WordName", row["WordName"]),
                            new SqlParameter("@Sort", row["Sort"] == DBNull.Value ? (object)0 : row["Sort"]), new SqlParameter("@id", row["id"]) }));
            }
            if (cmds.Count > 0) DbHelperSQL.ExecuteSqlTran(cmds);
            dt.AcceptChanges();
        }
    }
}
