namespace AutoScale.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// ucSWS.xaml 的交互逻辑
    /// One single weighing station: its bucket, material and conveyor, the order it weighs (DataContext: the
    /// station's WorkOrderFormula) and the next three orders queued for it (WO1-WO3, coloured by state).
    /// </summary>
    public partial class ucSWS : UserControl
    {
        public ucSWS()
        {
            InitializeComponent();
        }

        public string BucketNo { get { return tbBucketNo.Text; } set { tbBucketNo.Text = value; } }
        public string MaterialNo { get { return tbMaterialNo.Text; } set { tbMaterialNo.Text = value; } }
        public string ConveyorType { get { return tbConveyorType.Text; } set { tbConveyorType.Text = value; } }

        public string WO1_Value { get { return tbWO1.Text; } set { tbWO1.Text = value; } }
        public string WO1_Batch { get { return tbWO1Batch.Text; } set { tbWO1Batch.Text = value; } }
        public string WO2_Value { get { return tbWO2.Text; } set { tbWO2.Text = value; } }
        public string WO2_Batch { get { return tbWO2Batch.Text; } set { tbWO2Batch.Text = value; } }
        public string WO3_Value { get { return tbWO3.Text; } set { tbWO3.Text = value; } }
        public string WO3_Batch { get { return tbWO3Batch.Text; } set { tbWO3Batch.Text = value; } }

        public uc.WoScheduleColor WO1_Color { set { tbWO1.Foreground = tbWO1Batch.Foreground = ucWoSchedule.StateBrush(value); } }
        public uc.WoScheduleColor WO2_Color { set { tbWO2.Foreground = tbWO2Batch.Foreground = ucWoSchedule.StateBrush(value); } }
        public uc.WoScheduleColor WO3_Color { set { tbWO3.Foreground = tbWO3Batch.Foreground = ucWoSchedule.StateBrush(value); } }
    }
}
