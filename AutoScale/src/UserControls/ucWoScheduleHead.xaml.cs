namespace AutoScale.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// ucWoScheduleHead.xaml 的交互逻辑
    /// The column titles above the ucWoSchedule rows (sequence, work order and formula, batches).
    /// </summary>
    public partial class ucWoScheduleHead : UserControl
    {
        public ucWoScheduleHead()
        {
            InitializeComponent();
        }
    }
}
