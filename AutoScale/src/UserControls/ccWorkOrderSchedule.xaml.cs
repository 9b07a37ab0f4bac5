namespace AutoScale.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// ccWorkOrderSchedule.xaml 的交互逻辑
    /// The work order queue as a list: ItemsSource is the window's WorkOrderModel collection, one line each
    /// (serial, work order, formula, current/total batch) drawn with the model's own border and colours.
    /// </summary>
    public partial class ccWorkOrderSchedule : ItemsControl
    {
        public ccWorkOrderSchedule()
        {
            InitializeComponent();
        }
    }
}
