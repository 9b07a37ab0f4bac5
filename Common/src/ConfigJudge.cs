using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// 配置判断: 排空校验结果存于程序目录 XML\EmptyBucketCheckScaleMode.xml
    /// </summary>
    public class ConfigJudge
    {
        /// <summary>
        /// 保存排空校验是否通过 (Y/N) 及时间
        /// </summary>
        public static void SaveEmptyBucketCheckScaleMode(bool isPass)
        {
            XMLHelper.SaveXMLNodesValue("EmptyBucketCheckScaleMode", new Dictionary<string, string>
            {
                { "IsPass", isPass ? "Y" : "N" },
                { "CheckTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }
            });
        }
    }
}
