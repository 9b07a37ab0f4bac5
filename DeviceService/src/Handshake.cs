using System;
using System.Linq;
using System.Threading.Tasks;
using DeviceService.Device;

namespace DeviceService.Handshake
{
    /// <summary>
    /// PLC 发起的握手: 调用者把读到的 Start / Request 写入; 两者都为 ON 时 DeviceActionComplete.
    /// PC 以组内 Title 为 "Receive" 的点回应: ReceiveONAction 写 ON (成功后 ReceiveActionStart),
    /// ReceiveOFFAction 写 OFF (成功后 ReceiveActionComplete), 30 秒未成功则重写.
    /// GetRequestOFF: Request 已为 OFF 时立即, 否则在 Request 变为 OFF 时 RequestActionComplete.
    /// </summary>
    public class PLCRepuestHandshake
    {
        public delegate void DeviceActionEventArgs(object ActionEventArgs);
        public event DeviceActionEventArgs DeviceActionComplete;
        public event DeviceActionEventArgs RequestActionComplete;
        public event DeviceActionEventArgs ReceiveActionStart;
        public event DeviceActionEventArgs ReceiveActionComplete;

        private readonly Group NotifyGroup;
        private readonly string IP;
        private readonly int Port;
        private readonly string StationNo;
        private readonly HandshakeValue handshakeValue = new HandshakeValue();
        private readonly FatekProtocol FpReceiveON = new FatekProtocol();
        private readonly FatekProtocol FpReceiveOFF = new FatekProtocol();
        /// <summary>ON 与 OFF 共用; Start 带入 31 (ON) 或 30 (OFF) 以区分超时后重写哪一个</summary>
        private readonly Dountdown dountdown = new Dountdown(30);
        private bool RequestOFFBack = false;

        public bool Start { get { return handshakeValue.Start; } set { handshakeValue.Start = value; } }
        public bool Request { get { return handshakeValue.Request; } set { handshakeValue.Request = value; } }

        public PLCRepuestHandshake(Group NotifyGroup, string GroupName, string IP, int Port, string StationNo)
        {
            this.NotifyGroup = NotifyGroup;
            this.IP = IP;
            this.Port = Port;
            this.StationNo = StationNo;
            handshakeValue.ValueChange += HandshakeValue_ValueChange;
            FpReceiveON.WriteSeriesDataComplete += (sender, pointValue) => { dountdown.Stop(); ReceiveActionStart?.Invoke("0"); };
            FpReceiveOFF.WriteSeriesDataComplete += (sender, pointValue) => { dountdown.Stop(); ReceiveActionComplete?.Invoke("0"); };
            dountdown.TimeElapsedComplete += args =>
            {
                if ((int)args[0] == 31) ReceiveONAction();
                else ReceiveOFFAction();
            };
        }

        public void ReceiveONAction()
        {
            dountdown.Start(31);
            WriteReceive(FpReceiveON, "1");
        }

        public void ReceiveOFFAction()
        {
            dountdown.Start(30);
            WriteReceive(FpReceiveOFF, "0");
        }

        private void WriteReceive(FatekProtocol fp, string value)
        {
            try
            {
                string address = NotifyGroup.listDevices.First(t => t.Title == "Receive").IO_Address;
                fp.WriteSeriesData(IP, Port, StationNo, CommandCode.Force_Set_Bit, address, new string[] { value });
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DeviceService);
            }
        }

        public void GetRequestOFF()
        {
            RequestOFFBack = Request;
            if (!RequestOFFBack)
                Task.Run(() => RequestActionComplete?.Invoke("0"));
        }

        private void HandshakeValue_ValueChange(int AttributeIndex, bool Value)
        {
            if (Value && Start && Request)
                DeviceActionComplete?.Invoke("0");
            if (AttributeIndex == 2 && !Value && RequestOFFBack)
            {
                RequestOFFBack = false;
                RequestActionComplete?.Invoke("0");
            }
        }
    }

    /// <summary>
    /// PC 发起的握手 (调用者只订阅其完成事件)
    /// </summary>
    public class PCRequestHandshake
    {
        public delegate void DeviceActionEventArgs(object ActionEventArgs);
        public event DeviceActionEventArgs DeviceActionComplete;

        public PCRequestHandshake(Group NotifyGroup, string GroupName, string IP, int Port, string StationNo)
        {
        }
    }
}
