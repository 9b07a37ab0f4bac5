using System.Collections.Generic;

namespace DeviceService.NetWork.ReceiveEvent
{
    /// <summary>
    /// PLC 回复: 地址 → 值 (位 "0"/"1", 寄存器十六进制文本)
    /// </summary>
    public delegate void PLCRespondHandler(object sender, Dictionary<string, string> pointValue);

    /// <summary>
    /// 串口收到一条数据 (如条码)
    /// </summary>
    public delegate void StringDataReceivedHandler(object sender, string data);

    /// <summary>
    /// 倒计时结束, 参数为 Start 时带入的参数
    /// </summary>
    public delegate void DountdownEventArgs(object[] ActionEventArgs);
}
