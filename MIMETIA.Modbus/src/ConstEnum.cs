using System.ComponentModel;

namespace MIMETIA.Modbus
{
    /// <summary>
    /// 异常码
    /// </summary>
    public enum ErrorEnum
    {
        [Description("00枚举值错误")]
        Err_00 = 0x00,
        [Description("01非法功能")]
        Err_01 = 0x01,
        [Description("02非法数据地址")]
        Err_02 = 0x02,
        [Description("03非法数据值")]
        Err_03 = 0x03,
        [Description("04从站设备故障")]
        Err_04 = 0x04,
        [Description("05确认")]
        Err_05 = 0x05,
        [Description("06从属设备忙")]
        Err_06 = 0x06,
        [Description("08存储奇偶性差错")]
        Err_08 = 0x08,
        [Description("0A不可用网关路径")]
        Err_0A = 0x0A,
        [Description("0B网关目标设备响应失败")]
        Err_0B = 0x0B,
    }
    /// <summary>
    /// 功能碼 (the files use both spellings of the register reads)
    /// </summary>
    enum FCodeEnum
    {
        Default = 0,
        /// <summary>
        /// 读取线圈
        /// </summary>
        ReadCoil = 0x01,
        /// <summary>
        /// 读取输入线圈
        /// </summary>
        ReadInputCoil = 0x02,
        /// <summary>
        /// 读取保持寄存器
        /// </summary>
        ReadHoldingRegsiter = 0x03,
        ReadHoldingRegisters = 0x03,
        /// <summary>
        /// 读取输入寄存器
        /// </summary>
        ReadInputRegsiter = 0x04,
        ReadInputRegisters = 0x04,
        WriteSingleCoil = 0x05,
        WriteSingleHoldingRegsiter = 0x06,
        /// <summary>
        /// 写入多个线圈
        /// </summary>
        WriteCoil = 0x0F,
        /// <summary>
        /// 写入多个保持寄存器
        /// </summary>
        WriteHoldingRegsiter = 0x10,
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
        Coil = 0,
        /// <summary>
        /// 离散输入状态 1x
        /// </summary>
        InputStatus = 1,
        /// <summary>
        /// 输入寄存器 3x
        /// </summary>
        InputRegister = 3,
        /// <summary>
        /// 保持寄存器 4x
        /// </summary>
        HoldingRegister = 4,
    }
}
