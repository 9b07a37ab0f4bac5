using DeviceServiceEx.Device;

namespace DeviceServiceEx.NetWork.ReceiveEvent
{
    public delegate void DountdownEventArgs(object[] ActionEventArgs);
    public delegate void DataChangeEventHandler(object subscriptionHandle, object requestHandle, Item[] values);
    public delegate void AsyncWriteCompleteEventHandler(Item[] ItemValues, object requestHandle);
}
