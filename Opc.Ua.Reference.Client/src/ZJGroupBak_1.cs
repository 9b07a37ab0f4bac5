/*
 * Services read and write requests for one device in a session's configuration by setting request
 * flags on that device's sub-nodes, then polling those flags until they clear or a timeout runs
 * out. AsyncRead and AsyncWrite pair each requested item with the sub-node that has the same
 * NodeId and set that node's Read or Write flag. They poll every 50 ms on a worker task, then
 * cancel a token whose registered callback builds the result items and raises AsyncReadComplete or
 * AsyncWriteComplete with the caller's request handle. SyncWrite does the same matching and
 * polling on the caller's thread and returns the results directly. Two boolean fields make an
 * async read or write that arrives while the previous one of its kind is still pending return at
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MIMETIA.Interface;
using static Opc.Ua.Reference.Client.Event.ReceiveEvent;

namespace Opc.Ua.Reference.Client
{
    /// <summary>
    /// Group bound to one ZJSession; the device it works on is found from the session's server
    /// DeviceNo on every call, not stored here.
    /// </summary>
    public class ZJGroupBak_1 : IOpcuaGroup, IDisposable
    {
        /// <summary>
        /// Session whose ZJConfig.subDevices and server.DeviceNo select the device that every
        /// request targets.
        /// </summary>
        public ZJSession ZJsession { get; }
        /// <summary>
        /// Items passed in at construction; the request methods work only on the arrays handed to
        /// them, not on this list.
        /// </summary>
        public List<Device.Item> Items { get; }
        public string GroupName { get; }

        /// <summary>
        /// Raised from the cancellation callback in AsyncRead with one result item per matched node
        /// and the same requestHandle the caller passed in.
        /// </summary>
        public event AsyncReadCompleteEventHandler AsyncReadComplete;
        /// <summary>
        /// Raised from the cancellation callback in AsyncWrite, with the same shape as
        /// AsyncReadComplete.
        /// </summary>
        public event AsyncWriteCompleteEventHandler AsyncWriteComplete;

        /// <summary>
        /// Stores the three values as given; no argument is checked for null, and any exception is
        /// logged rather than rethrown.
        /// </summary>
        public ZJGroupBak_1(ZJSession ZJsession, List<Device.Item> Items,string GroupName)
        {
            try
            {
                this.ZJsession = ZJsession;
                this.Items = Items;
                this.GroupName = GroupName;
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }

        /// <summary>
        /// True from the start of AsyncRead until its completion callback or its catch block runs;
        /// while true, later AsyncRead calls return without raising any event.
        /// </summary>
        bool IsAsyncRead = false;

        /// <summary>
        /// Same busy marker for AsyncWrite; SyncWrite does not check it.
        /// </summary>
        bool IsAsyncWrite = false;

        /// <summary>
        /// Declared async void, so callers cannot await it and exceptions never reach them; the
        /// only outcome a caller sees is the AsyncReadComplete event. Results arrive only after the
        /// polling loop ends, up to the device Timeout in milliseconds.
        /// </summary>
        public async void AsyncRead(Device.Item[] ItemValues, object requestHandle)
        {
            try
            {
                // A second read during a pending one is dropped silently; its requestHandle never
                // gets an event.
                if (IsAsyncRead == true)
                {
                    return;
                }
                IsAsyncRead = true;
                
                // Each pair links a device sub-node (Key) to a per-request record (Value) that the
                // polling loop fills in and the callback turns into a result.
                var ReadNodes = new List<KeyValuePair<ISubNode, Device.NodeValue>>();

                // Takes the first sub-device whose DeviceNo equals the session server's DeviceNo;
                // if none matches, ZJDecice is null and no nodes are collected.
                ISubDevice ZJDecice = ZJsession.ZJConfig.subDevices.Where(d => d.DeviceNo == ZJsession.server.DeviceNo).FirstOrDefault();

              
                // Milliseconds from 1970-01-01 to now on the local clock, because DateTime.Now is
                // local time; the value is stamped on each node as its ReadTimeSpan.
                var tsCurrent = (DateTime.Now - new DateTime(1970, 1, 1, 00, 00, 00, 000));
                long CurrentTimes = (long)tsCurrent.TotalMilliseconds;

                if (ZJDecice != null && ZJDecice.SubItems != null)
                {
                    // The second element of OperationFlag switches diagnostic logging on; the
                    // first element is not read here.
                    if (ZJDecice.OperationFlag.Count() > 1 && ZJDecice.OperationFlag[1] == true)
                    {
                        ArrayList arrRec = new ArrayList();
                        arrRec.Add(string.Format("AsyncRead:地址数量{0}", ItemValues.Length));
                        Opc.Ua.Reference.Client.Log.Log.GetIns().WriteReadmeLog(arrRec, Opc.Ua.Reference.Client.Log.Log.LogType.System, ZJDecice.Name + requestHandle, null);
                    }


                    // The device node list drives the outer loop, so results follow the device's
                    // node order rather than the request order.
                    foreach (ISubNode NodeItem in ZJDecice.SubItems)
                    {
                        foreach (Device.Item AddrItem in ItemValues)
                        {
                            // NodeIds are matched as strings, so the requested NodeId must equal
                            // the node's NodeId.ToString() exactly; requested items that match no
                            // node produce no result at all.
                            if (NodeItem.NodeId.ToString() == AddrItem.NodeId)
                            {
                                // Stamping the time and raising Read marks the node as requested;
                                // the polling loop treats Read turning false again as the sign
                                // that a value is ready.
                                NodeItem.ReadTimeSpan = CurrentTimes;
                                NodeItem.Read = true;

                                // A StationNo of zero or less leaves the node's current station
                                // unchanged.
                                if (AddrItem.StationNo > 0)
                                {
                                    NodeItem.StationNo = AddrItem.StationNo;
                                }


                                // The record starts with IsOperation false and a null Value; the
                                // polling loop sets both once the node's Read flag clears.
                                ReadNodes.Add(new KeyValuePair<ISubNode, Device.NodeValue>(NodeItem, new Device.NodeValue()
                                {
                                    NodeId = AddrItem.NodeId,
                                    Byte = AddrItem.Byte,
                                    ClientHandle = AddrItem.ClientHandle,
                                    DecimalDigit = AddrItem.DecimalDigit,
                                    Description = AddrItem.Description,
                                    DisplayName = AddrItem.DisplayName,
                                    LanguageCode = AddrItem.LanguageCode,
                                    Name = AddrItem.Name,
                                    ServerHandle = AddrItem.ServerHandle,
                                    Type = AddrItem.Type,
                                    IsOperation = false,
                                    StatusCode = "GOOD",
                                    StationNo= AddrItem.StationNo,
                                    Value = null
                                }));


                                // Only the first requested item with this NodeId is paired with
                                // the node; later duplicates in the request are ignored for it.
                                break;
                            }
                        }
                    }
                }

                // The token is not used to stop the polling; cancelling it after the wait is what
                // runs the registered result callback.
                CancellationTokenSource cts = new CancellationTokenSource();
                CancellationToken ct = cts.Token;

                // Registered callbacks run synchronously on the thread that calls Cancel, so this
                // block runs after the polling task finishes and before AsyncRead returns.
                ct.Register(() =>
                 {


                     var ar = new List<Device.Item>();

                     foreach (var d in ReadNodes)
                     {

                         var ri = new Device.Item();
                         // The NodeId comes from the device node, while the handles, names and
                         // type come from the request record.
                         ri.NodeId = d.Key.NodeId.ToString();
                         ri.ClientHandle = d.Value.ClientHandle;
                         ri.ServerHandle = d.Value.ServerHandle;
                         ri.DecimalDigit = d.Value.DecimalDigit;
                         ri.LanguageCode = d.Value.LanguageCode;
                         ri.Name = d.Value.Name;
                         ri.Type = d.Value.Type;
                         ri.Byte = d.Value.Byte;
                         ri.DisplayName = d.Value.DisplayName;
                         ri.Description = d.Value.Description;

                         ri.ResultID = true;
                         ri.StatusCode = "GOOD";
                         ri.StationNo = d.Key.StationNo;

                         // IsOperation true means the node's Read flag cleared within the timeout
                         // and a value was captured; false means the request timed out.
                         if (d.Value.IsOperation)
                         {
                             if (d.Value.Value != null)
                             {
                                 // The runtime type name of the captured value must equal the name
                                 // of the node's TypeCode; for example a boxed int gives "Int32",
                                 // which matches TypeCode.Int32.
                                 if (d.Value.Value.GetType().Name == d.Key.DataType.ToString())
                                 {
                                     ri.ResultID = true;
                                     ri.StatusCode = "GOOD";

                                     // Only the listed TypeCodes set ri.Value; any other matching
                                     // type, such as Double, leaves Value unset while the status
                                     // stays GOOD.
                                     switch (d.Key.DataType)
                                     {
                                         case TypeCode.Boolean:
                                             ri.Value = (bool)(d.Value.Value);
                                             break;
                                         case TypeCode.Int16:
                                             ri.Value = (short)(d.Key.Value);
                                             break;
                                         case TypeCode.UInt16:
                                             ri.Value = (ushort)(d.Key.Value);
                                             break;
                                         case TypeCode.Int32:
                                             ri.Value = (int)(d.Key.Value);
                                             break;
                                         case TypeCode.UInt32:

                                             ri.Value = (uint)(d.Key.Value);
                                             break;
                                         case TypeCode.Single:
                                             ri.Value = (float)(d.Key.Value);
                                             break;
                                     }
                                 }
                                 else
                                 {
                                     // A captured value of a different type than the node declares
                                     // is reported as failed, with no value.
                                     ri.ResultID = false;
                                     ri.StatusCode = "DataTypeError";

                                 }
                             }
                             else
                             {
                                 ri.ResultID = false;
                                 ri.StatusCode = "Value is Null";

                             }
                         }
                         else
                         {
                             // On timeout the node's Read flag is cleared here, so the node no
                             // longer shows as requested.
                             ri.ResultID = false;
                             ri.StatusCode = "TimeOut";
                             d.Key.Read = false;
                         }

                         ar.Add(ri);

                     }

                     // When no node matched, no event is raised, but IsAsyncRead is still cleared
                     // below.
                     if (ar.Count > 0)
                     {

                         AsyncReadComplete?.Invoke(ar.ToArray(), requestHandle);
                     }
                     IsAsyncRead = false;//退出






                 });




                // Polls the device nodes in 50 ms steps on a thread-pool thread, so the caller's
                // thread is not held during the wait.
                await Task.Run(() =>
                {
                    try
                    {
                        int iStep = 0;
                        // Timeout is read as milliseconds: with Timeout 1000 the loop runs at most
                        // 20 passes. A Timeout of zero or less skips polling, so every matched
                        // node ends as TimeOut. If no device matched, reading Timeout throws here;
                        // the exception is logged and the callback still runs with an empty list.
                        while (iStep < ZJDecice.Timeout)
                        {
                            foreach (var d in ReadNodes)
                            {
                                // A node whose Read flag is already false has finished; its
                                // current Value is taken as the result. The same value is copied
                                // again on each pass until the loop ends.
                                if (d.Key.Read == false)
                                {

                                    d.Value.IsOperation = true;
                                    d.Value.Value = d.Key.Value;
                                }
                            }

                            // Stops early once every request record has a captured value.
                            if (ReadNodes.Count(io=>io.Value.IsOperation == false)==0)
                            {
                                break;
                            }

                            iStep += 50;
                            Thread.Sleep(50);
                        }

                    }
                    catch (Exception ex)
                    {
                        Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
                    }

                }, ct).ContinueWith((t) =>
                {
                    Task.Delay(100);

                }, ct);

                // Runs the registered callback, which builds the results, raises AsyncReadComplete
                // and clears IsAsyncRead.
                cts.Cancel(true);

                
            }
            catch (Exception ex)
            {
                // Clearing the flag here lets the next AsyncRead proceed after a failure that
                // happens before the callback has run.
                IsAsyncRead = false;
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }
        /// <summary>
        /// Same flow as AsyncRead, but each matched node also gets a write value and priority, and
        /// an item whose value type does not match the node fails at once with DataTypeError.
        /// </summary>
        public async void AsyncWrite(Device.Item[] ItemValues, object requestHandle)
        {
            try
            {
                if (IsAsyncWrite == true)
                {
                    return;
                }
                // Set before any matching, so a null item Value, which throws in GetType below, is
                // handled by the catch that clears this flag; no event is raised in that case.
                IsAsyncWrite = true;

                var WriteNodes = new List<KeyValuePair<ISubNode, Device.NodeValue>>();

                // Same device selection as AsyncRead.
                ISubDevice ZJDecice = ZJsession.ZJConfig.subDevices.Where(d => d.DeviceNo == ZJsession.server.DeviceNo).FirstOrDefault();

             

                // Same local-clock millisecond stamp as in AsyncRead, used here as the node's
                // WriteTimeSpan.
                var tsCurrent = (DateTime.Now - new DateTime(1970, 1, 1, 00, 00, 00, 000));
                long CurrentTimes = (long)tsCurrent.TotalMilliseconds;

                if (ZJDecice != null && ZJDecice.SubItems != null)
                {
                    if (ZJDecice.OperationFlag.Count() > 1 && ZJDecice.OperationFlag[1] == true)
                    {
                        ArrayList arrRec = new ArrayList();
                        arrRec.Add(string.Format("WriteReceive:地址数量{0}", ItemValues.Length));
                        Opc.Ua.Reference.Client.Log.Log.GetIns().WriteReadmeLog(arrRec, Opc.Ua.Reference.Client.Log.Log.LogType.System, ZJDecice.Name + requestHandle, null);
                    }

                    foreach (ISubNode NodeItem in ZJDecice.SubItems)
                    {
                        foreach (Device.Item AddrItem in ItemValues)
                        {
                            if (NodeItem.NodeId.ToString() == AddrItem.NodeId)
                            {
                                TypeCode typeCode;
                                // The type is checked by the runtime type's name: a float gives
                                // "Single" and parses to TypeCode.Single, while arrays or custom
                                // types give names that do not parse and are treated as a type
                                // error.
                                bool isTypeCode = Enum.TryParse<TypeCode>(AddrItem.Value.GetType().Name, out typeCode);
                             
                                
                                if (isTypeCode == true && typeCode == NodeItem.DataType)
                                {
                                    // Only a type-matched item sets the node's Write flag, value
                                    // and priority; a mismatched one leaves the node untouched.
                                    NodeItem.WriteTimeSpan = CurrentTimes;
                                    NodeItem.Write = true;
                                    NodeItem.WriteValue = AddrItem.Value;
                                    NodeItem.WritePriority = AddrItem.WritePriority;

                                    // As in AsyncRead, a StationNo of zero or less keeps the
                                    // node's existing station.
                                    if (AddrItem.StationNo > 0)
                                    {
                                        NodeItem.StationNo = AddrItem.StationNo;
                                    }

                                    if (ZJDecice.OperationFlag.Count() > 1 && ZJDecice.OperationFlag[1] == true)
                                    {
                                        ArrayList arrRec1 = new ArrayList();
                                        arrRec1.Add(string.Format("AsyncWrite:NodeID:{0},Value:{1}", NodeItem.NodeId, NodeItem.WriteValue));
                                        Opc.Ua.Reference.Client.Log.Log.GetIns().WriteReadmeLog(arrRec1, Opc.Ua.Reference.Client.Log.Log.LogType.System, ZJDecice.Name + requestHandle, null);
                                    }


                                    // The record starts unfinished, so the polling loop waits for
                                    // the node's Write flag to clear.
                                    WriteNodes.Add(new KeyValuePair<ISubNode, Device.NodeValue>(NodeItem, new Device.NodeValue()
                                    {
                                        NodeId = AddrItem.NodeId,
                                        Byte = AddrItem.Byte,
                                        ClientHandle = AddrItem.ClientHandle,
                                        DecimalDigit = AddrItem.DecimalDigit,
                                        Description = AddrItem.Description,
                                        DisplayName = AddrItem.DisplayName,
                                        LanguageCode = AddrItem.LanguageCode,
                                        Name = AddrItem.Name,
                                        ServerHandle = AddrItem.ServerHandle,
                                        Type = AddrItem.Type,
                                        WritePriority = AddrItem.WritePriority,
                                        StationNo = AddrItem.StationNo,
                                        IsOperation = false,
                                        StatusCode = "GOOD",
                                        Value = null
                                    }));
                                }
                                else
                                {

                                    if (ZJDecice.OperationFlag.Count() > 1 && ZJDecice.OperationFlag[1]==true)
                                    {
                                        ArrayList arrRec1 = new ArrayList();
                                        arrRec1.Add(string.Format("WriteReceive:Error,NodeID:{0},数据类型错误", NodeItem.NodeId));
                                        Opc.Ua.Reference.Client.Log.Log.GetIns().WriteReadmeLog(arrRec1, Opc.Ua.Reference.Client.Log.Log.LogType.System, ZJDecice.Name + requestHandle, null);
                                    }

                                    // A type error is recorded with IsOperation already true, so
                                    // the polling loop does not wait for this node and the
                                    // callback reports DataTypeError.
                                    WriteNodes.Add(new KeyValuePair<ISubNode, Device.NodeValue>(NodeItem, new Device.NodeValue()
                                    {
                                        NodeId = AddrItem.NodeId,
                                        StationNo = AddrItem.StationNo,
                                        Byte = AddrItem.Byte,
                                        ClientHandle = AddrItem.ClientHandle,
                                        DecimalDigit = AddrItem.DecimalDigit,
                                        Description = AddrItem.Description,
                                        DisplayName = AddrItem.DisplayName,
                                        LanguageCode = AddrItem.LanguageCode,
                                        Name = AddrItem.Name,
                                        ServerHandle = AddrItem.ServerHandle,
                                        Type = AddrItem.Type,
                                        IsOperation = true,
                                        WritePriority = AddrItem.WritePriority,
                                        StatusCode = "DataTypeError",
                                        Value = null
                                    }));
                                }



                                // As in AsyncRead, only the first requested item with this NodeId
                                // is used for the node.
                                break;
                            }
                        }
                    }
                }

                CancellationTokenSource cts = new CancellationTokenSource();
                CancellationToken ct = cts.Token;

                // Runs when cts.Cancel is called after polling, on the cancelling thread, and
                // clears IsAsyncWrite as its last step.
                ct.Register(() =>
                {


                    var ar = new List<Device.Item>();

                    foreach (var d in WriteNodes)
                    {

                        var ri = new Device.Item();
                        ri.NodeId = d.Key.NodeId.ToString();
                        ri.ClientHandle = d.Value.ClientHandle;
                        ri.ServerHandle = d.Value.ServerHandle;
                        ri.DecimalDigit = d.Value.DecimalDigit;
                        ri.LanguageCode = d.Value.LanguageCode;
                        ri.Name = d.Value.Name;
                        ri.Type = d.Value.Type;
                        ri.Byte = d.Value.Byte;
                        ri.DisplayName = d.Value.DisplayName;
                        ri.Description = d.Value.Description;
                        ri.WritePriority = d.Value.WritePriority;
                        ri.ResultID = true;
                        ri.StatusCode = "GOOD";
                        ri.StationNo = d.Key.StationNo;

                        // The type-error check comes first because those records are also marked
                        // IsOperation and would otherwise be reported as GOOD.
                        if(d.Value.StatusCode== "DataTypeError")
                        {
                            ri.ResultID = false;
                            ri.StatusCode = "DataTypeError";
                        }
                        else
                        {
                            // For a completed write, the reported Value is the node's Value
                            // captured when its Write flag was seen false, not the value that was
                            // sent.
                            if (d.Value.IsOperation)
                            {
                                ri.ResultID = true;
                                ri.StatusCode = "GOOD";
                                ri.Value = d.Value.Value;
                            }
                            else
                            {
                                // On timeout the Write flag is cleared, so the node no longer
                                // shows a pending write.
                                ri.ResultID = false;
                                ri.StatusCode = "TimeOut";
                                d.Key.Write = false;
                            }

                        }


                        ar.Add(ri);

                    }

                   

                    // As in AsyncRead, nothing is raised when no node matched.
                    if (ar.Count > 0)
                    {
                        if (AsyncWriteComplete != null)
                        {
                            AsyncWriteComplete(ar.ToArray(), requestHandle);
                        }
                    }
                    IsAsyncWrite = false;//退出






                });




                // Same 50 ms polling as AsyncRead, here waiting for each node's Write flag to
                // clear.
                await Task.Run(() =>
                {
                    try
                    {
                        int iStep = 0;
                        // Timeout gives the same bound as for reads; with no matching device this
                        // throws, is logged, and the callback still runs.
                        while (iStep < ZJDecice.Timeout)
                        {
                            foreach (var d in WriteNodes)
                            {
                                // A cleared Write flag marks the write as done; the node's current
                                // Value is stored as the result.
                                if (d.Key.Write==false)
                                {
                                
                                    d.Value.IsOperation = true;
                                    d.Value.Value = d.Key.Value;
                                   
                                }
                            }

                            // Records with a type error already count as done, so the loop can end
                            // before the timeout even if some items failed.
                            if (WriteNodes.Count(io => io.Value.IsOperation == false) == 0)
                            {
                                break;
                            }

                            iStep += 50;
                            Thread.Sleep(50);
                        }

                    }
                    catch (Exception ex)
                    {
                        Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
                    }

                }, ct).ContinueWith((t) =>
                {
                    Task.Delay(100);

                }, ct);

                // Triggers the result callback, which raises AsyncWriteComplete and resets
                // IsAsyncWrite.
                cts.Cancel(true);


            }
            catch (Exception ex)
            {
                // Resets the busy marker when an exception escapes before the callback runs, such
                // as a null item Value.
                IsAsyncWrite = false;
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Always returns null; no matching or polling is done for synchronous reads.
        /// </summary>
        public Device.Item[] SyncRead(Device.Item[] ItemValues)
        {
            return null;
        }

        /// <summary>
        /// Blocking form of AsyncWrite: the caller's thread waits for up to Timeout milliseconds in
        /// 50 ms steps and gets the results as the return value. Returns an empty array when
        /// nothing matched, and null after any exception.
        /// </summary>
        public Device.Item[] SyncWrite(Device.Item[] ItemValues)
        {
            try
            {
                var WriteNodes = new List<KeyValuePair<ISubNode, Device.NodeValue>>();
                

                // The Select to ISubDevice only changes the static type; the matching is the same
                // as in the async methods.
                ISubDevice ZJDecice = ZJsession.ZJConfig.subDevices.Where(d => d.DeviceNo == ZJsession.server.DeviceNo).Select(d => d as ISubDevice).FirstOrDefault();

                var tsCurrent = (DateTime.Now - new DateTime(1970, 1, 1, 00, 00, 00, 000));
                long CurrentTimes = (long)tsCurrent.TotalMilliseconds;

                if (ZJDecice != null && ZJDecice.SubItems != null)
                {
                    if (ZJDecice.OperationFlag.Count() > 1 && ZJDecice.OperationFlag[1] == true)
                    {
                        ArrayList arrRec = new ArrayList();
                        arrRec.Add(string.Format("WriteReceive:地址数量{0}", ItemValues.Length));
                        Opc.Ua.Reference.Client.Log.Log.GetIns().WriteReadmeLog(arrRec, Opc.Ua.Reference.Client.Log.Log.LogType.System, ZJDecice.Name + "SyncWrite", null);
                    }

                    foreach (ISubNode NodeItem in ZJDecice.SubItems)
                    {
                        foreach (Device.Item AddrItem in ItemValues)
                        {
                            if (NodeItem.NodeId.ToString() == AddrItem.NodeId)
                            {
                                TypeCode typeCode;
                                // Same type-name check as AsyncWrite; a null item Value throws
                                // here and makes the method return null.
                                bool isTypeCode = Enum.TryParse<TypeCode>(AddrItem.Value.GetType().Name, out typeCode);


                                if (isTypeCode == true && typeCode == NodeItem.DataType)
                                {
                                    // Unlike AsyncWrite, no WritePriority is set on the node or
                                    // carried in the record.
                                    NodeItem.WriteTimeSpan = CurrentTimes;
                                    NodeItem.Write = true;
                                    NodeItem.WriteValue = AddrItem.Value;

                                    if (AddrItem.StationNo > 0)
                                    {
                                        NodeItem.StationNo = AddrItem.StationNo;
                                    }

                                    if (ZJDecice.OperationFlag.Count() > 1 && ZJDecice.OperationFlag[1] == true)
                                    {
                                        ArrayList arrRec1 = new ArrayList();
                                        arrRec1.Add(string.Format("AsyncWrite:NodeID:{0},Value:{1}", NodeItem.NodeId, NodeItem.WriteValue));
                                        Opc.Ua.Reference.Client.Log.Log.GetIns().WriteReadmeLog(arrRec1, Opc.Ua.Reference.Client.Log.Log.LogType.System, ZJDecice.Name + "SyncWrite", null);
                                    }


                                    WriteNodes.Add(new KeyValuePair<ISubNode, Device.NodeValue>(NodeItem, new Device.NodeValue()
                                    {
                                        NodeId = AddrItem.NodeId,
                                        Byte = AddrItem.Byte,
                                        ClientHandle = AddrItem.ClientHandle,
                                        DecimalDigit = AddrItem.DecimalDigit,
                                        Description = AddrItem.Description,
                                        DisplayName = AddrItem.DisplayName,
                                        LanguageCode = AddrItem.LanguageCode,
                                        StationNo= AddrItem.StationNo,
                                        Name = AddrItem.Name,
                                        ServerHandle = AddrItem.ServerHandle,
                                        Type = AddrItem.Type,
                                        IsOperation = false,
                                        StatusCode = "GOOD",
                                        Value = null
                                    }));
                                }
                                else
                                {

                                    if (ZJDecice.OperationFlag.Count() > 1 && ZJDecice.OperationFlag[1] == true)
                                    {
                                        ArrayList arrRec1 = new ArrayList();
                                        arrRec1.Add(string.Format("WriteReceive:Error,NodeID:{0},数据类型错误", NodeItem.NodeId));
                                        Opc.Ua.Reference.Client.Log.Log.GetIns().WriteReadmeLog(arrRec1, Opc.Ua.Reference.Client.Log.Log.LogType.System, ZJDecice.Name + "SyncWrite", null);
                                    }

                                    // Marked done with DataTypeError so the wait below skips this
                                    // node.
                                    WriteNodes.Add(new KeyValuePair<ISubNode, Device.NodeValue>(NodeItem, new Device.NodeValue()
                                    {
                                        NodeId = AddrItem.NodeId,
                                        Byte = AddrItem.Byte,
                                        ClientHandle = AddrItem.ClientHandle,
                                        DecimalDigit = AddrItem.DecimalDigit,
                                        Description = AddrItem.Description,
                                        DisplayName = AddrItem.DisplayName,
                                        LanguageCode = AddrItem.LanguageCode,
                                        Name = AddrItem.Name,
                                        ServerHandle = AddrItem.ServerHandle,
                                        Type = AddrItem.Type,
                                        IsOperation = true,
                                        StationNo= AddrItem.StationNo,
                                        StatusCode = "DataTypeError",
                                        Value = null
                                    }));
                                }



                                break;
                            }
                        }
                    }
                }

                // Runs on the caller's thread, so the wait takes up to Timeout milliseconds; with
                // no matching device, reading Timeout throws and the method returns null.
                int iStep = 0;
                while (iStep < ZJDecice.Timeout)
                {
                    foreach (var d in WriteNodes)
                    {
                        if (d.Key.Write == false)
                        {
                            d.Value.IsOperation = true;
                            d.Value.Value = d.Key.Value;
                        }
                    }

                    if (WriteNodes.Count(io => io.Value.IsOperation == false) == 0)
                    {
                        break;
                    }

                    iStep += 50;
                    // Blocks the calling thread for each 50 ms step rather than yielding it.
                    Task.Delay(50).Wait();
                }

                // Results are built in the device's node order, one per matched node, with the
                // same status rules as AsyncWrite's callback.
                var ret = new List<Device.Item>();

                foreach (var d in WriteNodes)
                {

                    var ri = new Device.Item();
                    ri.NodeId = d.Key.NodeId.ToString();
                    ri.ClientHandle = d.Value.ClientHandle;
                    ri.ServerHandle = d.Value.ServerHandle;
                    ri.DecimalDigit = d.Value.DecimalDigit;
                    ri.LanguageCode = d.Value.LanguageCode;
                    ri.Name = d.Value.Name;
                    ri.Type = d.Value.Type;
                    ri.Byte = d.Value.Byte;
                    ri.DisplayName = d.Value.DisplayName;
                    ri.Description = d.Value.Description;

                    ri.ResultID = true;
                    ri.StatusCode = "GOOD";

                    // Type errors are tested first for the same reason as in AsyncWrite: those
                    // records are also flagged IsOperation.
                    if (d.Value.StatusCode == "DataTypeError")
                    {
                        ri.ResultID = false;
                        ri.StatusCode = "DataTypeError";
                    }
                    else
                    {

                        if (d.Value.IsOperation)
                        {
                            ri.ResultID = true;
                            ri.StatusCode = "GOOD";
                            ri.Value = d.Value.Value;
                        }
                        else
                        {
                            // A timed-out write clears the node's Write flag before reporting
                            // TimeOut.
                            ri.ResultID = false;
                            ri.StatusCode = "TimeOut";
                            d.Key.Write = false;
                        }
                        
                    }

                    ret.Add(ri);

                }


                return ret.ToArray();

            }
            catch (Exception ex)
            {
                // Also clears the async write marker, then logs and returns null.
                IsAsyncWrite = false;
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
                return null;
            }


        }

        /// <summary>
        /// Only resets the two busy markers so that later async calls are accepted; nothing else is
        /// released.
        /// </summary>
        public void Dispose()
        {
            IsAsyncRead = false;
            IsAsyncWrite = false;
        }
    }
}
