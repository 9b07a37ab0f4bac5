/*
 * Wraps an OPC UA client subscription for a user-supplied group of items. The constructor stores
 * the session, items, group name and handler, then builds a server subscription with one
 * Value-attribute monitored item per item. Each item's ClientHandle becomes its monitored item's
 * Handle, which the notification handler uses to find the same item again. On each notification
 * the handler copies that item's metadata and the latest value into a fresh one-element array and
 * raises DataChange with the monitored item's display name. Failures during setup or notification
 * are logged instead of thrown.
 */
using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Reference.Client.Device;
using Opc.Ua.Reference.Client.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using static Opc.Ua.Reference.Client.Event.ReceiveEvent;

namespace Opc.Ua.Reference.Client
{
    public class OpcuaSubscription : IOpcuaSubscription
    {
        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>The items.</value>
        public List<Device.Item> Items { get; }

        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        /// <value>The name of the group.</value>
        public string GroupName { get; }

        /// <summary>
        /// Assigned a new subscription, already added to the session, on each CreateMonitoredItems
        /// call.
        /// </summary>
        private Opc.Ua.Client.Subscription subscription;

        public event DataChangeEventHandler DataChange;

        public OpcuaSession OPCsession { get; }

        /// <summary>
        /// 创建一个订阅组并置入服务器数据
        /// </summary>
        /// <param name="session">OPC UA会话</param>
        /// <param name="Items">包含要订阅的信号集合成的列表，列表是用户指定的内容</param>
        /// <param name="GroupName">组名称认为是用户指定</param>
        /// <param name="DataChange">注册处理函数到委托，委托传递的参数为组中的Item</param>
        public OpcuaSubscription(IOpcuaSession session, List<Device.Item> Items, string GroupName, DataChangeEventHandler DataChange)
        {
            try
            {
                // If session is not an OpcuaSession this cast throws, the catch below logs it, and
                // Items, GroupName and DataChange stay unset.
                this.OPCsession = (OpcuaSession)session;
                this.Items = Items;
                this.GroupName = GroupName;
                this.DataChange = DataChange;

                //初始化Subscription成员，成员的属性设置
                CreateMonitoredItems(Items, GroupName);
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 初始化Subscription属性,
        /// </summary>
        /// <param name="Items">信号集合</param>
        /// <param name="GroupName">组名称</param>
        public void CreateMonitoredItems(List<Device.Item> Items, string GroupName)
        {
            try
            {
                // Without an underlying session nothing is subscribed and only an error is logged,
                // so DataChange never fires for this group.
                if (OPCsession.Session != null)
                {
                    subscription = new Opc.Ua.Client.Subscription();
                    subscription.PublishingEnabled = true;
                    subscription.PublishingInterval = 500;//通讯周期刷新延时——500毫秒
                    // With a 500 ms publishing interval, a keep-alive is sent after 10 empty
                    // cycles, i.e. every 5 seconds.
                    subscription.KeepAliveCount = 10;//保证连接状态
                    // 2000 cycles × 500 ms lets the subscription live about 1000 seconds without
                    // publish requests; OPC UA requires this count to be at least three times
                    // KeepAliveCount (here 30).
                    subscription.LifetimeCount = 2000;//保证连接状态
                    subscription.MaxNotificationsPerPublish = 0;//不限制
                    subscription.Priority = 0;

                    OPCsession.Session.AddSubscription(subscription);
                    // The subscription is created on the server before any items exist; the items
                    // added below reach the server only when ApplyChanges runs.
                    subscription.Create();

                    MonitoredItem monitoredItem;

                    //遍历items,添加项订阅到subscription
                    foreach (Device.Item item in Items)
                    {
                        monitoredItem = new MonitoredItem();
                        monitoredItem.StartNodeId = (NodeId)item.NodeId;
                        monitoredItem.AttributeId = Attributes.Value;
                        monitoredItem.DisplayName = item.DisplayName;
                        monitoredItem.MonitoringMode = MonitoringMode.Reporting;
                        monitoredItem.SamplingInterval = item.SamplingInterval;
                        // A queue of one that discards the oldest keeps only the newest sample
                        // between publishes, so intermediate changes can be lost.
                        monitoredItem.QueueSize = 1;
                        monitoredItem.DiscardOldest = true;
                        // This handle is the only key linking a notification back to its
                        // Device.Item, so ClientHandle values should be unique within Items.
                        monitoredItem.Handle = item.ClientHandle;

                        //监控项的数据改变,则发生相应的回调
                        monitoredItem.Notification += new MonitoredItemNotificationEventHandler(MonitoredItem_Notification);

                        subscription.AddItem(monitoredItem);
                    }
                    subscription.ApplyChanges();
                    // Statuses are read after ApplyChanges; items the server rejected are only
                    // logged and stay in the subscription.
                    foreach (MonitoredItem item in subscription.MonitoredItems)
                    {
                        if (ServiceResult.IsBad(item.Status.Error))
                        {
                            String statuscode = item.Status.Error.StatusCode.ToString();

                            Log.Log.GetIns().WriteErrorLog(new Exception(item.DisplayName + ":" + statuscode), Log.Log.LogType.Error);
                        }
                    }
                }
                else
                {
                    Log.Log.GetIns().WriteErrorLog(new Exception("Session 为空 CreateMonitoredItems"), Log.Log.LogType.Error);
                }
            }
            catch (Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }
        /// <summary>
        /// 返回订阅事件
        /// </summary>
        /// <param name="monitoredItem"></param>
        /// <param name="e"></param>
        private void MonitoredItem_Notification(MonitoredItem monitoredItem, MonitoredItemNotificationEventArgs e)
        {
            try
            {
                Device.Item[] outItems = new Device.Item[1];
                outItems[0] = new Device.Item();
                // If no item has a matching handle this yields null, and the copy below throws,
                // which the catch just logs.
                Device.Item singItem = Items.Where(c => c.ClientHandle == (int)monitoredItem.Handle).FirstOrDefault();

                // LastValue is cast as a data-change notification, which matches the Value
                // attribute set on every monitored item.
                MonitoredItemNotification eventItem = (MonitoredItemNotification)monitoredItem.LastValue;

                outItems[0].NodeId = singItem.NodeId;
                outItems[0].ClientHandle = singItem.ClientHandle;
                outItems[0].ServerHandle = singItem.ServerHandle;
                outItems[0].DecimalDigit = singItem.DecimalDigit;
                outItems[0].LanguageCode = singItem.LanguageCode;
                outItems[0].Description = singItem.Description;
                outItems[0].Name = singItem.Name;
                outItems[0].DisplayName = singItem.DisplayName;

                outItems[0].Value = eventItem.Value.Value;
                outItems[0].Type = singItem.Type;
                outItems[0].Byte = singItem.Byte;
                // ResultID is true only when the status code's text, upper-cased, equals "GOOD";
                // any other status gives false.
                outItems[0].ResultID = eventItem.Value.StatusCode.ToString().ToUpper() == "GOOD" ? true : false;
                // A new array is built per notification, so handlers receive a copy that is
                // separate from the stored Items.
                DataChange?.Invoke(outItems, monitoredItem.DisplayName);
            }
            catch (System.Exception ex)
            {
                Log.Log.GetIns().WriteErrorLog(ex, Log.Log.LogType.Error);
            }
        }

    }
}
