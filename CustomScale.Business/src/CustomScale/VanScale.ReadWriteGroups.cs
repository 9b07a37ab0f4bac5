using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common;
using CustomScale.Business.Common.SystemManage.SystemEnum;
using DriverServiceEx;
using DriverServiceEx.Device;

namespace CustomScale.Business.CustomScale
{
    /// <summary>
    /// 计量旗标、报警、实时称重值、参数等读写组的装载
    /// </summary>
    public partial class VanScale
    {
        //实时称重值每500ms读取
        private Timer timerScaleRealValue;

        /// <summary>
        /// 以通道中名为 GroupName 的分组建立读写组并挂上事件; 失败只记日志, 返回 null
        /// </summary>
        private ISubGroup InitLoadGroup(string GroupName, Action<ISubGroup> Attach = null)
        {
            try
            {
                ISubGroup group = ISubServer.CreateGroup(IDeviceChannel, GroupName);
                Attach?.Invoke(group);
                return group;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
                return null;
            }
        }

        /// <summary>
        /// 点位变化以 RealTimeValue(标签, ClientHandle 与开关值) 通知, 只取读到的点位
        /// </summary>
        private void RealTimeBits(ISubGroup group, string RealTimeTag)
        {
            group.DataChanged += (ItemValues, requestHandle) =>
                RealTimeValue?.Invoke(RealTimeTag, ItemValues.Where(v => v.ResultID).GroupBy(v => v.ClientHandle).ToDictionary(g => g.Key, g => g.First().BooleanValue));
        }

        /// <summary>
        /// 整组读到时各点位的值 (Value / 10^DecimalDigit)
        /// </summary>
        private static Dictionary<int, double> DoubleValues(Item[] ItemValues)
        {
            return ItemValues.GroupBy(v => v.ClientHandle).ToDictionary(g => g.Key, g => g.First().DecimalValue / Math.Pow(10, g.First().DecimalDigit));
        }

        /// <summary>
        /// 参数组: 读取完成 GetDoubleParameterComplete, 写入完成 SaveParameterComplete
        /// </summary>
        private void Parameter(ISubGroup group, SystemSettingTypeEnum systemSettingType)
        {
            group.AsyncReadComplete += (ItemValues, requestHandle) =>
            {
                if (ItemValues != null && ItemValues.All(v => v.ResultID))
                    GetDoubleParameterComplete?.Invoke(systemSettingType, DoubleValues(ItemValues));
            };
            group.AsyncWriteComplete += (ItemValues, requestHandle) =>
            {
                if (ItemValues != null && ItemValues.All(v => v.ResultID))
                    SaveParameterComplete?.Invoke(systemSettingType);
            };
        }

        private void InitLoadSubMeasuringFlag()
        {
            ISubGroupMeasuringFlag = InitLoadGroup("MeasuringFlag", g => RealTimeBits(g, "MeasuringFlag"));
        }

        private void InitLoadSubNextMeasuringFlag()
        {
            ISubGroupNextMeasuringFlag = InitLoadGroup("NextMeasuringFlag", g => RealTimeBits(g, "NextMeasuringFlag"));
        }

        private void InitLoadSubAlarm()
        {
            ISubGroupAlarm = InitLoadGroup("Alarm", g => RealTimeBits(g, "Alarm"));
        }

        private void InitLoadSubControlPoint()
        {
            ISubGroupControlPoint = InitLoadGroup("ControlPoint");
        }

        private void InitLoadSubScaleRealValue()
        {
            ISubGroupScaleRealValue = InitLoadGroup("ScaleRealValue", g => g.AsyncReadComplete += (ItemValues, requestHandle) =>
            {
                if (ItemValues != null && ItemValues.All(v => v.ResultID))
                    ScaleRealTimeValue?.Invoke(DoubleValues(ItemValues));
            });
            if (ISubGroupScaleRealValue != null)
            {
                timerScaleRealValue = new Timer(state =>
                {
                    try
                    {
                        ISubGroupScaleRealValue.AsyncRead(null, ISubGroupScaleRealValue.DeviceGroup.TransactionID);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
                    }
                }, null, 500, 500);
            }
        }

        private void InitLoadManualMeasuringSignal()
        {
            ISubGroupManualMeasuringSignal = InitLoadGroup("ManualMeasuringSignal");
        }

        private void InitLoadPCAlarm()
        {
            ISubGroupPCAlarm = InitLoadGroup("PCAlarm", g => g.AsyncWriteComplete += (ItemValues, requestHandle) =>
            {
                isPCAlarm = true;
                if (ItemValues != null && ItemValues.All(v => v.ResultID))
                    PCAlarmComplete?.Invoke();
            });
        }

        private void InitLoadOPCEmptyBucketCheckScale()
        {
            try
            {
                IPLCRepuestHandshakeEmptyBucketCheckScale = ISubServer.CreatePLCRepuestHandshake(IDeviceChannel, "EmptyBucketCheckScale");
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Program);
            }
        }

        private void InitLoadVibrationOpen()
        {
            ISubGroupVibrationOpen = InitLoadGroup("VibrationOpen", g => Parameter(g, SystemSettingTypeEnum.VibrationOpen));
        }

        private void InitLoadVibrationClose()
        {
            ISubGroupVibrationClose = InitLoadGroup("VibrationClose", g => Parameter(g, SystemSettingTypeEnum.VibrationClose));
        }

        private void InitLoadMeasuringTimeout()
        {
            ISubGroupMeasuringTimeout = InitLoadGroup("MeasuringTimeout", g => Parameter(g, SystemSettingTypeEnum.MeasuringTimeout));
        }

        /// <summary>
        /// PC 切换自动 (true) / 手动: 同暂停, 写入中再次调用只记日志
        /// </summary>
        public void Auto_Manual(bool value)
        {
            try
            {
                if (!isAuto_Manual)
                {
                    arrLog = new ArrayList();
                    arrLog.Add(@"写入切换值过程中........");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
                    return;
                }
                isAuto_Manual = false;
                DountdownAuto_Manual.Start(new object[0]);
                ISubGroupAuto_Manual.DeviceGroup.ListItems.ForEach(v => v.Value = (value ? "1" : "0"));
                ISubGroupAuto_Manual.AsyncWrite(ISubGroupAuto_Manual.DeviceGroup.ListItems.ToArray(), (value ? ISubGroupAuto_Manual.DeviceGroup.TransactionID : ISubGroupAuto_Manual.DeviceGroup.TransactionID + 1));
            }
            catch (Exception ex)
            {
                isAuto_Manual = true;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }

        /// <summary>
        /// 切换写入完成: 同暂停, TransactionID 即写入 true
        /// </summary>
        private void ISubGroupAuto_Manual_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                DountdownAuto_Manual.Stop();
                isAuto_Manual = true;
                if (ItemValues != null && ItemValues.All(v => v.ResultID))
                {
                    arrLog = new ArrayList();
                    arrLog.Add(string.Format("PC 切换 {0} 成功", requestHandle.ToString() == ISubGroupAuto_Manual.DeviceGroup.TransactionID.ToString()));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }

        /// <summary>
        /// 切换写入超时: 未等到写入完成, 放开下次切换, 不重写
        /// </summary>
        private void DountdownAuto_Manual_TimeElapsedComplete(object[] ActionEventArgs)
        {
            try
            {
                isAuto_Manual = true;
                arrLog = new ArrayList();
                arrLog.Add(@"PC 写入切换值 失败,超时");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC, IDeviceChannel.Name + IDeviceChannel.LineNo);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.实时);
            }
        }
    }
}
