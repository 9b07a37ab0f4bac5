namespace AutoScale.UserControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// ucMWS.xaml 的交互逻辑
    /// The manual weighing station: the formula and batches it weighs, set and real-time scale value with the
    /// metering light (ScaleState), its eight buckets' materials with their metering lights (ScaleState1-8),
    /// and the next three orders queued for it (WO1-WO3, coloured by state).
    /// </summary>
    public partial class ucMWS : UserControl
    {
        public static readonly DependencyProperty xBatch = DependencyProperty.Register("Batch", typeof(string), typeof(ucMWS));
        public static readonly DependencyProperty xCurrentBatch = DependencyProperty.Register("CurrentBatch", typeof(string), typeof(ucMWS));
        public static readonly DependencyProperty xFormulaNo = DependencyProperty.Register("FormulaNo", typeof(string), typeof(ucMWS));
        public static readonly DependencyProperty xSetValue = DependencyProperty.Register("SetWeightValue", typeof(string), typeof(ucMWS));
        public static readonly DependencyProperty xRealScaleValue = DependencyProperty.Register("RealScaleValue", typeof(string), typeof(ucMWS));
        public static readonly DependencyProperty xScaleState = DependencyProperty.Register("ScaleState", typeof(bool), typeof(ucMWS));
        public static readonly DependencyProperty xScaleState1 = DependencyProperty.Register("ScaleState1", typeof(bool), typeof(ucMWS));
        public static readonly DependencyProperty xScaleState2 = DependencyProperty.Register("ScaleState2", typeof(bool), typeof(ucMWS));
        public static readonly DependencyProperty xScaleState3 = DependencyProperty.Register("ScaleState3", typeof(bool), typeof(ucMWS));
        public static readonly DependencyProperty xScaleState4 = DependencyProperty.Register("ScaleState4", typeof(bool), typeof(ucMWS));
        public static readonly DependencyProperty xScaleState5 = DependencyProperty.Register("ScaleState5", typeof(bool), typeof(ucMWS));
        public static readonly DependencyProperty xScaleState6 = DependencyProperty.Register("ScaleState6", typeof(bool), typeof(ucMWS));
        public static readonly DependencyProperty xScaleState7 = DependencyProperty.Register("ScaleState7", typeof(bool), typeof(ucMWS));
        public static readonly DependencyProperty xScaleState8 = DependencyProperty.Register("ScaleState8", typeof(bool), typeof(ucMWS));

        public string Batch { get { return (string)GetValue(xBatch); } set { SetValue(xBatch, value); } }
        public string CurrentBatch { get { return (string)GetValue(xCurrentBatch); } set { SetValue(xCurrentBatch, value); } }
        public string FormulaNo { get { return (string)GetValue(xFormulaNo); } set { SetValue(xFormulaNo, value); } }
        public string SetWeightValue { get { return (string)GetValue(xSetValue); } set { SetValue(xSetValue, value); } }
        public string RealScaleValue { get { return (string)GetValue(xRealScaleValue); } set { SetValue(xRealScaleValue, value); } }
        public bool ScaleState { get { return (bool)GetValue(xScaleState); } set { SetValue(xScaleState, value); } }
        public bool ScaleState1 { get { return (bool)GetValue(xScaleState1); } set { SetValue(xScaleState1, value); } }
        public bool ScaleState2 { get { return (bool)GetValue(xScaleState2); } set { SetValue(xScaleState2, value); } }
        public bool ScaleState3 { get { return (bool)GetValue(xScaleState3); } set { SetValue(xScaleState3, value); } }
        public bool ScaleState4 { get { return (bool)GetValue(xScaleState4); } set { SetValue(xScaleState4, value); } }
        public bool ScaleState5 { get { return (bool)GetValue(xScaleState5); } set { SetValue(xScaleState5, value); } }
        public bool ScaleState6 { get { return (bool)GetValue(xScaleState6); } set { SetValue(xScaleState6, value); } }
        public bool ScaleState7 { get { return (bool)GetValue(xScaleState7); } set { SetValue(xScaleState7, value); } }
        public bool ScaleState8 { get { return (bool)GetValue(xScaleState8); } set { SetValue(xScaleState8, value); } }

        public ucMWS()
        {
            InitializeComponent();
        }

        public string MaterialNo1 { get { return tbMaterialNo1.Text; } set { tbMaterialNo1.Text = value; } }
        public string MaterialNo2 { get { return tbMaterialNo2.Text; } set { tbMaterialNo2.Text = value; } }
        public string MaterialNo3 { get { return tbMaterialNo3.Text; } set { tbMaterialNo3.Text = value; } }
        public string MaterialNo4 { get { return tbMaterialNo4.Text; } set { tbMaterialNo4.Text = value; } }
        public string MaterialNo5 { get { return tbMaterialNo5.Text; } set { tbMaterialNo5.Text = value; } }
        public string MaterialNo6 { get { return tbMaterialNo6.Text; } set { tbMaterialNo6.Text = value; } }
        public string MaterialNo7 { get { return tbMaterialNo7.Text; } set { tbMaterialNo7.Text = value; } }
        public string MaterialNo8 { get { return tbMaterialNo8.Text; } set { tbMaterialNo8.Text = value; } }

        public string WO1_Value { get { return tbWO1.Text; } set { tbWO1.Text = value; } }
        public string WO1_Batch { get { return tbWO1Batch.Text; } set { tbWO1Batch.Text = value; } }
        public uc.WoScheduleColor WO1_Color { set { tbWO1.Foreground = tbWO1Batch.Foreground = ucWoSchedule.StateBrush(value); } }
        public string WO2_Value { get { return tbWO2.Text; } set { tbWO2.Text = value; } }
        public string WO2_Batch { get { return tbWO2Batch.Text; } set { tbWO2Batch.Text = value; } }
        public uc.WoScheduleColor WO2_Color { set { tbWO2.Foreground = tbWO2Batch.Foreground = ucWoSchedule.StateBrush(value); } }
        public string WO3_Value { get { return tbWO3.Text; } set { tbWO3.Text = value; } }
        public string WO3_Batch { get { return tbWO3Batch.Text; } set { tbWO3Batch.Text = value; } }
        public uc.WoScheduleColor WO3_Color { set { tbWO3.Foreground = tbWO3Batch.Foreground = ucWoSchedule.StateBrush(value); } }
    }
}
