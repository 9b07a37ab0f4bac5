using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Opc.Ua.Reference.Client.Event.ReceiveEvent;

namespace Opc.Ua.Reference.Client
{
    /// <summary>
    /// OPC UA 读写组: 按 Item.NodeId 读写节点的 Value
    /// </summary>
    public class OpcuaGroup : IOpcuaGroup, IDisposable
    {
        public OpcuaSession OPCsession { get; }
        public List<Device.Item> Items { get; }
        public string GroupName { get; }
        public event AsyncReadCompleteEventHandler AsyncReadComplete;
        public event AsyncWriteCompleteEventHandler AsyncWriteComplete;

        public OpcuaGroup(OpcuaSession session, List<Device.Item> Items, string GroupName)
        {
            this.OPCsession = session;
            this.Items = Items;
            this.GroupName = GroupName;
        }

        public void AsyncRead(Device.Item[] ItemValues, object requestHandle)
        {
            Task.Run(() => { Device.Item[] results = SyncRead(ItemValues); if (results != null) AsyncReadComplete?.Invoke(results, requestHandle); });
        }

        public void AsyncWrite(Device.Item[] ItemValues, object requestHandle)
        {
            Task.Run(() => { Device.Item[] results = SyncWrite(ItemValues); if (results != null) AsyncWriteComplete?.Invoke(results, requestHandle); });
        }

        public Device.Item[] SyncRead(Device.Item[] ItemValues)
        {
            try
            {
                ReadValueIdCollection nodesToRead = new ReadValueIdCollection();
                nodesToRead.AddRange(ItemValues.Select(i => new ReadValueId { NodeId = i.NodeId, AttributeId = Attributes.Value }));
                OPCsession.Session.Read(null, 0, TimestampsToReturn.Neither, nodesToRead, out DataValueCollection values, out DiagnosticInfoCollection diagnosticInfos);
                ClientBase.ValidateResponse(values, nodesToRead);
                return ItemValues.Select((item, i) => Result(item, values[i].Value, values[i].StatusCode)).ToArray();
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
                return null;
            }
        }

        public Device.Item[] SyncWrite(Device.Item[] ItemValues)
        {
            try
            {
                WriteValueCollection nodesToWrite = new WriteValueCollection();
                nodesToWrite.AddRange(ItemValues.Select(i => new WriteValue { NodeId = i.NodeId, AttributeId = Attributes.Value, Value = new DataValue(i.Value) }));
                OPCsession.Session.Write(null, nodesToWrite, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos);
                ClientBase.ValidateResponse(results, nodesToWrite);
                return ItemValues.Select((item, i) => Result(item, item.Value, results[i])).ToArray();
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
                return null;
            }
        }

        private static Device.Item Result(Device.Item item, object value, StatusCode statusCode)
        {
            return new Device.Item
            {
                NodeId = item.NodeId, ClientHandle = item.ClientHandle, Name = item.Name, DisplayName = item.DisplayName,
                Type = item.Type, DecimalDigit = item.DecimalDigit, Value = value,
                ResultID = StatusCode.IsGood(statusCode), StatusCode = statusCode.ToString()
            };
        }

        public void Dispose()
        {
        }
    }
}
