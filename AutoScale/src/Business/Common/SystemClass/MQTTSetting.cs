/*
 * Reads MQTT broker settings once from MQTT.ini in the application base directory, under the MQTT
 * section, into static properties. The static constructor runs before the first access to any
 * member, so callers only read the properties.
 */
using Common;
using System;

namespace AutoScale.Business.Common.SystemClass
{
    public class MQTTSetting
    {
        static MQTTSetting()
        {
            try
            {
                string fileName = AppDomain.CurrentDomain.BaseDirectory + "MQTT.ini";
                IP = INIHelper.Read("MQTT", "IP", fileName);
                // Int32.Parse throws when the port value is not a valid integer, and the reads
                // after it are then skipped, so pwd, uid, format and SubTopic stay null.
                port = Int32.Parse( INIHelper.Read("MQTT", "port", fileName));
                pwd = INIHelper.Read("MQTT", "pwd", fileName);
                uid = INIHelper.Read("MQTT", "uid", fileName);
                format = INIHelper.Read("MQTT", "format", fileName);
                SubTopic = INIHelper.Read("MQTT", "SubTopic", fileName);
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the class still loads, with whatever settings were
                // read before the error.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.OtherInfo);
            }
        }
        /// <summary>
        /// ip
        /// </summary>
        public static string IP { get; set; }
        /// <summary>
        /// port
        /// </summary>
        public static int port { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public static string pwd { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public static string uid { get; set; }
        /// <summary>
        /// 订阅主题
        /// </summary>
        public static string SubTopic { get; set; }
        /// <summary>
        /// 数据格式
        /// </summary>
        public static string format { get; set; }
    }
}
