/*
 * Bridges a client's group read and write requests to the nodes of one sub-device. A request marks
 * each matching ISubNode with a Read or Write flag and a millisecond timestamp. It then polls
 * every 50 ms, up to the device's Timeout, for those flags to become false, copying each node's
 * current Value into a per-request NodeValue record. AsyncRead and AsyncWrite run that polling on
 * a thread-pool worker through delegate BeginInvoke; the completion callback turns the records
 * into Device.Item results with a status code and raises AsyncReadComplete or AsyncWriteComplete.
 * Each direction has three locks, taken in the order request, worker, completion, plus a busy flag
 * that allows one asynchronous request at a time. SyncRead and SyncWrite follow the same matching
 * and status rules but poll on the calling thread and return the results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using System.Threading.Tasks;
using MIMETIA.Interface;

namespace Opc.Ua.Reference.Client
{
    /// <summary>
    /// ZJGroup
    /// </summary>
    public partial class ZJGroup : IOpcuaGroup, IDisposable
    {
        /// <summary>
        /// ZJsession
        /// </summary>
        public ZJSession ZJsession { get; }
        /// <summary>
        /// ZJDecice
        /// </summary>
        public ISubDevice ZJDecice { get;}
        /// <summary>
        /// Items
        /// </summary>
        public List<Device.Item> Items { get; }
        /// <summary>
        /// GroupName
        /// </summary>
        public string GroupName { get; }
        /// <summary>
        /// AsyncReadComplete
        /// </summary>
        public event Event.ReceiveEvent.AsyncReadCompleteEventHandler AsyncReadComplete;
        /// <summary>
        /// AsyncWriteComplete
        /// </summary>
        public event Event.ReceiveEvent.AsyncWriteCompleteEventHandler AsyncWriteComplete;
        /// <summary>
        /// IsAsyncRead
        /// </summary>
        private bool IsAsyncRead = false;
        /// <summary>
        /// 读线程锁
        /// </summary>
        private object lockRead = new object();
        /// <summary>
        /// 读回调函数线程锁
        /// </summary>
        private object lockReadCallBack = new object();
        /// <summary>
        /// 读回调完成回调函数线程锁
        /// </summary>
        private object lockReadFinishedCallback = new object();

        /// <summary>
        /// IsAsyncWrite
        /// </summary>
        private bool IsAsyncWrite = false;

        /// <summary>
        /// 写线程锁
        /// </summary>
        private object lockWrite = new object();
        /// <summary>
        /// 写回调函数线程锁
        /// </summary>
        private object lockWriteCallBack = new object();
        /// <summary>
        /// 写回调完成回调函数线程锁
        /// </summary>
        private object lockWriteFinishedCallback = new object();

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="ZJsession"></param>
        /// <param name="Items"></param>
        /// <param name="GroupName"></param>
        public ZJGroup(ZJSession ZJsession, List<Device.Item> Items, string GroupName)
        {
            try
            {
                // The three references are stored first, so they are set even if the device lookup
                // below throws.
                this.ZJsession = ZJsession;
                this.Items = Items;
                this.GroupName = GroupName;
                // ZJDecice is the first configured sub-device whose DeviceNo equals the session
                // server's DeviceNo, or null when none does. A failure here is logged and
                // swallowed, so the object is still created. With a null device, AsyncRead builds
                // no nodes, Read throws on ZJDecice.Timeout and returns null, and the completion
                // callback raises no event.
                this.ZJDecice = this.ZJsession.ZJConfig.subDevices.Where(d => d.DeviceNo == this.ZJsession.server.DeviceNo).FirstOrDefault();
            }
            catch (Exception exp)
            {
                Log.Log.GetIns().WriteErrorLog(exp, Log.Log.LogType.Error);
            }
        }



        /// <summary>
        /// 异步读取
        /// </summary>
        /// <param name="Nodes"></param>
        /// <param name="requestHandle"></param>
        /// <returns></returns>
        private ZJCallBackResult Read(List<KeyValuePair<ISubNode, Device.NodeValue>> Nodes,  object requestHandle )
        {
            // Runs on the worker started by AsyncRead, or inline from SyncRead. It enters
            // lockReadCallBack, which AsyncRead holds until it has finished marking nodes, so
            // polling never starts before the marks are set. A SyncRead waits while an
            // asynchronous read is polling, because the lock is held through all the sleeps.
            try
            {
                lock (lockReadCallBack) {
                    int i = 0;
                    // Polls in 50 ms steps while the counter is below Timeout. With Timeout 200
                    // the flags are checked at i = 0, 50, 100 and 150, and the loop ends after
                    // about 200 ms of sleep. With Timeout 0 or below there is no check at all, so
                    // every record stays not done and is reported as TimeOut. The counter adds up
                    // planned sleep, not measured time.
                    while (i<ZJDecice.Timeout)
                    {
                        foreach (KeyValuePair<ISubNode, Device.NodeValue> item in Nodes)
                        {
                            // A node whose Read flag is still set has not been answered. Once the
                            // flag is false, the node's current Value is copied and IsOperation
                            // marks the record done. The copy repeats on every later pass until
                            // the loop ends, so the record holds the value seen on the last pass.
                            if (item.Key.Read) { continue; }

                            item.Value.IsOperation = true;
                            item.Value.Value = item.Key.Value;
                        }
                        // Stops as soon as no record is still waiting; an empty Nodes list stops
                        // on the first pass.
                        if (Nodes.Count(io => io.Value.IsOperation == false) == 0)
                        {
                            break;
                        }
                        i += 50;
                        Thread.Sleep(50);
                    }
                    // The result carries the same list object, so the callback sees the records
                    // this loop filled in.
                    ZJCallBackResult zJ_CallBackResult = new ZJCallBackResult { requestHandle = requestHandle, Nodes = Nodes, ZJDecice = ZJDecice };
                    return zJ_CallBackResult;
                }
               
            }
            catch (Exception exp)
            {
                // Clearing the busy flag lets a new AsyncRead start, and the null result makes
                // ReadFinishedCallback build no results and raise no event.
                IsAsyncRead = false;
                Log.Log.GetIns().WriteErrorLog(exp, Log.Log.LogType.Error);
                return null;
            }
        }

        
        /// <summary>
        /// 异步读取
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        public void AsyncRead(Device.Item[] ItemValues, object requestHandle)
        {
            // Takes the three read locks in the order request, worker, completion. Holding
            // lockReadCallBack until BeginInvoke has been called keeps the new worker from polling
            // before every node is marked. Holding lockReadFinishedCallback keeps a previous
            // completion callback from running at the same time as the setup.
            try
            {
                lock (lockRead)
                {
                    lock (lockReadCallBack)
                    {
                        lock (lockReadFinishedCallback)
                        {
                            // Only one asynchronous read may be pending: while IsAsyncRead is set,
                            // a new call returns at once without reading and without any event.
                            // The flag is cleared by ReadFinishedCallback, by an exception here or
                            // in Read, or by Dispose.
                            if (IsAsyncRead) { return; } 
                            IsAsyncRead = true;

                            List<KeyValuePair<ISubNode, Device.NodeValue>> Nodes = new List<KeyValuePair<ISubNode, Device.NodeValue>>();
                            // Milliseconds since 1970-01-01, measured from local DateTime.Now, so
                            // the stamp includes the local UTC offset; it is stored on each
                            // requested node as ReadTimeSpan.
                            TimeSpan ts1 = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                            long ms = (long)ts1.TotalMilliseconds;
                            if (ZJDecice != null && ZJDecice.SubItems != null)
                            {
                                // OperationFlag[1] switches on trace logging; the Count check
                                // keeps the index in range when fewer than two flags are
                                // configured.
                                if (ZJDecice.OperationFlag.Count() > 1 && ZJDecice.OperationFlag[1])
                                {
                                    ArrayList list = new ArrayList();
                                    list.Add($"AsyncRead:地址数量{ItemValues.Length}");
                                    Log.Log.GetIns().WriteReadmeLog(list, Log.Log.LogType.System, $"{ZJDecice.Name}{requestHandle}");
                                }
                                // The outer loop runs over the device's nodes and the inner loop
                                // over the request, breaking on the first match. Results therefore
                                // come in SubItems order, not request order. A NodeId listed twice
                                // in the request is taken once, with the first entry's handles,
                                // and a NodeId the device lacks gets no record and no result.
                                // Example: request [B, A, X] against SubItems [A, B] yields
                                // records for A, then B.
                                foreach (ISubNode item in ZJDecice.SubItems)
                                {
                                    foreach (var itemValue in ItemValues)
                                    {
                                        if (item.NodeId.ToString() == itemValue.NodeId)
                                        {
                                            // Setting Read true is the request itself; the polling
                                            // in Read waits for this flag to become false again.
                                            item.ReadTimeSpan = ms;
                                            item.Read = true;
                                            // A StationNo of zero or less keeps the node's
                                            // configured station. The record still stores the
                                            // caller's value, but the results report the node's
                                            // StationNo.
                                            if (itemValue.StationNo > 0)
                                            {
                                                item.StationNo = itemValue.StationNo;
                                            }
                                            // The record copies the caller's handles and
                                            // descriptive fields, starts not done with a null
                                            // Value, and is paired with the shared node. The
                                            // worker can then watch the node's flag, and the
                                            // callback can echo the caller's handles.
                                            Nodes.Add(new KeyValuePair<ISubNode, Device.NodeValue>(item,
                                                new Device.NodeValue
                                                {
                                                    NodeId= itemValue.NodeId,
                                                    Byte= itemValue.Byte,
                                                    ClientHandle= itemValue.ClientHandle,
                                                    DecimalDigit= itemValue.DecimalDigit,
                                                    Description= itemValue.Description,
                                                    DisplayName= itemValue.DisplayName,
                                                    LanguageCode= itemValue.LanguageCode,
                                                    Name= itemValue.Name,
                                                    ServerHandle= itemValue.ServerHandle,
                                                    Type= itemValue.Type,
                                                    IsOperation=false,
                                                    StatusCode="GOOD",
                                                    StationNo = itemValue.StationNo,
                                                    Value=null
                                                }));
                                            break;
                                        }
                                    }
                                }
                            }
                            // Read runs on a thread-pool worker through the delegate's
                            // BeginInvoke, which .NET Framework provides, and ReadFinishedCallback
                            // is called when it returns. The returned IAsyncResult is not kept
                            // because the callback recovers the delegate from it.
                            OperationItemValues handler = Read;
                            AsyncCallback callback = ReadFinishedCallback;
                            IAsyncResult result = handler.BeginInvoke(Nodes, requestHandle, callback, null);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // An exception during setup, such as a null ItemValues or a null entry in it,
                // clears the busy flag; no worker starts and no event is raised.
                IsAsyncRead = false;
                Log.Log.GetIns().WriteErrorLog(exp, Log.Log.LogType.Error);
            }
            finally
            {
            }
        }

        /// <summary>
        /// 异步读取完成轮询回调
        /// </summary>
        /// <param name="ar"></param>
        private void ReadFinishedCallback(IAsyncResult ar)
        {
            // Runs on the worker thread after Read returns. Under lockReadFinishedCallback it ends
            // the call, builds one Device.Item per record and prepares, without starting, the
            // event raising. The busy flag is cleared in finally, and the event is raised last,
            // outside the lock.
            Action raise = null;
            try
            {
                lock (lockReadFinishedCallback)
                {
                    if (ar == null) { return; }
                    // The IAsyncResult from delegate BeginInvoke is a remoting AsyncResult whose
                    // AsyncDelegate is the OperationItemValues instance; EndInvoke on it returns
                    // what Read returned.
                    AsyncResult result = (AsyncResult)ar;
                    OperationItemValues handler = (OperationItemValues)result.AsyncDelegate;
                    ZJCallBackResult CallBackResult = handler.EndInvoke(ar);
                    // A null result from Read, after an exception, leaves this list empty, so no
                    // event follows.
                    List<Opc.Ua.Reference.Client.Device.Item> results = new List<Device.Item>();
                    if (CallBackResult != null)
                    {
                        foreach (var item in CallBackResult.Nodes)
                        {
                            // Each result starts from the record's copied fields, with the node's
                            // NodeId text and StationNo, and defaults to GOOD before the status
                            // checks below.
                            Device.Item item1 = new Device.Item();
                            item1.NodeId = item.Key.NodeId.ToString();
                            item1.ClientHandle = item.Value.ClientHandle;
                            item1.ServerHandle = item.Value.ServerHandle;
                            item1.DecimalDigit = item.Value.DecimalDigit;
                            item1.LanguageCode = item.Value.LanguageCode;
                            item1.Name = item.Value.Name;
                            item1.Type = item.Value.Type;
                            item1.Byte = item.Value.Byte;
                            item1.DisplayName = item.Value.DisplayName;
                            item1.Description = item.Value.Description;
                            item1.ResultID = true;
                            item1.StatusCode = "GOOD";
                            item1.StationNo = item.Key.StationNo;
                            // Statuses are checked in order. A record not done gives TimeOut. A
                            // done record with a null Value gives "Value is Null". A Value whose
                            // runtime type name differs from the node's DataType name gives
                            // DataTypeError, and anything else is GOOD. Example: a boxed ushort
                            // has the type name UInt16, which matches TypeCode.UInt16, while a
                            // boxed int on an Int16 node gives DataTypeError.
                            if (item.Value.IsOperation)
                            {
                                if (item.Value.Value != null)
                                {
                                    if (item.Value.Value.GetType().Name == item.Key.DataType.ToString())
                                    {
                                        item1.ResultID = true;
                                        item1.StatusCode = "GOOD";
                                        // Only these six type codes copy a value into the result;
                                        // for any other matching DataType the result keeps GOOD
                                        // and whatever Value a new Item starts with.
                                        switch (item.Key.DataType)
                                        {
                                            case TypeCode.Boolean:
                                                item1.Value = (bool)item.Value.Value;
                                                break;
                                            case TypeCode.Int16:
                                                item1.Value = (short)item.Key.Value;
                                                break;
                                            case TypeCode.UInt16:
                                                item1.Value = (ushort)item.Key.Value;
                                                break;
                                            case TypeCode.Int32:
                                                item1.Value = (int)item.Key.Value;
                                                break;
                                            case TypeCode.UInt32:
                                                item1.Value = (uint)item.Key.Value;
                                                break;
                                            case TypeCode.Single:
                                                item1.Value = (float)item.Key.Value;
                                                break;
                                        }

                                    }
                                    else
                                    {
                                        item1.ResultID = false;
                                        item1.StatusCode = "DataTypeError";
                                    }
                                }
                                else
                                {
                                    item1.ResultID = false;
                                    item1.StatusCode = "Value is Null";
                                }
                            }
                            else
                            {
                                // A timed-out node has its Read flag cleared, withdrawing the
                                // request that AsyncRead made on it.
                                item1.ResultID = false;
                                item1.StatusCode = "TimeOut";
                                item.Key.Read = false;
                            }
                            results.Add(item1);
                        }
                    }
                    // The lambda captures results and CallBackResult. ToArray runs once per
                    // subscriber, so each handler gets its own array. The invocation list is read
                    // only when raise runs, after the lock is released.
                    if (results.Count > 0)
                    {
                        // No event is raised when nothing matched. Each subscriber is called
                        // asynchronously on its own, once the group is free again (below), so a
                        // subscriber may read again at once.
                        raise = () => { foreach (Event.ReceiveEvent.AsyncReadCompleteEventHandler handler1 in AsyncReadComplete?.GetInvocationList() ?? new Delegate[0])
                            handler1.BeginInvoke(results.ToArray(), CallBackResult.requestHandle, CompleteReadFinishedCallback, null); };
                    }
                }
            }
            catch (Exception exp)
            {
                Log.Log.GetIns().WriteErrorLog(exp, Log.Log.LogType.Error);
            }
            finally { IsAsyncRead = false; }
            // raise is still null when Read failed, the callback threw, or nothing matched, so
            // nothing is invoked then.
            raise?.Invoke();
            
        }

        /// <summary>
        /// 读取事件完成回调
        /// </summary>
        /// <param name="ar"></param>
        private void CompleteReadFinishedCallback(IAsyncResult ar)
        {
            try
            {
                
                    // Ending each subscriber's asynchronous call collects its outcome; an
                    // exception thrown inside a subscriber comes out of EndInvoke and is logged
                    // here instead of escaping the worker thread.
                    AsyncResult result1 = (AsyncResult)ar;
                    Event.ReceiveEvent.AsyncReadCompleteEventHandler handler1 = (Event.ReceiveEvent.AsyncReadCompleteEventHandler)result1.AsyncDelegate;
                    handler1.EndInvoke(ar);
                
            }
            catch (Exception exp)
            {
                Log.Log.GetIns().WriteErrorLog(exp, Log.Log.LogType.Error);
            }
            finally { }
        }

        /// <summary>
        /// 异步写入
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        public void AsyncWrite(Device.Item[] ItemValues, object requestHandle)
        {
            try
            {
               
                    // Only one asynchronous write may be pending. The flag is tested and set
                    // before the write locks are taken, and a call made while it is set returns
                    // with no event. WriteFinishedCallback, an exception here or in Write, or
                    // Dispose clears it.
                    if (IsAsyncWrite) { return; }
                    IsAsyncWrite = true;
                    // Same lock order as AsyncRead: request, worker, completion. Write waits on
                    // lockWriteCallBack until this method has finished marking nodes and released
                    // its locks.
                    lock (lockWrite)
                    {
                        lock (lockWriteCallBack)
                        {
                            lock (lockWriteFinishedCallback)
                            {
                                if (ZJDecice != null&&ZJDecice.OperationFlag.Count()>1 && ZJDecice.OperationFlag[1])
                                {
                                    ArrayList list = new ArrayList();
                                    list.Add($"WriteReceive:IsAsyncWrite{IsAsyncWrite}");
                                    Log.Log.GetIns().WriteReadmeLog(list, Log.Log.LogType.System, $"{ZJDecice.Name}{requestHandle}");
                                }
                                List<KeyValuePair<ISubNode, Device.NodeValue>> Nodes = new List<KeyValuePair<ISubNode, Device.NodeValue>>();

                                // Same local-time epoch milliseconds as in AsyncRead, stored on
                                // accepted nodes as WriteTimeSpan.
                                TimeSpan ts1 = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                long ms = (long)ts1.TotalMilliseconds;
                                if (ZJDecice != null && ZJDecice.SubItems != null)
                                {
                                    if (ZJDecice.OperationFlag.Count() > 1 && ZJDecice.OperationFlag[1])
                                    {
                                        ArrayList list = new ArrayList();
                                        list.Add($"WriteReceive:地址数量{ItemValues.Length}");
                                        Log.Log.GetIns().WriteReadmeLog(list, Log.Log.LogType.System, $"{ZJDecice.Name}{requestHandle}");
                                    }
                                        // Same pairing as AsyncRead: device order, only the first
                                        // matching request entry, and no record for NodeIds the
                                        // device lacks.
                                        foreach (ISubNode item in ZJDecice.SubItems)
                                    {
                                        foreach (var itemValue in ItemValues)
                                        {
                                            if (item.NodeId.ToString() == itemValue.NodeId)
                                            {
                                                // The value's runtime type name must parse as a
                                                // TypeCode equal to the node's DataType. Example: a
                                                // boxed float gives "Single", which parses to
                                                // TypeCode.Single and is accepted on a Single node.
                                                // The same value on an Int32 node, or a type with no
                                                // TypeCode name, goes to the error branch. A null
                                                // Value throws here and ends the whole call in the
                                                // catch, with no event.
                                                if (Enum.TryParse(itemValue.Value.GetType().Name, out TypeCode typeCode) && typeCode == item.DataType)
                                                {
                                                    // Setting Write together with WriteValue and
                                                    // WritePriority is the request; Write polls until
                                                    // the flag is false again.
                                                    item.WriteTimeSpan = ms;
                                                    item.Write = true;
                                                    item.WriteValue = itemValue.Value;
                                                    item.WritePriority = itemValue.WritePriority;
                                                    if (itemValue.StationNo > 0)
                                                    {
                                                        item.StationNo = itemValue.StationNo;
                                                    }
                                                    if (ZJDecice.OperationFlag.Count() > 1 && ZJDecice.OperationFlag[1])
                                                    {
                                                        ArrayList list = new ArrayList();
                                                        list.Add($"AsyncWrite:NodeID:{item.NodeId},Value:{item.WriteValue}");
                                                        Log.Log.GetIns().WriteReadmeLog(list, Log.Log.LogType.System, $"{ZJDecice.Name}{requestHandle}");
                                                    }
                                                    // The record starts not done and with an empty
                                                    // status, so the callback chooses between GOOD and
                                                    // TimeOut from IsOperation alone.
                                                    Nodes.Add(new KeyValuePair<ISubNode, Device.NodeValue>(item,
                                                    new Device.NodeValue
                                                    {
                                                        NodeId = itemValue.NodeId,
                                                        Byte = itemValue.Byte,
                                                        ClientHandle = itemValue.ClientHandle,
                                                        DecimalDigit = itemValue.DecimalDigit,
                                                        Description = itemValue.Description,
                                                        DisplayName = itemValue.DisplayName,
                                                        LanguageCode = itemValue.LanguageCode,
                                                        Name = itemValue.Name,
                                                        ServerHandle = itemValue.ServerHandle,
                                                        Type = itemValue.Type,
                                                        WritePriority= itemValue.WritePriority,
                                                        StationNo= itemValue.StationNo,
                                                        IsOperation = false,
                                                        StatusCode = "",
                                                        Value = null
                                                    }));
                                                }
                                                else
                                                {
                                                    if (ZJDecice.OperationFlag.Count() > 1 && ZJDecice.OperationFlag[1])
                                                    {
                                                        ArrayList list = new ArrayList();
                                                        list.Add($"WriteReceive:Error,NodeID:{item.NodeId},数据类型错误");
                                                        Log.Log.GetIns().WriteReadmeLog(list, Log.Log.LogType.System, $"{ZJDecice.Name}{requestHandle}");
                                                    }

                                                    // A rejected node gets no Write flag, and its record
                                                    // is already done with status DataTypeError. The
                                                    // polling never waits for it, and the callback
                                                    // reports it without a value.
                                                    Nodes.Add(new KeyValuePair<ISubNode, Device.NodeValue>(item,
                                                    new Device.NodeValue
                                                    {
                                                        NodeId = itemValue.NodeId,
                                                        StationNo= itemValue.StationNo,
                                                        Byte = itemValue.Byte,
                                                        ClientHandle = itemValue.ClientHandle,
                                                        DecimalDigit = itemValue.DecimalDigit,
                                                        Description = itemValue.Description,
                                                        DisplayName = itemValue.DisplayName,
                                                        LanguageCode = itemValue.LanguageCode,
                                                        Name = itemValue.Name,
                                                        ServerHandle = itemValue.ServerHandle,
                                                        Type = itemValue.Type,
                                                        IsOperation = true,
                                                        WritePriority = itemValue.WritePriority,
                                                        StatusCode = "DataTypeError",
                                                        Value = null
                                                    }));
                                                }

                                                break;
                                            }
                                        }
                                    }
                                }
                                // Write runs on a thread-pool worker through delegate BeginInvoke,
                                // and WriteFinishedCallback handles its result when it returns.
                                OperationItemValues handler = Write;
                                AsyncCallback callback = WriteFinishedCallback;
                                IAsyncResult result = handler.BeginInvoke(Nodes, requestHandle, callback, null);
                            }
                        }
                    }
                
            }
            catch (Exception exp)
            {
                // A setup failure clears the busy flag so a later AsyncWrite can start; no worker
                // runs and no event is raised.
                IsAsyncWrite = false;
                Log.Log.GetIns().WriteErrorLog(exp, Log.Log.LogType.Error);
            }
            finally { }
        }

        /// <summary>
        /// 异步写入
        /// </summary>
        /// <param name="Nodes"></param>
        /// <param name="requestHandle"></param>
        /// <returns></returns>
        private ZJCallBackResult Write(List<KeyValuePair<ISubNode, Device.NodeValue>> Nodes, object requestHandle)
        {
                // Mirrors Read under lockWriteCallBack: it polls in 50 ms steps while below
                // Timeout, and a node counts as done once its Write flag is false. The node's
                // current Value, not WriteValue, is then copied into the record. Records already
                // marked DataTypeError are done from the start.
                try
                {
                    lock (lockWriteCallBack)
                    {
                        int i = 0;
                        // Example: with Timeout 1000 the flags are checked up to 20 times, at i =
                        // 0 through 950, before unfinished records are left as not done.
                        while (i < ZJDecice.Timeout)
                        {
                            foreach (var item in Nodes)
                            {
                                if (item.Key.Write) { continue; }
                                item.Value.IsOperation = true;
                                item.Value.Value = item.Key.Value;
                            }
                            // Stops as soon as every record is done, which happens at once when
                            // Nodes is empty or holds only type errors.
                            if (Nodes.Count(io => io.Value.IsOperation == false) == 0)
                            {
                                break;
                            }
                            i += 50;
                            Thread.Sleep(50);
                        }
                        ZJCallBackResult zJ_CallBackResult = new ZJCallBackResult { requestHandle = requestHandle, Nodes = Nodes, ZJDecice = ZJDecice };
                        return zJ_CallBackResult;
                    }
                }
                catch (Exception exp)
                {
                    // The busy flag is cleared here as well, and the null result makes
                    // WriteFinishedCallback raise no event.
                    IsAsyncWrite = false;
                    Log.Log.GetIns().WriteErrorLog(exp, Log.Log.LogType.Error);
                    return null;
                }
        }
        /// <summary>
        /// 异步写入回调
        /// </summary>
        /// <param name="ar"></param>
        private void WriteFinishedCallback(IAsyncResult ar)
        {
            // Same structure as ReadFinishedCallback: results are built under
            // lockWriteFinishedCallback, the busy flag is cleared in finally, and the event is
            // raised after both.
            Action raise = null;
            try
            {
                lock (lockWriteFinishedCallback)
                {
                    if (ar == null) { return; }
                    AsyncResult result = (AsyncResult)ar;
                    OperationItemValues handler = (OperationItemValues)result.AsyncDelegate;
                    // EndInvoke returns the ZJCallBackResult built by Write, or null after Write
                    // logged an exception.
                    ZJCallBackResult CallBackResult = handler.EndInvoke(ar);
                    List<Opc.Ua.Reference.Client.Device.Item> results = new List<Device.Item>();
                    if (CallBackResult != null)
                    {
                        foreach (var item in CallBackResult.Nodes)
                        {
                            Device.Item item1 = new Device.Item();
                            item1.NodeId = item.Key.NodeId.ToString();
                            item1.ClientHandle = item.Value.ClientHandle;
                            item1.ServerHandle = item.Value.ServerHandle;
                            item1.DecimalDigit = item.Value.DecimalDigit;
                            item1.LanguageCode = item.Value.LanguageCode;
                            item1.Name = item.Value.Name;
                            item1.Type = item.Value.Type;
                            item1.Byte = item.Value.Byte;
                            item1.DisplayName = item.Value.DisplayName;
                            item1.Description = item.Value.Description;
                            item1.WritePriority = item.Value.WritePriority;
                            item1.StationNo = item.Key.StationNo;
                            // DataTypeError is checked first because those records are already
                            // marked done. After that, done means GOOD, carrying the value read
                            // back from the node, and not done means TimeOut.
                            if (item.Value.StatusCode == "DataTypeError")
                            {
                                item1.ResultID = false;
                                item1.StatusCode = "DataTypeError";
                            }
                            else
                            {
                                if (item.Value.IsOperation)
                                {
                                    item1.ResultID = true;
                                    item1.StatusCode = "GOOD";
                                    item1.Value = item.Value.Value;
                                }
                                else
                                {
                                    item1.ResultID = false;
                                    item1.StatusCode = "TimeOut";
                                    // A timeout clears the node's Write flag, withdrawing the
                                    // pending write request.
                                    item.Key.Write = false;
                                }
                            }
                            results.Add(item1);
                        }
                    }
                    if (results.Count > 0)
                    {
                        // As with reads, there is no event when nothing matched, and it is raised
                        // once the group is free again.
                        raise = () => { foreach (Event.ReceiveEvent.AsyncWriteCompleteEventHandler handler1 in AsyncWriteComplete?.GetInvocationList() ?? new Delegate[0])
                            handler1.BeginInvoke(results.ToArray(), CallBackResult.requestHandle, CompleteWriteFinishedCallback, null); };
                    }
                }
            }
            catch (Exception exp)
            {
                Log.Log.GetIns().WriteErrorLog(exp, Log.Log.LogType.Error);
            }
            finally {IsAsyncWrite = false;}
            // Nothing is invoked while raise is still null, as after a null result, an exception
            // or an empty result list.
            raise?.Invoke();
            
        }
        /// <summary>
        /// 写入事件完成回调
        /// </summary>
        /// <param name="ar"></param>
        private void CompleteWriteFinishedCallback(IAsyncResult ar)
        {
            try
            {
                
                // Ends each subscriber's asynchronous call so that an exception thrown in a
                // handler is logged here rather than lost on the worker thread.
                AsyncResult result1 = (AsyncResult)ar;
                Event.ReceiveEvent.AsyncWriteCompleteEventHandler handler1 = (Event.ReceiveEvent.AsyncWriteCompleteEventHandler)result1.AsyncDelegate;
                handler1.EndInvoke(ar);
            }
            catch (Exception exp)
            {
                Log.Log.GetIns().WriteErrorLog(exp, Log.Log.LogType.Error);
            }
            finally { }
        }







        /// <summary>
        /// 委托
        /// </summary>
        /// <param name="Nodes"></param>
        private delegate void OperationDelegate(List<KeyValuePair<ISubNode, Device.NodeValue>> Nodes);
        /// <summary>
        /// 委托
        /// </summary>
        /// <param name="Nodes"></param>
        /// <param name="requestHandle"></param>
        /// <returns></returns>
        private delegate ZJCallBackResult OperationItemValues(List<KeyValuePair<ISubNode, Device.NodeValue>> Nodes, object requestHandle);

        /// <summary>
        /// The public form requests a fresh read of each node and waits for it.
        /// </summary>
        public Device.Item[] SyncRead(Device.Item[] ItemValues) { return SyncRead(ItemValues, true); }

        /// <param name="request">false: the nodes are not asked for but kept in the device's read rounds (ReadTimeline), and
        /// the values last read are returned at once</param>
        private Device.Item[] SyncRead(Device.Item[] ItemValues, bool request)
        {
            // Runs on the calling thread without IsAsyncRead or lockRead, but Read still takes
            // lockReadCallBack, so this call waits while an asynchronous read is polling.
            try
            {
                // Same pairing and result rules as AsyncRead, but the caller is blocked for up to
                // Timeout and gets the results directly.
                List<KeyValuePair<ISubNode, Device.NodeValue>> Nodes = new List<KeyValuePair<ISubNode, Device.NodeValue>>();
                TimeSpan ts1 = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                // Device order again, with FirstOrDefault taking the first request entry per
                // NodeId. A null ZJDecice or SubItems throws, and the method returns null.
                foreach (ISubNode item in ZJDecice.SubItems)
                {
                    Device.Item itemValue = ItemValues.FirstOrDefault(v => v.NodeId == item.NodeId.ToString());
                    if (itemValue == null) { continue; }
                    // With request false, the Read flag is left as it is, so the poll copies the
                    // node's value on the first pass. It waits only if the node is still flagged
                    // from an earlier request.
                    if (request) { item.ReadTimeSpan = (long)ts1.TotalMilliseconds; item.Read = true; }
                    else item.ReadTimeline = (long)ts1.TotalMilliseconds;
                    if (itemValue.StationNo > 0)
                    {
                        item.StationNo = itemValue.StationNo;
                    }
                    // Unlike AsyncRead, no IsOperation, StatusCode or Value is set here; the
                    // polling and the checks below fill them in.
                    Nodes.Add(new KeyValuePair<ISubNode, Device.NodeValue>(item, new Device.NodeValue
                    {
                        NodeId = itemValue.NodeId, ClientHandle = itemValue.ClientHandle, ServerHandle = itemValue.ServerHandle,
                        DecimalDigit = itemValue.DecimalDigit, LanguageCode = itemValue.LanguageCode, Name = itemValue.Name, Type = itemValue.Type,
                        Byte = itemValue.Byte, DisplayName = itemValue.DisplayName, Description = itemValue.Description
                    }));
                }
                List<Device.Item> results = new List<Device.Item>();
                // Read returns null after an exception, which makes .Nodes throw and this method
                // return null. Otherwise the records themselves are finished below and returned,
                // as NodeValue is usable as a Device.Item.
                foreach (var item in Read(Nodes, null).Nodes)
                {
                    Device.NodeValue item1 = item.Value;
                    item1.StationNo = item.Key.StationNo;
                    // Same status order as the asynchronous path. Example: a done node holding a
                    // boxed int on an Int16 DataType compares "Int32" with "Int16". It gets
                    // DataTypeError, ResultID false and its Value cleared. A node not done gets
                    // TimeOut and has its Read flag withdrawn.
                    item1.StatusCode = !item1.IsOperation ? "TimeOut" : item1.Value == null ? "Value is Null"
                        : item1.Value.GetType().Name != item.Key.DataType.ToString() ? "DataTypeError" : "GOOD";
                    item1.ResultID = item1.StatusCode == "GOOD";
                    if (!item1.IsOperation) { item.Key.Read = false; }
                    if (!item1.ResultID) { item1.Value = null; }
                    results.Add(item1);
                }
                return results.ToArray();
            }
            catch (Exception exp)
            {
                Log.Log.GetIns().WriteErrorLog(exp, Log.Log.LogType.Error);
                return null;
            }
        }

        /// <summary>
        /// Same marking and status rules as AsyncWrite, but the calling thread does the polling
        /// with Task.Delay waits, taking no lock and no busy flag. The sub-device is looked up
        /// again with the constructor's expression instead of using ZJDecice.
        /// </summary>
        public Device.Item[] SyncWrite(Device.Item[] ItemValues)
        {
            try
            {
                List<KeyValuePair<ISubNode, Device.NodeValue>> Nodes = new List<KeyValuePair<ISubNode, Device.NodeValue>>();

                
                var subitems = ZJsession.ZJConfig.subDevices.Where(d => d.DeviceNo == ZJsession.server.DeviceNo).FirstOrDefault();

                TimeSpan ts1 = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long ms = (long)ts1.TotalMilliseconds;
                // With no matching device, the later read of subitems.Timeout throws and the
                // method returns null. With null SubItems, Nodes stays empty and an empty array is
                // returned.
                if (subitems != null && subitems.SubItems != null)
                {
                    if (subitems.OperationFlag.Count() > 1 && subitems.OperationFlag[1])
                    {
                        ArrayList list1 = new ArrayList();
                        list1.Add($"WriteReceive:地址数量{ItemValues.Length}");
                        Log.Log.GetIns().WriteReadmeLog(list1, Log.Log.LogType.System, $"{subitems.Name}{"SyncWrite"}");
                    }
                    foreach (ISubNode item in subitems.SubItems)
                    {
                        foreach (var itemValue in ItemValues)
                        {
                            if (item.NodeId.ToString() == itemValue.NodeId)
                            {

                                // The type check works as in AsyncWrite: the value's type name
                                // must parse to the node's DataType, and a null Value throws,
                                // making the whole call return null.
                                if (Enum.TryParse(itemValue.Value.GetType().Name, out TypeCode typeCode) && typeCode == item.DataType)
                                {
                                    item.WriteTimeSpan = ms;
                                    item.Write = true;
                                    item.WriteValue = itemValue.Value;
                                    item.WritePriority = itemValue.WritePriority;
                                    if (itemValue.StationNo > 0)
                                    {
                                        item.StationNo = itemValue.StationNo;
                                    }
                                    if (subitems.OperationFlag.Count() > 1 && subitems.OperationFlag[1])
                                    {
                                        ArrayList list = new ArrayList();
                                        list.Add($"AsyncWrite:NodeID:{item.NodeId},Value:{item.WriteValue}");
                                        Log.Log.GetIns().WriteReadmeLog(list, Log.Log.LogType.System, $"{subitems.Name}{"SyncWrite"}");
                                    }
                                    // Here an accepted record starts with status GOOD. The outcome
                                    // is the same as in the asynchronous path, because the results
                                    // test only for DataTypeError and then IsOperation.
                                    Nodes.Add(new KeyValuePair<ISubNode, Device.NodeValue>(item,
                                        new Device.NodeValue
                                        {
                                            NodeId = itemValue.NodeId,
                                            Byte = itemValue.Byte,
                                            ClientHandle = itemValue.ClientHandle,
                                            DecimalDigit = itemValue.DecimalDigit,
                                            Description = itemValue.Description,
                                            DisplayName = itemValue.DisplayName,
                                            LanguageCode = itemValue.LanguageCode,
                                            Name = itemValue.Name,
                                            ServerHandle = itemValue.ServerHandle,
                                            Type = itemValue.Type,
                                            StationNo = itemValue.StationNo,
                                            IsOperation = false,
                                            StatusCode = "GOOD",
                                            Value = null
                                        }));
                                }
                                else
                                {
                                    if (subitems.OperationFlag.Count() > 1 && subitems.OperationFlag[1])
                                    {
                                        ArrayList list = new ArrayList();
                                        list.Add($"WriteReceive:Error,NodeID:{item.NodeId},数据类型错误");
                                        Log.Log.GetIns().WriteReadmeLog(list, Log.Log.LogType.System, $"{subitems.Name}{"SyncWrite"}");
                                    }

                                    // A rejected node is done from the start and never waits, so
                                    // it is reported as DataTypeError below.
                                    Nodes.Add(new KeyValuePair<ISubNode, Device.NodeValue>(item,
                                    new Device.NodeValue
                                    {
                                        NodeId = itemValue.NodeId,
                                        Byte=itemValue.Byte,
                                        ClientHandle=itemValue.ClientHandle,
                                        DecimalDigit=itemValue.DecimalDigit,
                                        Description=itemValue.Description,
                                        DisplayName=itemValue.DisplayName,
                                        LanguageCode=itemValue.LanguageCode,
                                        Name=itemValue.Name,
                                        ServerHandle=itemValue.ServerHandle,
                                        Type=itemValue.Type,
                                        IsOperation=true,
                                        StationNo = itemValue.StationNo,
                                        StatusCode = "DataTypeError",
                                        Value = null
                                    }));
                                }

                                break;
                            }
                        }
                    }
                }
                int i = 0;
                // Uses the same 50 ms polling as Write, on the caller's thread. With Timeout 300
                // it checks six times, and the call blocks about 300 ms when a node never
                // finishes.
                while (i < subitems.Timeout)
                {
                    foreach (var item in Nodes)
                    {
                        if (item.Key.Write) { continue; }
                        item.Value.IsOperation = true;
                        item.Value.Value = item.Key.Value;
                    }
                    if (Nodes.Count(io => io.Value.IsOperation == false) == 0)
                    {
                        break;
                    }
                    i += 50;
                    Task.Delay(50).Wait();
                }
                List<Opc.Ua.Reference.Client.Device.Item> results = new List<Device.Item>();
                foreach (var item in Nodes)
                {
                    Device.Item item1 = new Device.Item();
                    item1.NodeId = item.Key.NodeId.ToString();
                    item1.ClientHandle = item.Value.ClientHandle;
                    item1.ServerHandle = item.Value.ServerHandle;
                    item1.DecimalDigit = item.Value.DecimalDigit;
                    item1.LanguageCode = item.Value.LanguageCode;
                    item1.Name = item.Value.Name;
                    item1.Type = item.Value.Type;
                    item1.Byte = item.Value.Byte;
                    item1.DisplayName = item.Value.DisplayName;
                    item1.Description = item.Value.Description;
                    item1.ResultID = true;
                    item1.StatusCode = "GOOD";
                    // Type errors are checked before completion. Then a done record is GOOD with
                    // the value read back from the node, and one not done is TimeOut with its
                    // Write flag withdrawn.
                    if (item.Value.StatusCode == "DataTypeError")
                    {
                        item1.ResultID = false;
                        item1.StatusCode = "DataTypeError";
                    }
                    else
                    {
                        if (item.Value.IsOperation)
                        {
                            item1.ResultID = true;
                            item1.StatusCode = "GOOD";
                            item1.Value = item.Value.Value;
                        }
                        else
                        {
                            item1.ResultID = false;
                            item1.StatusCode = "TimeOut";
                            item.Key.Write = false;
                        }
                    }
                    results.Add(item1);
                }
                return results.ToArray();
            }
            catch (Exception exp)
            {
                IsAsyncWrite = false;
                // Any exception, including a missing device or a null value, is logged, and the
                // caller gets null instead of a partial array.
                Log.Log.GetIns().WriteErrorLog(exp, Log.Log.LogType.Error);
                return null;
            }
            finally { }
        }

        /// <summary>
        /// Only resets the busy flags. It takes no lock, does not wait for a running worker and
        /// does not detach subscribers, so a pending callback can still raise its event afterwards.
        /// Nodes still flagged on the device stay flagged.
        /// </summary>
        public void Dispose()
        {
            IsAsyncRead = false;
            IsAsyncWrite = false;
        }
    }
}
