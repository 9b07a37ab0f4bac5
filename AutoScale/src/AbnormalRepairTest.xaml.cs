/*
 * Copies a group of device points between a device reached over the Fatek protocol and the
 * AbnormalRepair.ini file beside the executable, one point at a time in Step order. Read and Write
 * each send the request for one step and then block for up to 10 seconds, polling a flag that the
 * matching completion handler sets. If the flag stays unset, the same step is requested again on a
 * background worker. Each completion handler stores or confirms the result and chains to the next
 * step until Step reaches DeviceCount. The device group, the connection settings and both protocol
 * objects must be assigned before either button is used.
 */
using DeviceService;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using AutoScale.Business.Common.SystemClass;

namespace AutoScale
{
    /// <summary>
    /// AbnormalRepairTest.xaml 的交互逻辑
    /// </summary>
    public partial class AbnormalRepairTest : Window
    {
        private Business.Common.SystemClass.DeviceService deviceService;
        private Business.Common.SystemClass.Group GroupAbnormalRepair;
        private int DeviceCount = 0;
        private FatekProtocol FpRead;
        private FatekProtocol FpWrite;
        public event Action<string> SaveQueue;
        public AbnormalRepairTest()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }


        private Mutex myMutex = null;
        #region 读取
        private void btnRead_Click(object sender, RoutedEventArgs e)
        {
            Read(1);
        }
        /// <summary>
        /// Cleared before each read request and set by FpRead_ReadSeriesDataComplete; the wait loop
        /// in Read polls it from another thread.
        /// </summary>
        private bool isRead = false;
        private void Read(int CC)
        {
            try
            {
                // The first device whose Step equals CC is taken; if no device has that step, the
                // chain ends by marking it read.
                var itemDevice = GroupAbnormalRepair.listDevices.Where(t => t.Step == CC).FirstOrDefault();
                if (itemDevice != null)
                {
                    isRead = false;
                    // Addresses of five characters or fewer are read with CommandCode.Busy4 and
                    // longer ones with CommandCode.R; the same length split picks Bit4 or W in
                    // Write.
                    if (itemDevice.IO_Address.Length <= 5)
                    {
                        FpRead.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.Busy4, itemDevice.IO_Address, itemDevice.Length);
                    }
                    else
                    {
                        FpRead.ReadSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.R, itemDevice.IO_Address, itemDevice.Length);
                    }
                    using (var task = new Task(() =>
                    {
                        int s = 0;
                        // Polls every 100 ms for at most 100 rounds, about 10 seconds, and returns
                        // early once the completion handler sets isRead; task.Wait blocks the
                        // caller for that whole time.
                        while (s * 100 < 10000)
                        {
                            if (isRead)
                            {
                                return;
                            }
                            Thread.Sleep(100);
                            s++;
                        }
                    }))
                    {
                        task.Start();
                        task.Wait();
                    }
                    // On a timeout the same step is requested again on a background worker, and
                    // this repeats each time the step times out.
                    if (!isRead)
                    {
                        using (var backgroundWorker = new BackgroundWorker())
                        {
                            backgroundWorker.DoWork += (object send, DoWorkEventArgs args) =>
                            {
                                Read(CC);
                            };
                            backgroundWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                            {
                                backgroundWorker.Dispose();
                            };
                            backgroundWorker.RunWorkerAsync();
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    isRead = true;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }


        /// <summary>
        /// FP-采集数据后触发方法
        /// </summary>
        private void FpRead_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Setting the flag first releases the polling loop in Read even when the reply
                // turns out to be empty or unmatched.
                isRead = true;

                if (pointValue.Count > 0)
                {
                    // The reply is matched back to its device through its first key, which must
                    // equal that device's IO_Address.
                    var itemDevice = GroupAbnormalRepair.listDevices.Where(t => t.IO_Address == pointValue.Keys.FirstOrDefault()).FirstOrDefault();
                    if (itemDevice != null)
                    {
                        // All returned values are joined without separators and saved in the
                        // section named by Title under the key IO_Address, which is where Write
                        // reads them back.
                        Common.INIHelper.Write(itemDevice.Title, itemDevice.IO_Address, string.Join("", pointValue.Values), AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepair.ini");
                        // Steps run upward from 1; below DeviceCount the next step is requested
                        // after a 200 ms pause, otherwise the user is told that reading has
                        // finished.
                        if (itemDevice.Step < DeviceCount)
                        {
                            System.Threading.Thread.Sleep(200);
                            Read(itemDevice.Step + 1);
                        }
                        else
                        {
                            MessageBox.Show("读取完成");
                        }
                    }
                    else
                    {
                        MessageBox.Show("读取失败");
                    }
                }
                else
                {
                    MessageBox.Show("读取失败");
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
        #endregion

        #region 写入
        private void btnWrite_Click(object sender, RoutedEventArgs e)
        {
            Write(1);
        }
        /// <summary>
        /// Works like isRead for the write chain: cleared before each request and set by
        /// FpWrite_WriteSeriesDataComplete.
        /// </summary>
        private bool isWrite = false;
        private void Write(int CC)
        {
            try
            {
                var itemDevice = GroupAbnormalRepair.listDevices.Where(t => t.Step == CC).FirstOrDefault();
                if (itemDevice != null)
                {
                    isWrite = false;
                    var itemValue = Common.INIHelper.Read(itemDevice.Title, itemDevice.IO_Address, AppDomain.CurrentDomain.BaseDirectory + "AbnormalRepair.ini");
                    // A missing INI entry becomes an empty string, which the padding below turns
                    // into all zeros.
                    itemValue = itemValue == null ? "" : itemValue;
                    if (itemDevice.IO_Address.Length <= 5)
                    {
                        // Short addresses take one character per point: the stored text is cut or
                        // right-padded with '0' to Length and split with \w{1}, e.g. Length 4 and
                        // "10" give "1000" and the points 1, 0, 0, 0.
                        var _v = itemValue.Length > itemDevice.Length ? itemValue.Substring(0, itemDevice.Length) : itemValue.PadRight(itemDevice.Length, '0');
                        var itemStr = System.Text.RegularExpressions.Regex.Matches(_v, $@"\w{{{1}}}").Cast<System.Text.RegularExpressions.Match>().ToArray();
                        FpWrite.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.Bit4, itemDevice.IO_Address, itemStr.Select(match => match.Value.ToString()).ToArray());
                    }
                    else
                    {
                        // Longer addresses take four characters per point: the text is fitted to
                        // Length*4 and split with \w{4}, e.g. Length 2 and "00FF" become
                        // "00FF0000" and the values 00FF and 0000.
                        var _v = itemValue.Length > itemDevice.Length * 4 ? itemValue.Substring(0, itemDevice.Length * 4) : itemValue.PadRight(itemDevice.Length * 4, '0');
                        var itemStr = System.Text.RegularExpressions.Regex.Matches(_v, $@"\w{{{4}}}").Cast<System.Text.RegularExpressions.Match>().ToArray();
                        FpWrite.WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.W, itemDevice.IO_Address, itemStr.Select(match => match.Value.ToString()).ToArray());
                    }
                    using (var task = new Task(() =>
                    {
                        int s = 0;
                        // Uses the same 10-second polling wait as Read and ends early when isWrite
                        // is set.
                        while (s * 100 < 10000)
                        {
                            if (isWrite)
                            {
                                return;
                            }
                            Thread.Sleep(100);
                            s++;
                        }
                    }))
                    {
                        task.Start();
                        task.Wait();
                    }
                    // A write that gets no answer is sent again for the same step on a background
                    // worker.
                    if (!isWrite)
                    {
                        using (var backgroundWorker = new BackgroundWorker())
                        {
                            backgroundWorker.DoWork += (object send, DoWorkEventArgs args) =>
                            {
                                Write(CC);
                            };
                            backgroundWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                            {
                                backgroundWorker.Dispose();
                            };
                            backgroundWorker.RunWorkerAsync();
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    isWrite = true;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }


        /// <summary>
        /// FP-数据写入后触发方法
        /// </summary>
        private void FpWrite_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Set before any checks so the waiting loop in Write stops whatever the outcome.
                isWrite = true;
                if (pointValue.Count > 0)
                {
                    var itemDevice = GroupAbnormalRepair.listDevices.Where(t => t.IO_Address == pointValue.Keys.FirstOrDefault()).FirstOrDefault();
                    if (itemDevice != null)
                    {
                        // The write chain advances as reading does: a 200 ms pause, then Step + 1,
                        // until DeviceCount is reached.
                        if (itemDevice.Step < DeviceCount)
                        {

                            System.Threading.Thread.Sleep(200);
                            Write(itemDevice.Step + 1);

                        }
                        else
                        {
                            MessageBox.Show("写入完成");
                        }
                    }
                    else
                    {
                        MessageBox.Show("写入失败");
                    }
                }
                else
                {
                    MessageBox.Show("写入失败");
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        #endregion

        private void btnQueue_Click(object sender, RoutedEventArgs e)
        {
            if (SaveQueue != null)
            {
                // Subscribers receive an empty string; the window passes no queue data of its own.
                SaveQueue.Invoke("");
            }
        }
    }
}
