using System.Collections.Generic;

namespace Opc.Ua.Reference.Client
{
    /// <summary>
    /// 浏览得到的节点树
    /// </summary>
    public class OpcuaNode
    {
        public NodeClass NodeClass { get; set; }
        public NodeId NodeId { get; set; }
        public string BrowseName { get; set; }
        public string DisplayName { get; set; }
        public string NodeIdEx { get; set; }
        public string BrowseNameEx { get; set; }
        public string DisplayNameEx { get; set; }
        public ReferenceDescription Reference { get; set; }
        /// <summary>
        /// 下一级节点
        /// </summary>
        public List<OpcuaNode> OpcuaNodes { get; set; }
    }
}
