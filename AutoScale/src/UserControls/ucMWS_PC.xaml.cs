namespace AutoScale.UserControls
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using AutoScale.Model.ManualPC;

    /// <summary>
    /// ucMWS_PC.xaml 的交互逻辑
    /// The PC manual weighing station's order queue: one line for each ScheduleDetail in ListScheduleDetails
    /// (work order, formula, batches), coloured by its state, and the station's four commands as events.
    /// </summary>
    public partial class ucMWS_PC : UserControl
    {
        public static readonly DependencyProperty ListScheduleDetailsProperty = DependencyProperty.Register("ListScheduleDetails",
            typeof(ObservableCollection<ScheduleDetail>), typeof(ucMWS_PC));

        public ObservableCollection<ScheduleDetail> ListScheduleDetails
        {
            get { return (ObservableCollection<ScheduleDetail>)GetValue(ListScheduleDetailsProperty); }
            set { SetValue(ListScheduleDetailsProperty, value); }
        }

        public ucMWS_PC()
        {
            InitializeComponent();
        }

        public delegate void ParamEventArgs();
        public event ParamEventArgs MachineRun;
        public event ParamEventArgs WeighingOk;
        public event ParamEventArgs WorkOrderGiveUp;
        public event ParamEventArgs ParamSetting;

        private void btnMachineRun_Click(object sender, RoutedEventArgs e) { MachineRun?.Invoke(); }
        private void btnWeighingOk_Click(object sender, RoutedEventArgs e) { WeighingOk?.Invoke(); }
        private void btnWorkOrderGiveUp_Click(object sender, RoutedEventArgs e) { WorkOrderGiveUp?.Invoke(); }
        private void btnParamSetting_Click(object sender, RoutedEventArgs e) { ParamSetting?.Invoke(); }
    }
}
