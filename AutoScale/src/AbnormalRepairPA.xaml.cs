/*
 * A draggable dialog bound to the shared abnormal-repair notification object. Each button click
 * becomes a parameterless event for the owner to handle, and a test pair of buttons raises
 * ActionTest with true or false. Closing never destroys the window: OnClosing cancels the close
 * and hides it, so the same instance can be shown again and its subscribers stay attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace AutoScale
{
    /// <summary>
    /// AbnormalRepairPA.xaml 的交互逻辑
    /// </summary>
    public partial class AbnormalRepairPA : Window, IDisposable
    {
        public event Action RepairData;
        public event Action GiveUpData;
        public event Action GiveUpSave;
        public event Action SaveComplete;

        public event Action<bool> ActionTest;
        public AbnormalRepairPA()
        {
            InitializeComponent();
            // Bindings in ARGrid read from the shared RealTimeValue.AbnormalRepairNotify instance,
            // so the values shown come from that object rather than from this window.
            ARGrid.DataContext = AutoScale.Business.Common.SystemClass.RealTimeValue.AbnormalRepairNotify;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }
        private void btnSaveComplete_Click(object sender, RoutedEventArgs e)
        {
            // Close goes through OnClosing, which only hides the window, and SaveComplete is
            // raised after that, so its handlers run with the dialog already hidden.
            this.Close();
            if (SaveComplete != null)
            {
                this.SaveComplete();
            }
        }

        private void btnGiveUpData_Click(object sender, RoutedEventArgs e)
        {
            if (GiveUpData != null)
            {
                this.GiveUpData();
            }
        }

        private void btnRepairData_Click(object sender, RoutedEventArgs e)
        {
            if (RepairData != null)
            {
                this.RepairData();
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }

        public void Dispose()
        {
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (ActionTest != null)
                ActionTest(true);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (ActionTest != null)
                ActionTest(false);
        }

        private void btnGiveUpSave_Click(object sender, RoutedEventArgs e)
        {
            if (GiveUpSave != null)
            {
                this.GiveUpSave();
            }
        }
    }
}
