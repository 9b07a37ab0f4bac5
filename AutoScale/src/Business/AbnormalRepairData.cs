/*
 * Backs up a group of PLC registers to an INI file and later writes them back to the PLC, one
 * device at a time. The constructor picks the "AbnormalRepair" group of the "MMicroScale01" device
 * service and sets up one FatekProtocol instance for reads and another for writes. Read(n) or
 * Write(n) sends a request for the device whose Step is n, then blocks while it polls the shared
 * isRead or isWrite flag for up to 10 s. The matching completion handler sets that flag, handles
 * the reply and calls Read or Write with Step + 1. The chain ends, raising SaveComplete or
 * RepairComplete, once the device whose Step equals the group's device count has been handled.
 */
using AutoScale.Business.Common.SystemClass;
using AutoScale.Model;
using Common;
using DeviceService;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace AutoScale.Business
{
    public class AbnormalRepairData
    {
        /// <summary>
        /// Supplies the IP, Port and StationNo used by every request; stays null if no service
        /// named "MMicroScale01" is loaded.
        /// </summary>
        AutoScale.Business.Common.SystemClass.DeviceService deviceService;
        /// <summary>
        /// Devices to back up or restore; each device's Step orders the chain, and its IO_Address,
        /// Length and Title select the registers and the INI entry.
        /// </summary>
        AutoScale.Business.Common.SystemClass.Group GroupAbnormalRepair;

        /// <summary>
        /// 作用：读数据用的PLC对象
        /// </summary>
        FatekProtocol FpRead;
        /// <summary>
        /// Write requests go through their own protocol object, so its WriteSeriesDataComplete
        /// handler drives only the restore chain and FpRead's handler only the backup chain.
        /// </summary>
        FatekProtocol FpWrite;

        /// <summary>
        /// 数据恢复写入PLC结束后，触发此事件
        /// </summary>
        public event Action<string> RepairComplete;
        /// <summary>
        /// 数据保存到文件结束后，触发此事件
        /// </summary>
        public event Action<string> SaveComplete;
        /// <summary>
        /// 判断读写数据是否取消
        /// </summary>
        public bool cancel = false;
        /// <summary>
        /// 异常数据恢复组别的设备数量
        /// </summary>
        private int DeviceCount = 0;
        /// <summary>
        /// 读操作是否完成
        /// </summary>
        private bool isRead = false;
        /// <summary>
        /// 写操作是否完成
        /// </summary>
        private bool isWrite = false;

        /// <summary>
        /// Any exception here, such as a missing service or group, is logged and leaves the later
        /// fields unset, so later Read or Write calls fail and are logged in their own catch
        /// blocks.
        /// </summary>
        public AbnormalRepairData()
        {
            try
            {
                deviceService = LoadDeviceXml.listDeviceServices.Where(N => N.Name == "MMicroScale01").FirstOrDefault();

                //获取异常数据恢复组别
                GroupAbnormalRepair = deviceService.listGroups.Where(n => n.Name == "AbnormalRepair").FirstOrDefault();

                // DeviceCount is both the top of the progress range and the Step at which both
                // chains stop; a chain started at 1 reaches its end only if Steps run from 1 to
                // this count without gaps.
                DeviceCount = GroupAbnormalRepair.listDevices.Count;

                FpRead = new FatekProtocol();
                FpRead.ReadSeriesDataComplete += FpRead_ReadSeriesDataComplete;

                FpWrite = new FatekProtocol();
                FpWrite.WriteSeriesDataComplete += FpWrite_WriteSeriesDataComplete;

                // 提示进度
                RealTimeValue.AbnormalRepairNotify.MinProgressNum = 0;
                RealTimeValue.AbnormalRepairNotify.MaxProgressNum = DeviceCount;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MESInterface);
            }
        }

        /// <summary>
        /// 读PLC数据
        /// </summary>
        /// <param name="CC">组别设备顺序</param>
        public void Read(int CC)
        {
            try
            {
                // cancel is only checked at the start of each step; a request already sent still
                // completes, and its handler calls the next step, which then stops here.
                if (cancel)
                {
                    RealTimeValue.AbnormalRepairNotify.ARMassage = "取消保存数据......";
                    return;
                }
                else
                {
                    RealTimeValue.AbnormalRepairNotify.ARMassage = "正在保存数据......"; 
                }

                // 提示进度
                RealTimeValue.AbnormalRepairNotify.ProgressValue = CC;

                // 取数备份
                Device device = GroupAbnormalRepair.listDevices.Where(t => t.Step == CC).FirstOrDefault();

                if (device != null)
                {
                    // Cleared before sending, so the wait below only ends when the completion
                    // handler sets it true again.
                    isRead = false;
                    // Addresses longer than five characters use the 32-bit read command and
                    // shorter ones the 16-bit command; Write applies the same test when it splits
                    // the stored data.
                    if (device.IO_Address.Length > 5)
                    {
                        FpRead.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.YH_SD32, device.IO_Address, device.Length);
                    }
                    else
                    {
                        FpRead.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.YH_SD16, device.IO_Address, device.Length);
                    }

                    #region 重读机制
                    // 如果没有赋值（没数据）则重新保存
                    using (Task task = new Task(() =>
                    {
                        int i = 0;
                        // Polls every 100 ms for at most 100 rounds, which is 10 s, and returns as
                        // soon as isRead becomes true.
                        while (i * 100 < 10000)
                        {
                            if (isRead) // 如果触发校验则结束循环校验条件
                            {
                                return;
                            }
                            Thread.Sleep(100);
                            i++;
                        }
                    }))
                    {
                        task.Start();
                        // Blocks the calling thread until the reply arrives or the 10 s run out.
                        task.Wait(); // 等此任务运行完后结束
                    }

                    if (!isRead)  // 如果在10s钟内未赋值，则发送失败通知重新保存此数据
                    {
                        // On timeout the same step is retried on a BackgroundWorker so this call
                        // can return; each retry sends the request again and waits another 10 s,
                        // and the number of retries is not limited.
                        using (BackgroundWorker bkw = new BackgroundWorker())
                        {
                            bkw.DoWork += new DoWorkEventHandler((send, args) =>
                            {
                                // 重新提交
                                Read(CC);
                            });
                            bkw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((send, args) =>
                            {
                                bkw.Dispose(); // 释放空间
                            });
                            bkw.RunWorkerAsync();
                        }
                    }
                    else
                    {
                        return;
                    }
                    #endregion
                }
                else
                {
                    // No device has this Step: the read is marked done and the chain ends here
                    // with no message and no SaveComplete.
                    isRead = true;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MESInterface);
            }
        }
        /// <summary>
        /// 读取操作完成后，处理数据。
        /// 创建文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpRead_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Set first, even when the reply is empty or unmatched, so the waiting Read stops
                // polling and does not retry.
                isRead = true;
                // The reply's first key identifies the device by IO_Address; an empty reply or a
                // key that matches no device shows a failure message and ends the chain.
                if (pointValue.Count > 0)
                {
                    // 保存数据
                    Device device = GroupAbnormalRepair.listDevices.Where(t => t.IO_Address == pointValue.Keys.FirstOrDefault()).FirstOrDefault();

                    if (device != null)
                    {
                        // Joins the values with no separator into one string, stored under section
                        // Title and key IO_Address in AbnormalRepair.ini in the application base
                        // directory; Write reads this string back.
                        INIHelper.Write(device.Title, device.IO_Address, string.Join("", pointValue.Values),
                             AppDomain.CurrentDomain.BaseDirectory + @"AbnormalRepair.ini");

                        // Steps below DeviceCount continue with the next Step after a 200 ms
                        // pause; reaching DeviceCount finishes the backup and raises SaveComplete
                        // with a null argument.
                        if (device.Step < DeviceCount)
                        {
                            Thread.Sleep(200);
                            Read(device.Step + 1);
                        }
                        else
                        {
                            RealTimeValue.AbnormalRepairNotify.ARMassage = "保存完成";
                            SaveComplete?.Invoke(null);
                        }
                    }
                    else
                    {
                        RealTimeValue.AbnormalRepairNotify.ARMassage = "保存失败";
                    }
                }
                else
                {
                    RealTimeValue.AbnormalRepairNotify.ARMassage = "保存失败";
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MESInterface);
            }
        }

        /// <summary>
        /// 写PLC数据
        /// </summary>
        /// <param name="CC">组别设备顺序</param>
        public void Write(int CC)
        {
            try
            {
                if (cancel)
                {
                    RealTimeValue.AbnormalRepairNotify.ARMassage = "取消恢复数据......";
                    return;
                }
                else
                {
                    RealTimeValue.AbnormalRepairNotify.ARMassage = "正在恢复数据......";
                }


                // 提示进度
                RealTimeValue.AbnormalRepairNotify.ProgressValue = CC;

                // 取数备份
                Device device = GroupAbnormalRepair.listDevices.Where(t => t.Step == CC).FirstOrDefault();

                if (device != null)
                {
                    // Cleared before sending so the wait below ends only when
                    // FpWrite_WriteSeriesDataComplete sets it.
                    isWrite = false;

                    // 读分组特定数据
                    string result = INIHelper.Read(device.Title, device.IO_Address,
                             AppDomain.CurrentDomain.BaseDirectory + @"AbnormalRepair.ini");
                    // A missing INI entry becomes an empty string, which the padding below turns
                    // into all '0' characters.
                    string resultData = result == null ? "" : result;
                    // 写入数据的特定长度

                    // 判断写入数据的长度和类型，开始往回插值。

                    if (device.IO_Address.Length > 5)
                    {
                        // In the 32-bit case the string is cut or right-padded with '0' to Length
                        // * 4 characters, and \w{4} splits it into runs of four word characters;
                        // e.g. Length 2 with stored "12AB" gives "12AB0000" and the values "12AB"
                        // and "0000".
                        string readString = resultData.Length > (device.Length * 4) ?
                            resultData.Substring(0, device.Length * 4) : resultData.PadRight(device.Length * 4, '0');

                        // 截取写入数据
                        Match[] itemFew = (
                            from Match items in Regex.Matches(readString, @"\w{" + 4 + @"}")
                            select items).ToArray();

                        // 写入数据
                        FpWrite.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.YH_RSD32, device.IO_Address, itemFew.Select(itemValue => itemValue.Value.ToString()).ToArray());
                    }
                    else
                    {
                        // In the 16-bit case the string is cut or padded to Length characters and
                        // sent one character per value; e.g. Length 3 with stored "10" gives "100"
                        // and the values "1", "0", "0".
                        string readString = resultData.Length > device.Length ?
                            resultData.Substring(0, device.Length) : resultData.PadRight(device.Length, '0');

                        // 截取写入数据
                        Match[] itemFew = (
                            from Match items in Regex.Matches(readString, @"\w{" + 1 + @"}")
                            select items).ToArray();

                        // 写入数据
                        FpWrite.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.YH_RSD16, device.IO_Address, itemFew.Select(itemValue => itemValue.Value.ToString()).ToArray());
                    }

                    #region 重写机制
                    // 如果没有赋值（没数据）则重新发送
                    using (Task task = new Task(() =>
                    {
                        int i = 0;
                        // Same 10 s wait as in Read: 100 rounds of 100 ms, ended early by isWrite.
                        while (i * 100 < 10000)
                        {
                            if (isWrite) // 如果触发校验则结束循环校验条件
                            {
                                return;
                            }
                            Thread.Sleep(100);
                            i++;
                        }
                    }))
                    {
                        task.Start();
                        task.Wait(); // 等此任务运行完后结束
                    }

                    // On timeout the same step is sent again on a BackgroundWorker, with no limit
                    // on the number of retries.
                    if (!isWrite)  // 如果在10s钟内未赋值，则发送失败通知重新发送此数据
                    {
                        using (BackgroundWorker bkw = new BackgroundWorker())
                        {
                            bkw.DoWork += new DoWorkEventHandler((send, args) =>
                            {
                                // 重新提交
                                Write(CC);
                            });
                            bkw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((send, args) =>
                            {
                                bkw.Dispose(); // 释放空间
                            });
                            bkw.RunWorkerAsync();
                        }
                    }
                    else
                    {
                        return;
                    }
                    #endregion
                }
                else
                {
                    // No device has this Step: the write is marked done and the chain ends with no
                    // message and no RepairComplete.
                    isWrite = true;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MESInterface);
            }
        }
        /// <summary>
        /// 写入操作完成后，继续写入下一项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpWrite_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Set before any check so the waiting Write ends its poll even when the reply is
                // empty.
                isWrite = true;
                if (pointValue.Count > 0)
                {
                    // 查找对应设备
                    Device device = GroupAbnormalRepair.listDevices.Where(t => t.IO_Address == pointValue.Keys.FirstOrDefault()).FirstOrDefault();

                    if (device != null)
                    {
                        // Chains like the read handler: the next Step follows after 200 ms, and at
                        // DeviceCount success is shown and RepairComplete is raised with a null
                        // argument.
                        if (device.Step < DeviceCount)
                        {
                            Thread.Sleep(200);
                            Write(device.Step + 1);
                        }
                        else
                        {
                            RealTimeValue.AbnormalRepairNotify.ARMassage = "恢复成功";
                            RepairComplete?.Invoke(null);
                        }
                    }
                    else
                    {
                        RealTimeValue.AbnormalRepairNotify.ARMassage = "恢复失败";
                    }
                }
                else
                {
                    RealTimeValue.AbnormalRepairNotify.ARMassage = "恢复失败";
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.MESInterface);
            }
        }
    }
}
