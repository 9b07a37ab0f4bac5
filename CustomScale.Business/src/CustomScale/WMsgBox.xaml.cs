/*
 * Shows a titled message window that closes itself after a countdown unless the user closes it
 * first. Each constructor sets the title and text, colours the text red for alarms, and starts
 * FunctionClose. FunctionClose's task relabels the close button once a second and then closes the
 * window on the UI thread. isClose, set by the button, ends the task early.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading;
using System.Threading.Tasks;
using Common;
namespace CustomScale.Business.CustomScale
{
    /// <summary>
    /// WMsgBox.xaml 的交互逻辑
    /// </summary>
    public partial class WMsgBox : Window
    {
        private string MsgTitle = string.Empty;
        private string MsgContent = string.Empty;
        private bool isAlarm = false;
        private bool isClose = true;
        /// <summary>
        /// This form never sets isAlarm, so its text keeps the default colour.
        /// </summary>
        public WMsgBox(string msgTitle, string msgContent)
        {
            InitializeComponent();
            MsgTitle = msgTitle;
            MsgContent = msgContent;
            try
            {
                this.Title = MsgTitle;
                tbMsg.Text = MsgContent;

                if (isAlarm)
                {
                    tbMsg.Foreground = new SolidColorBrush(Colors.Red);
                }

                FunctionClose();
            }
            catch (Exception ex)
            {

            }
        }

        public WMsgBox(string msgTitle, string msgContent, bool isAlarm)
        {
            InitializeComponent();
            MsgTitle = msgTitle;
            MsgContent = msgContent;
            this.isAlarm = isAlarm;
            try
            {
                this.Title = MsgTitle;
                tbMsg.Text = MsgContent;

                if (this.isAlarm)
                {
                    tbMsg.Foreground = new SolidColorBrush(Colors.Red);
                }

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
                // Setting isClose first makes the countdown task return at its next check, at most
                // about a second later, without closing the window again.
                isClose = true;
                Close();
            }
            catch (Exception ex)
            {

            }
        }


        private void FunctionClose()
        {
            try
            {
                isClose = false;
                Task taskMySqlRestoreThread = new Task(() =>
                {
                    int Time = 5;
                    // Equivalent to Time >= 0. Starting from 5, the button shows Close(5) down to
                    // Close(0), six steps about a second apart, before the window closes.
                    while (Time * 1000 >= 0)
                    {
                        if (isClose)
                            return;
                        // The loop runs off the UI thread, so button updates go through the
                        // Dispatcher. Invoke waits for the UI thread, so each label shows Time
                        // before it is decremented.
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
                        Thread.Sleep(1000);
                        Time--;
                    }
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            Close();
                        }
                        catch (Exception ex)
                        {

                        }
                    }));
                });
                taskMySqlRestoreThread.Start();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
