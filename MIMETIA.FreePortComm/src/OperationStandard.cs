using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MIMETIA.Interface.Helper;
using MIMETIA.Interface.Log;
using MIMETIA.Interface.NetWork;
using MIMETIA.Interface.SubEnum;

namespace MIMETIA.FreePortComm
{
    /// <summary>
    /// 标准 Modbus TCP 主站（DeviceType 32）。OperationFlag[0] 为真时轮询：优先写入，
    /// 然后 读线圈→读离散输入→读保持寄存器→读输入寄存器→写线圈→写保持寄存器，每次发送一帧。
    /// </summary>
    public class OperationStandard : OperationTcp
    {
        public OperationStandard(Device DeviceItem)
            : base(DeviceItem)
        {
        }

        /// <summary>
        /// 读写线程
        /// </summary>
        protected override void RWBitRegsiterThread(object Value)
        {
            try
            {
                netTcpClient.ConnectServer();
                while (DeviceItem.OperationFlag.Count() > 0 && DeviceItem.OperationFlag[0])
                {
                    try
                    {
                        netServer.IsLog = DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1];
                        OperationRW();
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.Debug);
                    }
                    ExecuteCount++;
                    Thread.Sleep(DeviceItem.ScanRate);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Debug);
            }
        }

        /// <summary>
        /// 操作读写
        /// </summary>
        internal override void OperationRW()
        {
            try
            {
                lock (lockAOperation)
                {
                    long CurrentTimes = (long)(DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds;
                    List<Node> Nodes = DeviceItem.SubItems.Cast<Node>().ToList();
                    // 写请求在 Timeout 内有效
                    List<Node> Ws = Nodes.Where(item => item.Write && item.WriteTimeSpan >= CurrentTimes - DeviceItem.Timeout).ToList();
                    List<Node> WP = Ws.Where(item => item.WritePriority > 0).ToList();
                    if (WP.Count > 0)
                    {
                        #region 优先写入（不改变轮询步骤）
                        if (!WP.Any(item => item.WriteFlag == WFlag))
                        {
                            WFlag = !WFlag;
                        }
                        WP = WP.Where(item => item.WriteFlag == WFlag).ToList();
                        if (!SendGroup(WP, SoftElementEnum.CoilStatus, SendWriteCoil))
                        {
                            SendGroup(WP, SoftElementEnum.HoldingRegister, SendWriteHoldingRegsiter);
                        }
                        #endregion
                        return;
                    }
                    // 读请求：Timeout 内订阅(ReadTimeline)且超过 ReadInterval，或 Timeout 内请求(ReadTimeSpan)；本轮未读或强制读
                    List<Node> Rs = Nodes.Where(item => ((item.ReadTimeline >= CurrentTimes - DeviceItem.Timeout && item.Timestamp <= CurrentTimes - item.ReadInterval) || item.ReadTimeSpan >= CurrentTimes - DeviceItem.Timeout)
                        && (item.Read || item.ReadFlag == RFlag)).ToList();
                    Ws = Ws.Where(item => item.WriteFlag == WFlag).ToList();
                    // 无可发送的步骤转到下一步，一次调用最多走一圈
                    for (int i = 0; i < 6; i++)
                    {
                        bool send = false;
                        switch (FunctionCode)
                        {
                            case FCodeEnum.ReadCoil:
                                if (!(send = SendGroup(Rs, SoftElementEnum.CoilStatus, SendReadCoil))) FunctionCode = FCodeEnum.ReadInputCoil;
                                break;
                            case FCodeEnum.ReadInputCoil:
                                if (!(send = SendGroup(Rs, SoftElementEnum.InputStatus, SendReadInputCoil))) FunctionCode = FCodeEnum.ReadHoldingRegsiter;
                                break;
                            case FCodeEnum.ReadHoldingRegsiter:
                                if (!(send = SendGroup(Rs, SoftElementEnum.HoldingRegister, SendReadHoldingRegsiter))) FunctionCode = FCodeEnum.ReadInputRegsiter;
                                break;
                            case FCodeEnum.ReadInputRegsiter:
                                if (!(send = SendGroup(Rs, SoftElementEnum.InputRegister, SendReadInputRegsiter)))
                                {
                                    // 读完一轮，已读节点重新参与下一轮
                                    RFlag = !RFlag;
                                    FunctionCode = FCodeEnum.WriteCoil;
                                }
                                break;
                            case FCodeEnum.WriteCoil:
                                if (!(send = SendGroup(Ws, SoftElementEnum.CoilStatus, SendWriteCoil))) FunctionCode = FCodeEnum.WriteHoldingRegsiter;
                                break;
                            case FCodeEnum.WriteHoldingRegsiter:
                                if (!(send = SendGroup(Ws, SoftElementEnum.HoldingRegister, SendWriteHoldingRegsiter)))
                                {
                                    WFlag = !WFlag;
                                    FunctionCode = FCodeEnum.ReadCoil;
                                }
                                break;
                            default:
                                FunctionCode = FCodeEnum.ReadCoil;
                                break;
                        }
                        if (send)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 发送一种软元件的节点，同一站号一帧（节点站号为 0 时用设备站号）。无节点返回 false。
        /// </summary>
        private bool SendGroup(List<Node> Nodes, SoftElementEnum SoftElement, Action<List<Node>, byte, byte> Send)
        {
            List<Node> Items = Nodes.Where(item => item.SoftElement == SoftElement).ToList();
            if (Items.Count == 0)
            {
                return false;
            }
            byte Station = Items[0].StationNo > 0 ? Items[0].StationNo : DeviceItem.StationNo;
            Send(Items.Where(item => (item.StationNo > 0 ? item.StationNo : DeviceItem.StationNo) == Station).ToList(), LiFlag++, Station);
            return true;
        }

        /// <summary>
        /// 执行读写的返回：事务标识符和站号与请求一致才解析，异常应答只记录
        /// </summary>
        internal override void ReturnWrite(NetCallback<Node> netCallBack, NetCallback<Node> netCallBackReturn)
        {
            try
            {
                byte[] data = netCallBackReturn.data ?? new byte[] { };
                byte[] SendData = netCallBack.SendData;
                bool IsLog = DeviceItem.OperationFlag.Count() > 1 && DeviceItem.OperationFlag[1];
                ArrayList Exs = new ArrayList();
                Exs.Add("Return:" + BitConverter.ToString(data));
                if (data.Length > 8 && data[0] == SendData[0] && data[1] == SendData[1] && data[6] == SendData[6])
                {
                    if (data[7] == SendData[7])
                    {
                        IndParsingCode((FCodeEnum)data[7], netCallBack, data.Skip(6).ToArray(), data[6]);
                    }
                    else
                    {
                        Exs.Add("返回错误格式");
                        Exs.Add("错误码:" + BitConverter.ToString(data, 7, 1));
                        Exs.Add("异常码:" + BitConverter.ToString(data, 8, 1));
                        Exs.Add("异常信息:" + ((ErrorEnum)data[8]).GetDescription());
                    }
                }
                else
                {
                    Exs.Add("返回与请求不匹配");
                }
                if (IsLog)
                {
                    Log.GetIns().WriteReadmeLog(Exs, default(Log.LogType), DeviceItem.Name + DeviceItem.DeviceNo + "SR");
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// 解析应答（data 从站号开始：站号、功能码、数据），值按 Format 的字节序
        /// </summary>
        internal override void IndParsingCode(FCodeEnum Fcode, NetCallback<Node> netCallback, byte[] data, byte Station)
        {
            try
            {
                long CurrentTimes = (long)(DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds;
                // 系统节点 65501-65529：站号 1-29 的通信时间戳，站号 0 用 65501
                uint SystemId = Station > 0 ? 65500u + Station : (uint)DevNodeIDEnum.Timestamp;
                foreach (Node item in DeviceItem.SystemItems.Where(item => item.NodeId == SystemId).Cast<Node>())
                {
                    item.Timestamp = CurrentTimes;
                }
                int Start = netCallback.StartItem.AddressNumber;
                switch (Fcode)
                {
                    case FCodeEnum.ReadCoil:
                    case FCodeEnum.ReadInputCoil:
                        if (data[2] + 3 == data.Length && data[2] * 8 >= netCallback.Length)
                        {
                            SoftElementEnum Soft = Fcode == FCodeEnum.ReadCoil ? SoftElementEnum.CoilStatus : SoftElementEnum.InputStatus;
                            foreach (Node RItem in netCallback.ItemValues.Where(item => item.SoftElement == Soft && item.AddressNumber >= Start && item.AddressNumber < Start + netCallback.Length))
                            {
                                // 低位在前：第 i 个线圈在第 i/8 字节的第 i%8 位
                                int i = RItem.AddressNumber - Start;
                                SetValue(RItem, ((data[3 + i / 8] >> (i % 8)) & 1) == 1, CurrentTimes);
                            }
                        }
                        break;
                    case FCodeEnum.ReadHoldingRegsiter:
                    case FCodeEnum.ReadInputRegsiter:
                        if (data[2] + 3 == data.Length)
                        {
                            SoftElementEnum Soft = Fcode == FCodeEnum.ReadHoldingRegsiter ? SoftElementEnum.HoldingRegister : SoftElementEnum.InputRegister;
                            foreach (Node RItem in netCallback.ItemValues.Where(item => item.SoftElement == Soft && item.AddressNumber >= Start))
                            {
                                bool Is32 = RItem.DataType == TypeCode.Int32 || RItem.DataType == TypeCode.UInt32 || RItem.DataType == TypeCode.Single;
                                int DataStart = (RItem.AddressNumber - Start) * 2 + 3;
                                if (data.Length < DataStart + (Is32 ? 4 : 2))
                                {
                                    continue;
                                }
                                byte[] HBytes = data.Skip(DataStart).Take(Is32 ? 4 : 2).ToArray();
                                List<int> Format = DeviceItem.Format.ToList();
                                // 0 在 1 前：每个寄存器高字节在前，转为低字节在前
                                if (Format.IndexOf(0) < Format.IndexOf(1))
                                {
                                    Array.Reverse(HBytes, 0, 2);
                                    if (Is32) Array.Reverse(HBytes, 2, 2);
                                }
                                // 0 在 2 前：高字在前，交换两个字
                                if (Is32 && Format.IndexOf(0) < Format.IndexOf(2))
                                {
                                    HBytes = HBytes.Skip(2).Concat(HBytes.Take(2)).ToArray();
                                }
                                switch (RItem.DataType)
                                {
                                    case TypeCode.Int16: SetValue(RItem, BitConverter.ToInt16(HBytes, 0), CurrentTimes); break;
                                    case TypeCode.UInt16: SetValue(RItem, BitConverter.ToUInt16(HBytes, 0), CurrentTimes); break;
                                    case TypeCode.Int32: SetValue(RItem, BitConverter.ToInt32(HBytes, 0), CurrentTimes); break;
                                    case TypeCode.UInt32: SetValue(RItem, BitConverter.ToUInt32(HBytes, 0), CurrentTimes); break;
                                    case TypeCode.Single: SetValue(RItem, BitConverter.ToSingle(HBytes, 0), CurrentTimes); break;
                                }
                            }
                        }
                        break;
                    case FCodeEnum.WriteCoil:
                    case FCodeEnum.WriteHoldingRegsiter:
                        // 应答回送起始地址和数量（大端）
                        if (data.Length == 6 && (data[2] << 8 | data[3]) == Start && (data[4] << 8 | data[5]) == netCallback.Length)
                        {
                            foreach (Node Witem in netCallback.ItemValues)
                            {
                                foreach (Node vu in DeviceItem.SubItems.Where(item => item.NodeId == Witem.NodeId).Cast<Node>())
                                {
                                    vu.WriteFlag = !WFlag;
                                    vu.WritePriority = 0;
                                    vu.Value = Witem.WriteValue;
                                    vu.Write = false;
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Debug);
            }
        }

        /// <summary>
        /// 读到的值写入同 NodeId 的节点，并清除读请求
        /// </summary>
        private void SetValue(Node RItem, object Value, long CurrentTimes)
        {
            foreach (Node vu in DeviceItem.SubItems.Where(item => item.NodeId == RItem.NodeId).Cast<Node>())
            {
                vu.Value = Value;
                vu.ReadFlag = !RFlag;
                vu.Timestamp = CurrentTimes;
                vu.Read = false;
            }
        }
    }
}
