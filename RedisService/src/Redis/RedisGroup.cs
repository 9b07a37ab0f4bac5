/*
 * Tracks a copied device list against one RedisDatabaseEx and reports results through events that
 * carry TransactionID. AsyncWrite and AsynRead issue the requests, then their timers poll every
 * UpdateRate milliseconds until each device is OK or TimeOut, and raise AsyncWriteComplete or
 * AsyncReadComplete with the tracked list. When IsDataChange is set, a repeating timer compares
 * each device's stored Value with the last one seen and raises DataChanged with copies of the
 * changed devices. Lists coming in are deep-copied through XmlSerializer, so later edits by the
 * caller do not reach the group.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Timers;
using System.Xml.Serialization;
using RedisService.DeviceItem;

namespace RedisService.Redis
{
    public class RedisGroup : IDisposable
    {

        #region 属性区

        /// <summary>
        /// Repeating timer created only when IsDataChange is set; the read and write timers are
        /// created for every group.
        /// </summary>
        protected Timer DataChangeTimer = null;

        protected Timer AsyncWriteTimer = null;

        protected Timer AsyncReadTimer = null;

        public List<Device> Devices { get; }

        /// <summary>
        /// Copy of the last batch given to AsyncWrite, polled by the write timer and passed to
        /// AsyncWriteComplete; each AsyncWrite call replaces it and drops tracking of the earlier
        /// batch.
        /// </summary>
        private List<Device> WriteDeveices { get; set; }

        /// <summary>
        /// Copy of the last batch given to AsynRead, filled in by the read timer and passed to
        /// AsyncReadComplete; each call replaces it.
        /// </summary>
        private List<Device> ReadDeveices { get; set; }

        public object TransactionID { get; }

        private int UpdateRate { get; }

        public RedisDatabaseEx DbRedis { get; }

        public bool IsDataChange { get; }

        #endregion 属性区

        #region 事件声明
        //定义事件处理方法
        public delegate void AsyncReadCompleteEventHandler(List<Device> ItemValues, object requestHandle);

        //定义事件处理方法
        public delegate void AsyncWriteCompleteEventHandler(List<Device> ItemValues, object requestHandle);

        //定义事件处理方法
        public delegate void DataChangedEventHandler(List<Device> ItemValues, object requestHandle);

        //定义唤醒事件
        public event AsyncReadCompleteEventHandler AsyncReadComplete;

        //定义唤醒事件
        public event AsyncWriteCompleteEventHandler AsyncWriteComplete;

        //定义唤醒事件
        public event DataChangedEventHandler DataChanged;

        #endregion 事件声明

        #region 构造函数


        /// <summary>
        /// UpdateRate 0 becomes 100 ms and a null TransactionID becomes a new Guid, so the events
        /// always carry a non-null handle. Devices is copied before InitTimer runs because the
        /// data-change timer starts there and reads Devices.
        /// </summary>
        public RedisGroup(RedisDatabaseEx DbRedis, int UpdateRate, List<Device> Devices, bool IsDataChange, object TransactionID)
        {
            //初始化DB
            this.DbRedis = DbRedis;
            this.UpdateRate = UpdateRate == 0 ? 100 : UpdateRate;
            this.TransactionID = TransactionID == null ? Guid.NewGuid() : TransactionID;
            this.Devices = DeepCopy(Devices);
            this.IsDataChange = IsDataChange;
            this.InitTimer();
        }

        #endregion 构造函数

        #region 定时处理
        /// <summary>
        /// System.Timers.Timer raises Elapsed on thread-pool threads, so the handlers and the
        /// events they raise run off the caller's thread, and data-change ticks may overlap when
        /// one runs longer than the interval.
        /// </summary>
        public void InitTimer()
        {
            try
            {
                if (this.IsDataChange)
                {
                    DataChangeTimer = new Timer { AutoReset = true, Enabled = false, Interval = this.UpdateRate == 0 ? 100 : this.UpdateRate };
                    DataChangeTimer.Elapsed += DataChangeTimer_Elapsed;
                    DataChangeTimer.Start();
                }

                // Read and write timers start disabled. AsynRead and AsyncWrite start them, and
                // each Elapsed handler stops its timer and starts it again only while work
                // remains.
                AsyncReadTimer = new Timer { Enabled = false, Interval = this.UpdateRate == 0 ? 100 : this.UpdateRate };
                AsyncReadTimer.Elapsed += AsyncReadTimer_Elapsed;
                AsyncWriteTimer = new Timer { Enabled = false, Interval = this.UpdateRate == 0 ? 100 : this.UpdateRate };
                AsyncWriteTimer.Elapsed += AsyncWriteTimer_Elapsed;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }

        #endregion 定時处理

        #region 写模块
        /// <summary>
        /// Works on a copy of ItemValues. Devices with SystemFlag are written straight to field
        /// Value of hash "H"+Key and are OK at once; the rest go through WriteControlAddr and are
        /// marked Default so the write timer polls them. A null or empty list does nothing.
        /// </summary>
        public void AsyncWrite(List<Device> ItemValues)
        {
            try
            {
                if (AsyncWriteTimer != null)
                {
                    if (ItemValues != null && ItemValues.Count() > 0)
                    {
                        WriteDeveices = DeepCopy(ItemValues);
                        foreach (Device Device in WriteDeveices)
                        {
                            if (Device.SystemFlag)
                            {
                                DbRedis.UpdateHashValue(string.Format("H{0}", Device.Key), "Value", Device.Value);
                                Device.ResultID = OperationEnum.OK;
                            }
                            else
                            {
                                Device.ResultID = OperationEnum.Default;
                                DbRedis.WriteControlAddr(Device.Key, Device.Value);
                            }
                        }
                        AsyncWriteTimer.Close();
                        AsyncWriteTimer.Stop();
                        AsyncWriteTimer.Start();

                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }

        /// <summary>
        /// Stops the timer, checks each device not yet OK or TimeOut with CheckWriteComplete, and
        /// raises AsyncWriteComplete once none is pending; otherwise it starts the timer for
        /// another pass. Since CheckWriteComplete gives TimeOut after ten seconds, each batch
        /// finishes. With two devices, one OK and one Underway, the pending count is 1, so the
        /// timer starts again.
        /// </summary>
        private void AsyncWriteTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            AsyncWriteTimer.Close();
            AsyncWriteTimer.Stop();
            try
            {
                if (WriteDeveices != null)
                {
                    foreach (Device Device in WriteDeveices)
                    {
                        if (Device.ResultID != OperationEnum.OK && Device.ResultID != OperationEnum.TimeOut)
                        {
                            if (!Device.SystemFlag)
                            {
                                Device.ResultID = DbRedis.CheckWriteComplete(Device.Key);
                            }
                        }
                    }

                    if (WriteDeveices.Count(result => result.ResultID != OperationEnum.OK && result.ResultID != OperationEnum.TimeOut) == 0)
                    {
                        AsyncWriteComplete?.Invoke(WriteDeveices, TransactionID);
                    }
                    else
                    {
                        AsyncWriteTimer.Start();
                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }

        #endregion 写模块

        #region 读模块
        /// <summary>
        /// Reads field Value of hash "H"+Key for each device in a copy of ItemValues and marks each
        /// one OK, even when GetHashValue returned null; the caller's list is not changed.
        /// </summary>
        public List<Device> SyncRead(List<Device> ItemValues)
        {
            List<Device> result = DeepCopy(ItemValues);
            try
            {
                if (ItemValues != null && ItemValues.Count() > 0)
                {
                    result = DeepCopy(ItemValues);
                    foreach (Device Device in result)
                    {
                        Device.ResultID = OperationEnum.OK;
                        Device.Value = DbRedis.GetHashValue(string.Format("H{0}",Device.Key), "Value");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
            return result;

        }

        /// <summary>
        /// Only devices without SystemFlag get a read request and are reset to Default. SystemFlag
        /// devices keep the ResultID they arrived with, and the timer reads them from the hash only
        /// if that is neither OK nor TimeOut.
        /// </summary>
        public void AsynRead(List<Device> ItemValues)
        {
            try
            {
                if (AsyncReadTimer != null)
                {
                    if (ItemValues != null && ItemValues.Count() > 0)
                    {
                        ReadDeveices = DeepCopy(ItemValues);
                        foreach (Device Device in ReadDeveices)
                        {
                            if (!Device.SystemFlag)
                            {
                                Device.ResultID = OperationEnum.Default;
                                DbRedis.ReadControlAddr(Device.Key);
                            }
                        }


                        AsyncReadTimer.Close();
                        AsyncReadTimer.Stop();
                        AsyncReadTimer.Start();

                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }

        /// <summary>
        /// Same polling pattern as the write handler. Pending SystemFlag devices are read directly
        /// from the hash and marked OK, the others take status and Value from CheckReadComplete,
        /// and AsyncReadComplete fires once none is pending.
        /// </summary>
        private void AsyncReadTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            AsyncReadTimer.Close();
            AsyncReadTimer.Stop();
            try
            {
                if (ReadDeveices != null)
                {
                    foreach (Device Device in ReadDeveices)
                    {
                        if (Device.ResultID != OperationEnum.OK && Device.ResultID != OperationEnum.TimeOut)
                        {
                            if (Device.SystemFlag)
                            {
                                Device.ResultID = OperationEnum.OK;
                                Device.Value = DbRedis.GetHashValue(string.Format("H{0}", Device.Key), "Value");
                            }
                            else
                            {
                                Device.ResultID = DbRedis.CheckReadComplete(Device.Key, out var temp);
                                Device.Value = temp;
                            }
                        }
                    }
                    if (ReadDeveices.Count(result => result.ResultID != OperationEnum.OK && result.ResultID != OperationEnum.TimeOut) == 0)
                    {
                        AsyncReadComplete?.Invoke(ReadDeveices, TransactionID);
                    }
                    else
                    {
                        AsyncReadTimer.Start();
                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }


        #endregion 读模块

        #region 数据通知模块
        /// <summary>
        /// Compares each device's current hash value with the last one kept in Devices and reports
        /// copies of the changed devices through DataChanged; the first tick compares against the
        /// values the caller supplied.
        /// </summary>
        private void DataChangeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                List<Device> Result = new List<Device>();
                foreach (Device Device in Devices)
                {
                    string temp = DbRedis.GetHashValue(string.Format("H{0}",Device.Key), "Value");
                    // Blank or missing values are not reported but still replace the last value,
                    // so the sequence "5", "", "5" reports the second "5" as a change.
                    if (!string.IsNullOrWhiteSpace(temp) && !temp.Equals(Device.Value))
                    {
                        // The reported copy carries only the listed properties; ResultID and any
                        // other Device property stays at its default.
                        Result.Add(new Device
                        {
                            Value = temp,
                            Key = Device.Key,
                            Address = Device.Address,
                            ClientHandle = Device.ClientHandle,
                            ComAddr = Device.ComAddr,
                            ComCode = Device.ComCode,
                            DataType = Device.DataType,
                            Name = Device.Name,
                            PLCAddr = Device.PLCAddr,
                            RealTime = Device.RealTime,
                            SystemFlag = Device.SystemFlag,
                            DecimalDigit = Device.DecimalDigit,
                            LanguageCode = Device.LanguageCode,
                            Description = Device.Description
                        });
                    }
                    Device.Value = temp;
                }


                if (Result.Count > 0) DataChanged?.Invoke(Result, TransactionID);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
        }
        #endregion 数据通知模块

        #region 公共方法
        //用序列化进行对象深拷贝
        private T DeepCopy<T>(T obj)
        {
            // Copies by an XmlSerializer round-trip, so only what XmlSerializer handles, such as
            // public read-write properties and fields, survives, and T must be XML-serializable; a
            // new serializer is built on each call.
            T retval;
            using (MemoryStream ms = new MemoryStream())
            {
                //序列化成流
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(ms, obj);
                ms.Seek(0, SeekOrigin.Begin);
                //反序列化成对象

                retval = (T)serializer.Deserialize(ms);

                ms.Close();
            }
            return retval;
        }
        #endregion 公共方法

        #region 离開方法
        /// <summary>
        /// Closes whichever timers were created; event subscriptions stay attached.
        /// </summary>
        public void Dispose()
        {
            if (DataChangeTimer != null)
            {
                DataChangeTimer.Close();
            }
            if (AsyncReadTimer != null)
            {
                AsyncReadTimer.Close();
            }
            if (AsyncWriteTimer != null)
            {
                AsyncWriteTimer.Close();
            }
        }

        #endregion 離開方法

    }
}
