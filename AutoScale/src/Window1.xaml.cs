/*
 * Code-behind for a WPF window with a handler that shows a message box naming a work order and
 * bucket.
 */
using System.Windows;
using System.Windows.Controls;
using AutoScale;

namespace AutoScale
{
    /// <summary>
    /// Window1.xaml 的交互逻辑
    /// </summary>
    public partial class Window1 : Window
    {
        public Window1()
        {
            InitializeComponent();
        }

        private void ccTank_ccClick(string BucketNO, string WorkOrderNo, object obj)
        {
            // Shows the work order first, so "W1" and "B3" display as "W1:B3"; obj is not used.
            MessageBox.Show(WorkOrderNo + ":" + BucketNO);
        }
    }
}
