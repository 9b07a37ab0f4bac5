namespace MIMETIA.FreePortComm.NodeView
{
    /// <summary>
    /// modbus地址段
    /// </summary>
    internal enum MdSoftEnum
    {
        /// <summary>
        /// 输出线圈 0x
        /// </summary>
        Coil = 0,
        /// <summary>
        /// 离散输入状态  1x
        /// </summary>
        InputCoil = 1,
        /// <summary>
        /// 输入寄存器 3x
        /// </summary>
        InputRegsiter = 3,
        /// <summary>
        /// 保持寄存器 4x
        /// </summary>
        HoldingRegsiter = 4,
    }
}
