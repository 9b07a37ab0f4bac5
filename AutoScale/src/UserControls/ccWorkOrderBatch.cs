namespace AutoScale.UserControls
{
    using System.Windows;
    using System.Windows.Media;
    using CustomControl;

    /// <summary>
    /// A scale's order and scale blocks on the automatic lines: CustomControl's ccBatchQueue under the names
    /// these windows use, plus the batch alarm (order rows red), the scale alarm (scale rows red) and
    /// ControlLevelShow (fine feeding: the real-time value yellow). With NotshowScale visible it is the
    /// heading column and shows the row titles.
    /// </summary>
    public class ccWorkOrderBatch : ccBatchQueue
    {
        public static readonly DependencyProperty xWorkOrderNo = WorkOrderNoProperty;
        public static readonly DependencyProperty xBatch = BatchProperty;
        public static readonly DependencyProperty xSetTotalValue = SetTotalValueProperty;
        public static readonly DependencyProperty xActualTotalValue = ActualTotalValueProperty;
        public static readonly DependencyProperty xScaleRealValue = ScaleRealValueProperty;
        public static readonly DependencyProperty xSetWeightingValue = SettingValueProperty;
        public static readonly DependencyProperty xScaleAlarm = Flag("ScaleAlarm");
        public static readonly DependencyProperty xBatchAlarm = Flag("BatchAlarm");
        public static readonly DependencyProperty ControlLevelShowProperty = Flag("ControlLevelShow");

        static DependencyProperty Flag(string name)
        {
            return DependencyProperty.Register(name, typeof(bool), typeof(ccWorkOrderBatch),
                new PropertyMetadata(false, (d, e) => ((ccWorkOrderBatch)d).ShowAlarms()));
        }

        public bool ScaleAlarm { get { return (bool)GetValue(xScaleAlarm); } set { SetValue(xScaleAlarm, value); } }
        public bool BatchAlarm { get { return (bool)GetValue(xBatchAlarm); } set { SetValue(xBatchAlarm, value); } }
        public bool ControlLevelShow { get { return (bool)GetValue(ControlLevelShowProperty); } set { SetValue(ControlLevelShowProperty, value); } }

        public Thickness OutsideTopThickness { get { return TopOutsideThickness; } set { TopOutsideThickness = value; } }
        public CornerRadius OutsideTopCornerRadius { get { return TopOutsideCornerRadius; } set { TopOutsideCornerRadius = value; } }
        public Thickness InsideTopThickness { get { return TopInsideThickness; } set { TopInsideThickness = value; } }
        public CornerRadius InsideTopCornerRadius { get { return TopInsideCornerRadius; } set { TopInsideCornerRadius = value; } }
        public Thickness OutsideBottomThickness { get { return BottomOutsideThickness; } set { BottomOutsideThickness = value; } }
        public CornerRadius OutsideBottomCornerRadius { get { return BottomOutsideCornerRadius; } set { BottomOutsideCornerRadius = value; } }
        public Thickness InsideBottomThickness { get { return BottomInsideThickness; } set { BottomInsideThickness = value; } }
        public CornerRadius InsideBottomCornerRadius { get { return BottomInsideCornerRadius; } set { BottomInsideCornerRadius = value; } }

        Visibility _notshowScale = Visibility.Hidden;

        public Visibility showScale { get; set; }

        /// <summary>Visible: this is the heading column.</summary>
        public Visibility NotshowScale
        {
            get { return _notshowScale; }
            set
            {
                _notshowScale = value;
                if (value != Visibility.Visible) return;
                SetResourceReference(WorkOrderNoProperty, "WorkOrder");
                SetResourceReference(BatchProperty, "ExecutingBatch");
                SetResourceReference(SetTotalValueProperty, "SettingTotalValue");
                SetResourceReference(ActualTotalValueProperty, "ActualTotalValue");
                SetResourceReference(SettingValueProperty, "SettingValue");
                SetResourceReference(ScaleRealValueProperty, "RealTimeValue");
            }
        }

        void ShowAlarms()
        {
            for (int i = 0; i < 4; i++) rows[i].Foreground = BatchAlarm ? Brushes.Red : Brushes.Black;
            rows[4].Foreground = ScaleAlarm ? Brushes.Red : Brushes.Black;
            rows[5].Foreground = ScaleAlarm ? Brushes.Red : ControlLevelShow ? Brushes.Goldenrod : Brushes.Black;
        }
    }
}
