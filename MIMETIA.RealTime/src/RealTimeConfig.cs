using System.Collections.Generic;
using MIMETIA.Interface;

namespace MIMETIA.RealTime
{
    /// <summary>
    /// 实时数据配置
    /// </summary>
    public class RealTimeConfig
    {
        /// <summary>
        /// 实时数据设备
        /// </summary>
        public class RealTimeDevice
        {
            /// <summary>
            /// 最近启动的实时数据设备的节点 (SubView.xml 中的顺序); 未启动时为 null
            /// </summary>
            public static List<ISubNode> Items { get; set; }
        }
    }
}
