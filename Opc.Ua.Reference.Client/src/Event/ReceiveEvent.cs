namespace Opc.Ua.Reference.Client.Event
{
    /// <summary>
    /// 回调委托
    /// </summary>
    public class ReceiveEvent
    {
        public delegate void DountdownEventArgs(object[] ActionEventArgs);
        public delegate void DataChangeEventHandler(Device.Item[] Items, string DisplayName);
        public delegate void SessionEventArgs(bool Status);
        public delegate void SessionConnectCompleteEventArgs(object sender, bool Status);
        public delegate void AsyncReadCompleteEventHandler(Device.Item[] Items, object requestHandle);
        public delegate void AsyncWriteCompleteEventHandler(Device.Item[] Items, object requestHandle);
    }
}
