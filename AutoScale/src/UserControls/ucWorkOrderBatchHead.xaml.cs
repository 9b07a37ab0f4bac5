namespace AutoScale.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// ucWorkOrderBatchHead.xaml 的交互逻辑
    /// The column titles above the ucWorkOrderBatch rows (work order, batch).
    /// </summary>
    public partial class ucWorkOrderBatchHead : UserControl
    {
        public ucWorkOrderBatchHead()
        {
            InitializeComponent();
        }
    }
}
