/*
 * Shows a titled message window that stays open while the shared flag
 * RealTimeSoftDogNotify.isMsgShow is true and closes once it turns false. On load, frmClose starts
 * a background task that polls the flag each second and then closes the window through the
 * Dispatcher. The close button and the Closed handler both clear the flag, so it is left false
 * after the window ends and later messages can be shown.
 */
using static AutoScale.Business.Common.SystemClass.RealTimeSoftDogValue;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AutoScale
{
    /// <summary>
    /// WMsgBoxDog.xaml 的交互逻辑
    /// </summary>
    public partial class WMsgBoxDog : Window
    {
        private string MsgTitle = string.Empty;
        private string MsgContent = string.Empty;
        private bool isAlarm = false;                   //是否為警報訊息
        private bool isClose = true;
        public WMsgBoxDog(string msgTitle, string msgContent)
        {
            InitializeComponent();
            MsgTitle = msgTitle;
            MsgContent = msgContent;
        }
        public WMsgBoxDog(string msgTitle, string msgContent, bool isAlarm)
        {
            InitializeComponent();
            MsgTitle = msgTitle;
            MsgContent = msgContent;
            this.isAlarm = isAlarm;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Title = MsgTitle;
                this.tbMsg.Text = MsgContent;
                if (isAlarm)
                {
                    this.tbMsg.Foreground = new SolidColorBrush(Colors.Red);
                }
                // Starts the watcher after the text is set. Unlike WMsgBox there is no countdown
                // here, so the window waits only on the flag.
                frmClose();
            }
            catch (Exception ex)
            {

            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cleared before closing so the polling task in frmClose also leaves its loop
                // instead of sleeping on.
                RealTimeSoftDogNotify.isMsgShow = false;
                isClose = true;
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }

        private void frmClose()
        {
            try
            {
                isClose = false;
                Task TaskClose = new Task(new Action(() =>
                {
                    // Checked once a second. If the flag is already false when the task starts,
                    // the window closes almost at once. If other code clears it later, the window
                    // closes within about a second.
                    while (RealTimeSoftDogNotify.isMsgShow)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                    // The task runs off the UI thread, so the close is sent through the window's
                    // Dispatcher.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            this.Close();
                        }
                        catch (Exception ex) { }
                    }));
                }));
                TaskClose.Start();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        ///指定時間關閉窗口
        /// </summary>
        private void FunctionClose()
        {
            try
            {
                isClose = false;
                Task TaskClose = new Task(new Action(() =>
                {
                    int Time = 5;
                    while (Time * 1000 >= 0)
                    {
                        if (isClose)
                            return;
                        btnClose.Dispatcher.Invoke(new Action(() =>
                       {
                           try
                           {
                               btnClose.Content = "Close(" + Time.ToString() + ")";
                           }
                           catch (Exception ex)
                           {
                           }
                       }));
                        System.Threading.Thread.Sleep(1000);
                        Time--;
                    }
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            this.Close();
                        }
                        catch (Exception ex)
                        {
                        }
                    }));
                }));
                TaskClose.Start();
            }
            catch (Exception ex)
            {
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Runs on every close, including the one made by the polling task, so the flag is
            // reset even when the window is closed from its title bar.
            RealTimeSoftDogNotify.isMsgShow = false;
        }
    }
}
