using System.Linq;
using DriverServiceEx.Device;
using DriverServiceEx.ReceiveEvent;

namespace DriverServiceEx.Handshake
{
    /// <summary>
    /// PLC 请求交握
    /// </summary>
    public interface IPLCRepuestHandshake
    {
        /// <summary>PLC 请求点同时 ON</summary>
        event DeviceActionEventArgs DeviceActionComplete;
        event DeviceActionEventArgs ReceiveONComplete;
        event DeviceActionEventArgs ReceiveOFFComplete;
        event DeviceActionEventArgs RequestOFFComplete;
        /// <summary>PC 应答点写回 OFF 后, 交握回到起始状态</summary>
        event DeviceActionEventArgs StartOFFComplete;
        void ReceiveON();
        void ReceiveOFF();
        /// <summary>等待 PLC 请求点 OFF, 完成时触发 RequestOFFComplete</summary>
        void GetRequestOFF();
    }

    /// <summary>
    /// PC 请求交握
    /// </summary>
    public interface IPCRequestHandshake
    {
        event DeviceActionEventArgs DeviceActionComplete;
        void DeviceAction();
    }

    /// <summary>
    /// 交握组: Type "Request" 为请求点, "Receive" 为应答点; 状态以组的 DataChanged 得知
    /// </summary>
    public abstract class Handshake
    {
        protected readonly ISubGroup group;
        protected readonly object lockState = new object();

        protected Handshake(ISubGroup group)
        {
            this.group = group;
            group.DataChanged += (ItemValues, requestHandle) => { lock (lockState) DataChanged(ItemValues); };
            group.AsyncWriteComplete += (ItemValues, requestHandle) =>
            {
                if (ItemValues != null && ItemValues.All(v => v.ResultID)) lock (lockState) WriteComplete((bool)requestHandle);
            };
        }

        /// <summary>该类点位全部读到且全为 value</summary>
        protected static bool All(Item[] ItemValues, string Type, bool value)
        {
            Item[] items = ItemValues.Where(v => v.Type == Type).ToArray();
            return items.Length > 0 && items.All(v => v.ResultID && v.BooleanValue == value);
        }

        /// <summary>将该类点位写为 value, 以 value 为 requestHandle</summary>
        protected void Write(string Type, bool value)
        {
            group.AsyncWrite(group.DeviceGroup.ListItems.Where(v => v.Type == Type).Select(v => new Item { ClientHandle = v.ClientHandle, Value = value }).ToArray(), value);
        }

        protected abstract void DataChanged(Item[] ItemValues);
        protected abstract void WriteComplete(bool value);
    }

    /// <summary>
    /// PLC 请求交握: PLC 请求点同时 ON -> DeviceActionComplete; PC 以应答点 ON/OFF 回应
    /// </summary>
    public class PLCRepuestHandshake : Handshake, IPLCRepuestHandshake
    {
        private bool? requestON;
        private bool waitRequestOFF;
        public event DeviceActionEventArgs DeviceActionComplete;
        public event DeviceActionEventArgs ReceiveONComplete;
        public event DeviceActionEventArgs ReceiveOFFComplete;
        public event DeviceActionEventArgs RequestOFFComplete;
        public event DeviceActionEventArgs StartOFFComplete;

        public PLCRepuestHandshake(ISubGroup group) : base(group) { }

        protected override void DataChanged(Item[] ItemValues)
        {
            if (All(ItemValues, "Request", true) && requestON != true)
            {
                requestON = true;
                DeviceActionComplete?.Invoke(null);
            }
            else if (All(ItemValues, "Request", false))
            {
                requestON = false;
                if (waitRequestOFF)
                {
                    waitRequestOFF = false;
                    RequestOFFComplete?.Invoke(null);
                }
            }
        }

        protected override void WriteComplete(bool value)
        {
            if (value)
            {
                ReceiveONComplete?.Invoke(null);
            }
            else
            {
                ReceiveOFFComplete?.Invoke(null);
                StartOFFComplete?.Invoke(null);
            }
        }

        public void ReceiveON() { Write("Receive", true); }
        public void ReceiveOFF() { Write("Receive", false); }

        public void GetRequestOFF()
        {
            lock (lockState)
            {
                if (requestON == false) RequestOFFComplete?.Invoke(null);
                else waitRequestOFF = true;
            }
        }
    }

    /// <summary>
    /// PC 请求交握: DeviceAction 置请求点 ON, PLC 应答点 ON 后置请求点 OFF, 写完 -> DeviceActionComplete
    /// </summary>
    public class PCRequestHandshake : Handshake, IPCRequestHandshake
    {
        private bool action, requestON, receiveON;
        public event DeviceActionEventArgs DeviceActionComplete;

        public PCRequestHandshake(ISubGroup group) : base(group) { }

        public void DeviceAction()
        {
            lock (lockState) action = true;
            Write("Request", true);
        }

        protected override void DataChanged(Item[] ItemValues)
        {
            receiveON = All(ItemValues, "Receive", true);
            RequestOFF();
        }

        protected override void WriteComplete(bool value)
        {
            requestON = value;
            if (value) RequestOFF();
            else DeviceActionComplete?.Invoke(null);
        }

        private void RequestOFF()
        {
            if (action && requestON && receiveON)
            {
                action = false;
                Write("Request", false);
            }
        }
    }
}
