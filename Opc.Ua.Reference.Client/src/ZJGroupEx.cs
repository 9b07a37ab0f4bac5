/*
 * Groups OPC UA items for one sub-device of a session and serves reads and writes by flagging the
 * matching sub-nodes, then polling until those flags go false or a timeout runs out. AsyncRead and
 * AsyncWrite match the requested items to the device's sub-items by node id and mark each match
 * pending. They then run Read or Write as an asynchronous delegate, whose completion callback
 * turns the polled state into Item results and raises AsyncReadComplete or AsyncWriteComplete. Two
 * boolean flags allow one asynchronous read and one asynchronous write per group at a time, and
 * the callbacks reset them. SyncWrite does the same match, poll and result steps on the calling
 * thread and returns the items directly.
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Collections.Generic;
using Opc.Ua.Reference.Client.Base;
using Opc.Ua.Reference.Client.Device;
using Opc.Ua.Reference.Client.Event.ReceiveEvent;
using MIMETIA.Interface;
using Opc.Ua.Reference.Client.Log;
using Opc.Ua.Reference.Client.XML;
using System.Threading;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;

namespace Opc.Ua.Reference.Client
{
    /// <summary>
    /// One instance serves a single sub-device, chosen once in the constructor, and keeps no queue
    /// of requests: a request that arrives while another of the same kind is pending is dropped.
    /// </summary>
    public class ZJGroupEx : IOpcuaGroup, IDisposable
    {
        /// <summary>
        /// Signature of Read and Write, so that either can be started with BeginInvoke and its
        /// ZJCallBackResult recovered with EndInvoke in the matching callback.
        /// </summary>
        private delegate ZJCallBackResult OperationItemValues(List<KeyValuePair<ISubNode, NodeValue>> Nodes, object requestHandle);
        private delegate void OperationDelegate(List<KeyValuePair<ISubNode, NodeValue>> Nodes);
        /// <summary>
        /// Gate for AsyncRead: set when a read is accepted and cleared in ReadFinishedCallback's
        /// finally block, in Read's catch, in AsyncRead's catch or by Dispose. While it is true,
        /// further AsyncRead calls return at once and raise no event.
        /// </summary>
        private bool IsAsyncRead = false;
        /// <summary>
        /// Same gate for AsyncWrite, cleared in WriteFinishedCallback, in Write's or AsyncWrite's
        /// catch, or by Dispose.
        /// </summary>
        private bool IsAsyncWrite = false;
        public ZJSessionEx ZJsession { get; }
        public ISubDevice ZJDecice { get; }
        public List<Item> Items { get; }
        public string GroupName { get; }
        public event AsyncReadCompleteEventHandler AsyncReadComplete;
        public event AsyncWriteCompleteEventHandler AsyncWriteComplete;
        /// <summary>
        /// Any exception during setup is logged and swallowed, so the object can exist with some
        /// properties unset.
        /// </summary>
        public ZJGroupEx(ZJSessionEx ZJsession, List<Item> Items, string GroupName)
        {
            try
            {
                this.ZJsession = ZJsession;
                this.Items = Items;
                this.GroupName = GroupName;
                // Picks the first configured sub-device whose DeviceNo equals the session server's
                // DeviceNo. It stays null if none matches, and then later requests build no nodes.
                this.ZJDecice = this.ZJsession.ZJConfig.subDevices.Where(d => d.DeviceNo == ZJsession.server.DeviceNo).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Runs on a background thread after AsyncRead has set Read = true on every matched
        /// sub-node. A node counts as done once its sub-node's Read flag reads false; nothing in
        /// this method clears that flag.
        /// </summary>
        private ZJCallBackResult Read(List<KeyValuePair<ISubNode, NodeValue>> Nodes ,object requestHandle)
        {
            try
            {
                // Time is counted in 50 ms steps rather than on a wall clock, so a Timeout of 1000
                // allows at most 20 polls, about one second plus the loop's own work. A Timeout of
                // 0 or less skips the loop, and every node is reported as TimeOut.
                int TimeOut = 0;
                while (TimeOut < ZJDecice.Timeout)
                {
                    foreach (var item in Nodes)
                    {
                        // On each pass, every finished node gets the sub-node's current Value
                        // copied in again, not only the first time it is seen as finished.
                        if (item.Key.Read == false)
                        {
                            item.Value.IsOperation = true;
                            item.Value.Value = item.Key.Value;
                        }
                    }
                    // Stops early once no node is still pending. An empty list stops on the first
                    // pass.
                    if (Nodes.Count(io => io.Value.IsOperation == false) == 0)
                    {
                        break;
                    }
                    TimeOut = TimeOut + 50;
                    Thread.Sleep(50);
                }
                // Nodes that never finished keep IsOperation false, and ReadFinishedCallback
                // reports them as TimeOut.
                return new ZJCallBackResult()
                {
                    requestHandle = requestHandle,
                    Nodes = Nodes,
                    ZJDecice = ZJDecice
                };
            }
            catch (Exception ex)
            {
                // Clears the gate here because the callback gets null back and raises no event.
                // With no sub-device (ZJDecice null), the Timeout access throws and ends up here
                // as well.
                IsAsyncRead = false;
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
                return null;
            }
        }

        /// <summary>
        /// Entry point for a non-blocking read: it flags the requested sub-nodes, starts Read on a
        /// background delegate and returns before any value is known. Results arrive only through
        /// AsyncReadComplete.
        /// </summary>
        public void AsyncRead(Item[] ItemValues, object requestHandle)
        {
            try
            {
                // A second read while one is pending is dropped without a log entry or event, so
                // the caller's requestHandle never completes.
                if (IsAsyncRead)
                {
                    return;
                }
                IsAsyncRead = true;
                List<KeyValuePair<ISubNode, NodeValue>> Nodes = new List<KeyValuePair<ISubNode, NodeValue>>();
                // Milliseconds since 1970 taken from local DateTime.Now, so this stamp is offset
                // from UTC Unix time by the local time-zone offset.
                var times = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long TimeSpan = (long)times.TotalMilliseconds;
                if (ZJDecice != null)
                {
                    if (ZJDecice.SubItems != null)
                    {
                        // Verbose logging runs only when OperationFlag has at least two entries
                        // and its second entry is true. The same test gates every diagnostic log
                        // in this class.
                        if (ZJDecice.OperationFlag.Count() > 1 && ZJDecice.OperationFlag[1])
                        {
                            ArrayList list = new ArrayList();
                            list.Add(string.Format("AsyncRead:地址数量{0}", ItemValues.Length));
                            Log.Log.GetIns().WriteReadmeLog(list, Log.Log.LogType.System, ZJDecice.Name + requestHandle, null);
                        }
                        // The outer loop walks sub-items, so the result order follows the device's
                        // configuration, not the request. Requested node ids with no matching
                        // sub-item are left out of the results entirely.
                        foreach (var item in ZJDecice.SubItems)
                        {
                            foreach (var i in ItemValues)
                            {
                                // Exact, case-sensitive string comparison of the sub-node's NodeId
                                // text with the requested NodeId.
                                if (item.NodeId.ToString() == i.NodeId)
                                {
                                    item.ReadTimeSpan = TimeSpan;
                                    item.Read = true;
                                    // A station number of zero or less leaves the sub-node's
                                    // existing StationNo unchanged.
                                    if (i.StationNo > 0)
                                    {
                                        item.StationNo = i.StationNo;
                                    }
                                    Nodes.Add(new KeyValuePair<ISubNode, NodeValue>(item, new NodeValue()
                                    {
                                        NodeId = i.NodeId,
                                        Byte = i.Byte,
                                        ClientHandle = i.ClientHandle,
                                        DecimalDigit = i.DecimalDigit,
                                        Description = i.Description,
                                        DisplayName = i.DisplayName,
                                        LanguageCode = i.LanguageCode,
                                        Name = i.Name,
                                        ServerHandle = i.ServerHandle,
                                        Type = i.Type,
                                        IsOperation = false,
                                        StatusCode = "GOOD",
                                        StationNo = i.StationNo,
                                        Value = null
                                    }));
                                    // Stops at the first request matching this sub-item, so a node
                                    // id requested twice yields only one result.
                                    break;
                                }
                            }
                        }
                    }
                }
                IAsyncResult ar;
                OperationItemValues custom = new OperationItemValues(this.Read);
                // Read runs on a thread-pool thread and ReadFinishedCallback runs on that same
                // thread when it ends. The returned IAsyncResult is not kept, since the callback
                // recovers the delegate itself.
                ar = custom.BeginInvoke(Nodes, requestHandle, new AsyncCallback(ReadFinishedCallback), null);
            }
            catch (Exception ex)
            {
                IsAsyncRead = false;
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
            finally
            {

            }
        }
        /// <summary>
        /// Converts the polled nodes into Item results and raises AsyncReadComplete. Its finally
        /// block always reopens the read gate, even when an exception is logged.
        /// </summary>
        private void ReadFinishedCallback(IAsyncResult ar)
        {
            try
            {
                if (ar == null) return;

                // The IAsyncResult from delegate BeginInvoke is a
                // System.Runtime.Remoting.Messaging.AsyncResult, which exposes the original
                // delegate so EndInvoke can be called on it.
                AsyncResult result = (AsyncResult)ar;
                OperationItemValues custom = (OperationItemValues)result.AsyncDelegate;

                // Null here means Read failed and logged its exception. No items are built, so no
                // event is raised.
                ZJCallBackResult NodeValues = custom.EndInvoke(ar);
                List<Item> ZJItemValue = new List<Item>();
                if (NodeValues != null)
                {
                    foreach (var i in NodeValues.Nodes)
                    {
                        Item t = new Item();
                        t.NodeId = i.Key.NodeId.ToString();
                        t.ClientHandle = i.Value.ClientHandle;
                        t.ServerHandle = i.Value.ServerHandle;
                        t.DecimalDigit = i.Value.DecimalDigit;
                        t.LanguageCode = i.Value.LanguageCode;
                        t.Name = i.Value.Name;
                        t.Type = i.Value.Type;
                        t.Byte = i.Value.Byte;
                        t.DisplayName = i.Value.DisplayName;
                        t.Description = i.Value.Description;
                        t.ResultID = true;
                        t.StatusCode = "GOOD";
                        t.StationNo = i.Key.StationNo;
                        // Three outcomes: finished with a value of the right type gives GOOD,
                        // finished with a null value gives "Value is Null", and never finished
                        // gives TimeOut.
                        if (i.Value.IsOperation)
                        {
                            if (i.Value.Value != null)
                            {
                                // Compares the runtime type name of the captured value with the
                                // TypeCode name. For example, a boxed int has the name Int32 and
                                // matches TypeCode.Int32, while a boxed short against
                                // TypeCode.Int32 gives DataTypeError.
                                if (i.Value.Value.GetType().Name == i.Key.DataType.ToString())
                                {
                                    t.ResultID = true;
                                    t.StatusCode = "GOOD";
                                    switch (i.Key.DataType)
                                    {
                                        // Boolean takes the value captured during polling. The
                                        // numeric cases below unbox the sub-node's current Value,
                                        // which must be exactly that boxed type, or the cast
                                        // throws and the whole batch is lost in the catch.
                                        case TypeCode.Boolean:
                                            t.Value = (bool)i.Value.Value;
                                            break;
                                        case TypeCode.Int16:
                                            t.Value = (short)i.Key.Value;
                                            break;
                                        case TypeCode.UInt16:
                                            t.Value = (ushort)i.Key.Value;
                                            break;
                                        case TypeCode.Int32:
                                            t.Value = (int)i.Key.Value;
                                            break;
                                        case TypeCode.UInt32:
                                            t.Value = (uint)i.Key.Value;
                                            break;
                                        case TypeCode.Single:
                                            t.Value = (float)i.Key.Value;
                                            break;
                                        // Any other matching TypeCode, such as Double or String,
                                        // still reports GOOD but leaves t.Value unset.
                                        default:
                                            break;
                                    }
                                }
                                else
                                {
                                    t.ResultID = false;
                                    t.StatusCode = "DataTypeError";
                                }
                            }
                            else
                            {
                                t.ResultID = false;
                                t.StatusCode = "Value is Null";
                            }
                        }
                        else
                        {
                            // Clears the sub-node's pending Read flag so it no longer counts as
                            // outstanding after the request has been given up.
                            t.ResultID = false;
                            t.StatusCode = "TimeOut";
                            i.Key.Read = false;
                        }
                        ZJItemValue.Add(t);
                    }
                }
                // An empty result, from no matching nodes or a null Read result, raises no event,
                // so the caller receives nothing for that requestHandle.
                if (ZJItemValue.Count > 0)
                {
                    AsyncReadComplete?.Invoke(ZJItemValue.ToArray(), NodeValues.requestHandle);
                }
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
            finally
            {
                // Reopens the gate only after the event handlers have returned, so a handler that
                // calls AsyncRead again is ignored.
                IsAsyncRead = false;
            }
        }

        /// <summary>
        /// Entry point for a non-blocking write: it checks each value's type, flags the matching
        /// sub-nodes with the value to write and starts Write on a background delegate. Results
        /// arrive only through AsyncWriteComplete.
        /// </summary>
        public void AsyncWrite(Item[] ItemValues, object requestHandle)
        {
            try
            {
                if (ZJDecice != null)
                {
                    // Logged before the gate check, so requests dropped because a write is pending
                    // still appear in the verbose log, along with the flag's state.
                    if (ZJDecice.OperationFlag.Count() > 1 && ZJDecice.OperationFlag[1])
                    {
                        ArrayList list = new ArrayList();
                        list.Add(string.Format("WriteReceive:IsAsyncWrite{0}", IsAsyncWrite));
                        Log.Log.GetIns().WriteReadmeLog(list, Log.Log.LogType.System, ZJDecice.Name + requestHandle, null);
                    }
                }
                // A write arriving while another is pending is dropped without an event.
                if (IsAsyncWrite)
                {
                    return;
                }
                IsAsyncWrite = true;
                List<KeyValuePair<ISubNode, NodeValue>> Nodes = new List<KeyValuePair<ISubNode, NodeValue>>();
                var times = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long TimeSpan = (long)times.TotalMilliseconds;
                if (ZJDecice != null)
                {
                    if (ZJDecice.SubItems != null)
                    {
                        if (ZJDecice.OperationFlag.Count() > 1 && ZJDecice.OperationFlag[1])
                        {
                            ArrayList list = new ArrayList();
                            list.Add(string.Format("WriteReceive:地址数量{0}", ItemValues.Length));
                            Log.Log.GetIns().WriteReadmeLog(list, Log.Log.LogType.System, ZJDecice.Name + requestHandle, null);
                        }
                        foreach (var item in ZJDecice.SubItems)
                        {
                            foreach (var i in ItemValues)
                            {
                                if (item.NodeId.ToString() == i.NodeId)
                                {
                                    TypeCode MyType;
                                    // The value's runtime type name must parse as a TypeCode equal
                                    // to the sub-node's DataType. For example, a boxed float gives
                                    // "Single", which must match TypeCode.Single. A null Value
                                    // needs GetType on null and throws, so the whole batch goes to
                                    // the catch and no write starts.
                                    if (Enum.TryParse(i.Value.GetType().Name, out MyType) && MyType == item.DataType)
                                    {
                                        item.WriteTimeSpan = TimeSpan;
                                        item.Write = true;
                                        item.WriteValue = i.Value;
                                        item.WritePriority = i.WritePriority;
                                        if (i.StationNo > 0)
                                        {
                                            item.StationNo = i.StationNo;
                                        }
                                        if (ZJDecice.OperationFlag.Count() > 1 && ZJDecice.OperationFlag[1])
                                        {
                                            ArrayList list = new ArrayList();
                                            list.Add(string.Format("AsyncWrite:NodeID:{0},Value:{1}", item.NodeId, item.WriteValue));
                                            Log.Log.GetIns().WriteReadmeLog(list, Log.Log.LogType.System, ZJDecice.Name + requestHandle, null);
                                        }
                                        // Type-checked nodes start with IsOperation false and an
                                        // empty StatusCode, so Write waits for the sub-node's
                                        // Write flag to go false.
                                        Nodes.Add(new KeyValuePair<ISubNode, NodeValue>(item, new NodeValue()
                                        {
                                            NodeId = i.NodeId,
                                            Byte = i.Byte,
                                            ClientHandle = i.ClientHandle,
                                            DecimalDigit = i.DecimalDigit,
                                            Description = i.Description,
                                            DisplayName = i.DisplayName,
                                            LanguageCode = i.LanguageCode,
                                            Name = i.Name,
                                            ServerHandle = i.ServerHandle,
                                            Type = i.Type,
                                            WritePriority = i.WritePriority,
                                            StationNo = i.StationNo,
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
                                            list.Add(string.Format("WriteReceive:Error,NodeID:{0},数据类型错误", item.NodeId));
                                            Log.Log.GetIns().WriteReadmeLog(list, Log.Log.LogType.System, ZJDecice.Name + requestHandle, null);
                                        }
                                        // A type mismatch does not set the sub-node's Write flag.
                                        // The node is marked finished with StatusCode
                                        // "DataTypeError" from the start, so Write does not wait
                                        // on it, and the callback reports that status first.
                                        Nodes.Add(new KeyValuePair<ISubNode, NodeValue>(item, new NodeValue()
                                        {
                                            NodeId = i.NodeId,
                                            StationNo = i.StationNo,
                                            Byte = i.Byte,
                                            ClientHandle = i.ClientHandle,
                                            DecimalDigit = i.DecimalDigit,
                                            Description = i.Description,
                                            DisplayName = i.DisplayName,
                                            LanguageCode = i.LanguageCode,
                                            Name = i.Name,
                                            ServerHandle = i.ServerHandle,
                                            Type = i.Type,
                                            IsOperation = true,
                                            WritePriority = i.WritePriority,
                                            StatusCode = "DataTypeError",
                                            Value = null
                                        }));
                                    }
                                    // As in AsyncRead, only the first request matching each
                                    // sub-item is used.
                                    break;
                                }
                            }
                        }
                    }
                }
                IAsyncResult ar;
                OperationItemValues custom = new OperationItemValues(this.Write);
                // Write and WriteFinishedCallback run on a thread-pool thread, as the read path
                // does.
                ar = custom.BeginInvoke(Nodes, requestHandle, new AsyncCallback(WriteFinishedCallback), null);
            }
            catch (Exception ex)
            {
                IsAsyncWrite = false;
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
            finally
            {

            }
        }


        /// <summary>
        /// Polls like Read, but waits on the Write flag that AsyncWrite set. A node is finished
        /// once the flag reads false, and its result value is the sub-node's Value at that moment,
        /// not the WriteValue that was sent.
        /// </summary>
        private ZJCallBackResult Write(List<KeyValuePair<ISubNode, NodeValue>> Nodes, object requestHandle)
        {
            try
            {
                int TimeOut = 0;
                while (TimeOut < ZJDecice.Timeout)
                {
                    foreach (var item in Nodes)
                    {
                        // Nodes with a type mismatch also pass this test unless their sub-node was
                        // already pending. Their Value is overwritten, but their DataTypeError
                        // status is kept.
                        if (item.Key.Write == false)
                        {
                            item.Value.IsOperation = true;
                            item.Value.Value = item.Key.Value;
                        }
                    }
                    if (Nodes.Count(io => io.Value.IsOperation == false) == 0)
                    {
                        break;
                    }
                    TimeOut = TimeOut + 50;
                    Thread.Sleep(50);
                }

                return new ZJCallBackResult()
                {
                    requestHandle = requestHandle,
                    Nodes = Nodes,
                    ZJDecice = ZJDecice
                };
            }
            catch (Exception ex)
            {
                IsAsyncWrite = false;
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
                return null;
            }

        }

        /// <summary>
        /// Turns the polled write nodes into Item results, raises AsyncWriteComplete and, in its
        /// finally block, always reopens the write gate.
        /// </summary>
        private void WriteFinishedCallback(IAsyncResult ar)
        {
            try
            {
                if (ar == null) return;

                AsyncResult result = (AsyncResult)ar;
                OperationItemValues custom = (OperationItemValues)result.AsyncDelegate;
                ZJCallBackResult NodeValues = custom.EndInvoke(ar);
                List<Item> ZJItemValue = new List<Item>();
                if (NodeValues != null)
                {
                    foreach (var i in NodeValues.Nodes)
                    {
                        Item t = new Item();
                        t.NodeId = i.Key.NodeId.ToString();
                        t.ClientHandle = i.Value.ClientHandle;
                        t.ServerHandle = i.Value.ServerHandle;
                        t.DecimalDigit = i.Value.DecimalDigit;
                        t.LanguageCode = i.Value.LanguageCode;
                        t.Name = i.Value.Name;
                        t.Type = i.Value.Type;
                        t.Byte = i.Value.Byte;
                        t.DisplayName = i.Value.DisplayName;
                        t.Description = i.Value.Description;
                        t.WritePriority = i.Value.WritePriority;
                        t.StationNo = i.Key.StationNo;
                        // Checked before IsOperation because mismatched nodes were marked finished
                        // from the start and would otherwise be reported as GOOD.
                        if (i.Value.StatusCode == "DataTypeError")
                        {
                            t.ResultID = false;
                            t.StatusCode = "DataTypeError";
                        }
                        else
                        {
                            if (i.Value.IsOperation)
                            {
                                t.ResultID = true;
                                t.StatusCode = "GOOD";
                                // Reports the sub-node's Value read back when polling ended, so it
                                // can differ from the value the caller asked to write.
                                t.Value = i.Value.Value;
                            }
                            else
                            {
                                t.ResultID = false;
                                t.StatusCode = "TimeOut";
                                // Clears the pending Write flag after a timeout so the sub-node no
                                // longer looks as if a write is waiting.
                                i.Key.Write = false;
                            }
                        }
                        ZJItemValue.Add(t);
                    }
                }
                // No event is raised when nothing matched or Write returned null.
                if (ZJItemValue.Count > 0)
                {
                    AsyncWriteComplete?.Invoke(ZJItemValue.ToArray(), NodeValues.requestHandle);
                }
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
            finally
            {
                // The gate reopens only after the handlers have run.
                IsAsyncWrite = false;
            }
        }
        /// <summary>
        /// Synchronous reads are not served here: the method always returns null, whatever it is
        /// given.
        /// </summary>
        public Item[] SyncRead(Item[] ItemValues)
        {
            return null;
        }
        /// <summary>
        /// Blocking version of the write path. It is not gated by IsAsyncWrite and does not set it,
        /// so it can run alongside an asynchronous write on the same sub-nodes. It returns the
        /// results, or null if an exception was logged.
        /// </summary>
        public Item[] SyncWrite(Item[] ItemValues)
        {
            try
            {
                List<KeyValuePair<ISubNode, NodeValue>> Nodes = new List<KeyValuePair<ISubNode, NodeValue>>();
                // Looks the sub-device up again from the configuration instead of using the field,
                // so the local variable hides ZJDecice for the rest of the method.
                ISubDevice ZJDecice = this.ZJsession.ZJConfig.subDevices.Where(d => d.DeviceNo == ZJsession.server.DeviceNo).FirstOrDefault();
                var times = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long TimeSpan = (long)times.TotalMilliseconds;
                if (ZJDecice != null)
                {
                    if (ZJDecice.SubItems != null)
                    {
                        if (ZJDecice.OperationFlag.Count() > 1 && ZJDecice.OperationFlag[1])
                        {
                            ArrayList list = new ArrayList();
                            list.Add(string.Format("WriteReceive:地址数量{0}", ItemValues.Length));
                            Log.Log.GetIns().WriteReadmeLog(list, Log.Log.LogType.System, ZJDecice.Name + "SyncWrite", null);
                        }

                        foreach (var item in ZJDecice.SubItems)
                        {
                            foreach (var i in ItemValues)
                            {
                                if (item.NodeId.ToString() == i.NodeId)
                                {
                                    TypeCode MyType;
                                    if (Enum.TryParse(i.Value.GetType().Name, out MyType) && MyType == item.DataType)
                                    {
                                        item.WriteTimeSpan = TimeSpan;
                                        item.Write = true;
                                        item.WriteValue = i.Value;
                                        if (i.StationNo > 0)
                                        {
                                            item.StationNo = i.StationNo;
                                        }
                                        if (ZJDecice.OperationFlag.Count() > 1 && ZJDecice.OperationFlag[1])
                                        {
                                            ArrayList list = new ArrayList();
                                            list.Add(string.Format("AsyncWrite:NodeID:{0},Value:{1}", item.NodeId, item.WriteValue));
                                            Log.Log.GetIns().WriteReadmeLog(list, Log.Log.LogType.System, ZJDecice.Name + "SyncWrite", null);
                                        }
                                        Nodes.Add(new KeyValuePair<ISubNode, NodeValue>(item, new NodeValue()
                                        {
                                            NodeId = i.NodeId,
                                            Byte = i.Byte,
                                            ClientHandle = i.ClientHandle,
                                            DecimalDigit = i.DecimalDigit,
                                            Description = i.Description,
                                            DisplayName = i.DisplayName,
                                            LanguageCode = i.LanguageCode,
                                            Name = i.Name,
                                            ServerHandle = i.ServerHandle,
                                            Type = i.Type,
                                            StationNo = i.StationNo,
                                            IsOperation = false,
                                            StatusCode = "GOOD",
                                            Value = null
                                        }));
                                    }
                                    else
                                    {
                                        if (ZJDecice.OperationFlag.Count() > 1 && ZJDecice.OperationFlag[1])
                                        {
                                            ArrayList list = new ArrayList();
                                            list.Add(string.Format("WriteReceive:Error,NodeID:{0},数据类型错误", item.NodeId));
                                            Log.Log.GetIns().WriteReadmeLog(list, Log.Log.LogType.System, ZJDecice.Name + "SyncWrite", null);
                                        }
                                        Nodes.Add(new KeyValuePair<ISubNode, NodeValue>(item, new NodeValue()
                                        {
                                            NodeId = i.NodeId,
                                            Byte = i.Byte,
                                            ClientHandle = i.ClientHandle,
                                            DecimalDigit = i.DecimalDigit,
                                            Description = i.Description,
                                            DisplayName = i.DisplayName,
                                            LanguageCode = i.LanguageCode,
                                            Name = i.Name,
                                            ServerHandle = i.ServerHandle,
                                            Type = i.Type,
                                            IsOperation = true,
                                            StationNo= i.StationNo,
                                            StatusCode = "DataTypeError",
                                            Value = null
                                        }));
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                // Same 50 ms polling as Write, but it blocks the caller for up to the device
                // Timeout. With no matching sub-device, the Timeout access throws, and the catch
                // returns null.
                int TimeOut = 0;
                while (TimeOut < ZJDecice.Timeout)
                {
                    foreach (var item in Nodes)
                    {
                        if (item.Key.Write == false)
                        {
                            item.Value.IsOperation = true;
                            item.Value.Value = item.Key.Value;
                        }
                    }
                    if (Nodes.Count(io => io.Value.IsOperation == false) == 0)
                    {
                        break;
                    }
                    TimeOut = TimeOut + 50;
                    // Blocks on a task delay rather than Thread.Sleep, but the calling thread
                    // still waits the full 50 ms.
                    Task.Delay(50).Wait();
                }
                List<Item> ZJItemValue = new List<Item>();
                // Results follow sub-item order. Unlike the asynchronous path, WritePriority is
                // neither set on the sub-node nor returned.
                foreach (var i in Nodes)
                {
                    Item t = new Item();
                    t.NodeId = i.Key.NodeId.ToString();
                    t.ClientHandle = i.Value.ClientHandle;
                    t.ServerHandle = i.Value.ServerHandle;
                    t.DecimalDigit = i.Value.DecimalDigit;
                    t.LanguageCode = i.Value.LanguageCode;
                    t.Name = i.Value.Name;
                    t.Type = i.Value.Type;
                    t.Byte = i.Value.Byte;
                    t.DisplayName = i.Value.DisplayName;
                    t.Description = i.Value.Description;
                    t.ResultID = true;
                    t.StatusCode = "GOOD";
                    // DataTypeError is checked first for the same reason as in
                    // WriteFinishedCallback: mismatched nodes are marked finished from the start.
                    if (i.Value.StatusCode == "DataTypeError")
                    {
                        t.ResultID = false;
                        t.StatusCode = "DataTypeError";
                    }
                    else
                    {
                        if (i.Value.IsOperation)
                        {
                            t.ResultID = true;
                            t.StatusCode = "GOOD";
                            t.Value = i.Value.Value;
                        }
                        else
                        {
                            t.ResultID = false;
                            t.StatusCode = "TimeOut";
                            i.Key.Write = false;
                        }
                    }
                    ZJItemValue.Add(t);
                }
                // Returns an empty array when no requested node id matched a sub-item.
                return ZJItemValue.ToArray();
            }
            catch (Exception ex)
            {
                IsAsyncWrite = false;
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
                return null;
            }
            finally
            {

            }
        }
        /// <summary>
        /// Only reopens both gates so that new requests are accepted. It does not stop a delegate
        /// still polling or unhook event handlers, so a pending callback can still fire afterwards.
        /// </summary>
        public void Dispose()
        {
            IsAsyncRead = false;
            IsAsyncWrite = false;
        }
    }
}
