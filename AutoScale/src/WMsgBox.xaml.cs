/*
 * Shows a titled message window whose text turns red for alarms and which closes itself after a
 * countdown. Loading fills in the title and text, then FunctionClose starts a background task that
 * updates the close button each second and finally closes the window. A button click sets isClose
 * so the task stops at its next check.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AutoScale
{
    /// <summary>
    /// WMsgBox.xaml 的交互逻辑
    /// </summary>
    public partial class WMsgBox : Window
    {
        private string MsgTitle = string.Empty;
        private string MsgContent = string.Empty;
        private bool isAlarm = false;                   //是否為警報訊息
        /// <summary>
        /// Starts true. FunctionClose clears it before the countdown, and the close button sets it
        /// again so the background loop returns.
        /// </summary>
        private bool isClose = true;
        public WMsgBox(string msgTitle, string msgContent)
        {
            InitializeComponent();
            MsgTitle = msgTitle;
            MsgContent = msgContent;
        }
        public WMsgBox(string msgTitle, string msgContent, bool isAlarm)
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
            // Called last, after the text is set, so the countdown begins only once the window has
            // loaded.
            FunctionClose();
            }
            catch (Exception ex)
            {
               
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                isClose = true;
                this.Close();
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
                // Must be cleared before the task starts, or the loop would see true and return
                // without ever closing the window.
                isClose = false;
                Task TaskClose = new Task(new Action(() =>
                {
                    int Time = 5;
                    // Runs for Time = 5, 4, 3, 2, 1 and 0, so the button shows Close(5) down to
                    // Close(0) and the window closes about six seconds after loading.
                    while (Time * 1000 >= 0)
                    {
                        if (isClose)
                            return;
                        // The task runs off the UI thread, so button changes go through the
                        // Dispatcher. Invoke waits for the update, so Time is read before the
                        // decrement below.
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
                    // The close is also sent to the UI thread, which owns the window.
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
    }
}
