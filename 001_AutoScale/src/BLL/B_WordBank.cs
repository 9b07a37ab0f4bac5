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
        /// 词条代码的文字; 没有时为代码本身
        /// </summary>
        public string GetLanguageTextByWordCode(string WordCode)
        {
            object o = DbHelperSQL.GetSingle("SELECT WordName FROM t_SYS_WordBank WHERE WordCode = @WordCode AND Language = @Language",
                new SqlParameter("@WordCode", WordCode), new SqlParameter("@Language", Mtd.Language ?? ""));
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
    }
}
