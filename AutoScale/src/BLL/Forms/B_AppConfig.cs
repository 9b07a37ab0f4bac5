using System;
using System.Configuration;
using System.Data;
using System.ServiceProcess;
using AutoScale.DAL;
using Common;

namespace AutoScale.BLL.Forms
{
    /// <summary>
    /// 程序配置及数据库服务
    /// </summary>
    public class B_AppConfig
    {
        /// <summary>
        /// 程序配置文件 appSettings 列表 (Key, Value)
        /// </summary>
        public DataTable GetAppConfigList()
        {
            DataTable dt = new DataTable("AppConfig");
            dt.Columns.Add("Key");
            dt.Columns.Add("Value");
            foreach (string key in ConfigurationManager.AppSettings.AllKeys)
            {
                dt.Rows.Add(key, ConfigurationManager.AppSettings[key]);
            }
            return dt;
        }

        /// <summary>
        /// 取数据库服务器时间, 服务器有应答为 true
        /// </summary>
        public bool SqlTime()
        {
            try
            {
                return DbHelperSQL.GetSingle("SELECT GETDATE()") is DateTime;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                return false;
            }
        }

        /// <summary>
        /// 启动本机数据库服务 (DBIP 为本机时): MSSQLSERVER, 或命名实例 MSSQL$实例名; 等其运行, 最多 30 秒
        /// </summary>
        public void SQLServerStart()
        {
            string dbip = ConfigurationManager.AppSettings["DBIP"].ToString();
            if (dbip.IndexOf('.') != 0 && dbip.IndexOf("127.0.0.1") != 0)
                return;
            int i = dbip.IndexOf("\\");
            string serviceName = i > 0 ? string.Format("MSSQL${0}", dbip.Substring(i + 1).ToUpper()) : "MSSQLSERVER";
            using (ServiceController sc = new ServiceController(serviceName, "localhost"))
            {
                if (sc.Status != ServiceControllerStatus.Running)
                {
                    sc.Start();
                    sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                }
            }
        }
    }
}
