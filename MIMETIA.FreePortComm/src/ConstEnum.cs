using System.ComponentModel;

namespace MIMETIA.FreePortComm
{
    /// <summary>
    /// 异常码
    /// </summary>
    public enum ErrorEnum
    {
        /// <summary>
        /// 枚举值错误
        /// </summary>
        [Description("00枚举值错误")]
        Err_00 = 0x00,
        /// <summary>
        /// 非法功能
        /// </summary>
        [Description("01非法功能")]
        Err_01 = 0x01,
        /// <summary>
        /// 非法数据地址
        /// </summary>
        [Description("02非法数据地址")]
        Err_02 = 0x02,
        /// <summary>
        ///非法数据值
        /// </summary>
        [Description("03非法数据值")]
        Err_03 = 0x03,
        /// <summary>
        ///从站设备故障
        /// </summary>
        [Description("04从站设备故障")]
        Err_04 = 0x04,
        /// <summary>
        ///确认
        /// </summary>
        [Description("05确认")]
        Err_05 = 0x05,
        /// <summary>
        /// 从属设备忙
        /// </summary>
        [Description("06从属设备忙")]
        Err_06 = 0x06,
        //存储奇偶性差错
        [Description("08存储奇偶性差错")]
        Err_08 = 0x08,
        /// <summary>
        /// 不可用网关路径
        /// </summary>
        [Description("0A不可用网关路径")]
        Err_0A = 0x0A,
        /// <summary>
        ///网关目标设备响应失败
        /// </summary>
        [Description("0B网关目标设备响应失败")]
        Err_0B = 0x0B,
    }
    /// <summary>
    /// 功能碼
    /// </summary>
    enum FCodeEnum
    {
        /// <summary>
        /// Zero is not a Modbus function code. It serves only as the unset value.
        /// </summary>
        Default = 0,
        /// <summary>
        /// [内部输出类型]读取线圈
        /// </summary>
        ReadCoil = 0x01,
        /// <summary>
        /// [只读输入类型]读取输入线圈
        /// </summary>
        ReadInputCoil,
        /// <summary>
        /// [内部寄存器类型] 读取保持寄存器 
        /// </summary>
        ReadHoldingRegsiter,
        /// <summary>
        /// [只读寄存器类型] 读取输入寄存器
        /// </summary>
        ReadInputRegsiter,

        /// <summary>
        /// The read codes above rely on implicit numbering and run 0x01 to 0x04. The write codes
        /// are set explicitly because they are not contiguous with the reads.
        /// </summary>
        WriteSingleCoil = 0x05,
        WriteSingleHoldingRegsiter = 0x06,

        /// <summary>
        /// 写入多个线圈
        /// </summary>
        WriteCoil = 0x0F,
        /// <summary>
        /// 写入多个保持寄存器
        /// </summary>
        WriteHoldingRegsiter,
    }
    /// <summary>
    /// modbus地址段
    /// </summary>
    enum SoftElementEnum
    {
        /// <summary>
        /// 输出线圈 0x
        /// </summary>
        CoilStatus = 0,
        /// <summary>
        /// 离散输入状态  1x
        /// </summary>
        InputStatus = 1,
        /// <summary>
        /// 保持寄存器 4x
        /// </summary>
        HoldingRegister = 4,
        /// <summary>
        /// 输入寄存器 3x
        /// </summary>
        InputRegister = 3,
    }
}
