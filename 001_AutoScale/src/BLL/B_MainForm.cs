using System;
using AutoScale.DAL;
using Common;

namespace AutoScale.BLL
{
    /// <summary>
    /// 主画面
    /// </summary>
    public class B_MainForm
    {
        /// <summary>
        /// 测试数据库连接, 结果存入 Mtd.DatabaseConnectionOK
        /// </summary>
        public void TestDBConn()
        {
            try
            {
                DbHelperSQL.TestConnection();
                Mtd.DatabaseConnectionOK = true;
            }
            catch (Exception ex)
            {
                Mtd.DatabaseConnectionOK = false;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
            }
        }
    }
}
