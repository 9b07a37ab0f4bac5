namespace AutoScale.UserControls
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using AutoScale.Model.ManualPC;

    /// <summary>
    /// ucMWS_PC.xaml 的交互逻辑
    /// The PC manual weighing station's order queue: one line for each ScheduleDetail in ListScheduleDetails
    /// (work order, formula, batches), coloured by its state.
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
    }
}
