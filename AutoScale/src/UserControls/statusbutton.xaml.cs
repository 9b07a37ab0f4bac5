/*
 * A status button that, when clicked, first raises BtnMouseClick with itself and then repaints its
 * caption and background from StateCode. Because the switch runs after the event, a handler can
 * change StateCode during the call, and the new value is what gets shown. If nothing subscribes to
 * BtnMouseClick, a click changes nothing. The face is repainted only inside the click handler.
 */
using AutoScale.Business.Common.SystemClass;
using DeviceService;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace AutoScale.UserControls
{
    /// <summary>
    /// StatusButton.xaml 的交互逻辑
    /// </summary>
    public partial class StatusButton : UserControl
    {
        private FatekProtocol fp;
        AutoScale.Business.Common.SystemClass.DeviceService _ds = new AutoScale.Business.Common.SystemClass.DeviceService();
        private DispatcherTimer timer;

        public StatusButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts at 1, which the click handler maps to IDLE; setting the property alone does not
        /// repaint the button.
        /// </summary>
        private int _statecode = 1;

        public int StateCode
        {
            get { return this._statecode; }
            set { this._statecode = value; }
        }

        /// <summary>
        /// Handlers receive the StatusButton itself as obj, not routed event args.
        /// </summary>
        public delegate void MenuMouseEventArgs(object obj);

        public event MenuMouseEventArgs BtnMouseClick;

        private void btnStatus_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber, the whole body, including the repaint, is skipped.
            if (this.BtnMouseClick!=null)
            {
                this.BtnMouseClick(this);
                // Read after the event, so a handler's change takes effect on this same click; for
                // example, a handler that sets 3 yields RUNNING on green.
                switch (this.StateCode)
                {
                    case 0:
                        this.btnStatus.Content = "ERROR";
                        this.btnStatus.Background = new SolidColorBrush(Color.FromRgb(255, 0, 0));
                        break;
                    case 1:
                        this.btnStatus.Content = "IDLE";
                        this.btnStatus.Background = new SolidColorBrush(Color.FromRgb(230, 146, 4));
                        break;
                    case 2:
                        this.btnStatus.Content = "READY";
                        this.btnStatus.Background = new SolidColorBrush(Color.FromRgb(0, 51, 153));
                        break;
                    case 3:
                        this.btnStatus.Content = "RUNNING";
                        this.btnStatus.Background = new SolidColorBrush(Color.FromRgb(102, 204, 0));
                        break;
                    // Codes outside 0 to 3 leave the current caption and colour untouched.
                    default:
                        break;

                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void timer_Tick(object sender, EventArgs e)
        {
        }
    }
}
