/*
 * Shows a titled message window, with red text for alarms, that never closes by itself and ends
 * the whole program when closed. The close button and the Closed handler both call
 * Environment.Exit(0), so closing the window terminates the process with exit code 0.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AutoScale
{
    /// <summary>
    /// WMsgBoxDogFail.xaml 的交互逻辑
    /// </summary>
    public partial class WMsgBoxDogFail : Window
    {
        private string MsgTitle = string.Empty;
        private string MsgContent = string.Empty;
        private bool isAlarm = false;                   //是否為警報訊息
        private bool isClose = true;
        public WMsgBoxDogFail(string msgTitle, string msgContent)
        {
            InitializeComponent();
            MsgTitle = msgTitle;
            MsgContent = msgContent;
        }
        public WMsgBoxDogFail(string msgTitle, string msgContent, bool isAlarm)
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
                    // Alarm messages get red text; otherwise the colour set in the window's markup
                    // stays.
                    this.tbMsg.Foreground = new SolidColorBrush(Colors.Red);
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
            }
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            // Handles closing from the title bar too, so dismissing this message in any way ends
            // the process rather than returning to the caller.
            Environment.Exit(0);
        }
    }
}
