namespace AutoScale.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// ucWorkOrderBatch.xaml 的交互逻辑
    /// One row of the work order and batch list beside the manual scale.
    /// </summary>
    public partial class ucWorkOrderBatch : UserControl
    {
        public ucWorkOrderBatch()
        {
            InitializeComponent();
        }

        public string WorkOrderNo { get { return tbWorkOrderNo.Text; } set { tbWorkOrderNo.Text = value; } }
        public string Batch { get { return tbBatch.Text; } set { tbBatch.Text = value; } }
    }
}
