using DriverServiceEx.Device;

namespace DriverServiceEx.ReceiveEvent
{
    public delegate void DountdownEventArgs(object[] ActionEventArgs);
    public delegate void DeviceActionEventArgs(object ActionEventArgs);
    public delegate void DataChangedEventHandler(Item[] ItemValues, object requestHandle);
    public delegate void AsyncReadCompleteEventHandler(Item[] ItemValues, object requestHandle);
    public delegate void AsyncWriteCompleteEventHandler(Item[] ItemValues, object requestHandle);
}
