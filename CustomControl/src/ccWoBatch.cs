using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CustomControl
{
    /// <summary>
    /// One scale's work-order column: order, batch, set and actual totals, set value and the scale's
    /// real-time value; BatchAlarm marks the order rows. EmptyScale makes it the column of the empty-bucket
    /// scale, which shows two orders side by side (WorkOrderNo2/Batch/SetTotalValue/ActualTotalValue and
    /// WorkOrderNo3/Batch2/SetTotalValue2/ActualTotalValue2) and no scale rows.
    /// </summary>
    public class ccWoBatch : ccFrame
    {
        public static readonly DependencyProperty WorkOrderNoProperty = Dp<string>("WorkOrderNo", null, typeof(ccWoBatch));
        public static readonly DependencyProperty WorkOrderNo2Property = Dp<string>("WorkOrderNo2", null, typeof(ccWoBatch));
        public static readonly DependencyProperty WorkOrderNo3Property = Dp<string>("WorkOrderNo3", null, typeof(ccWoBatch));
        public static readonly DependencyProperty BatchProperty = Dp<string>("Batch", null, typeof(ccWoBatch));
        public static readonly DependencyProperty Batch2Property = Dp<string>("Batch2", null, typeof(ccWoBatch));
        public static readonly DependencyProperty SetTotalValueProperty = Dp<string>("SetTotalValue", null, typeof(ccWoBatch));
        public static readonly DependencyProperty SetTotalValue2Property = Dp<string>("SetTotalValue2", null, typeof(ccWoBatch));
        public static readonly DependencyProperty ActualTotalValueProperty = Dp<string>("ActualTotalValue", null, typeof(ccWoBatch));
        public static readonly DependencyProperty ActualTotalValue2Property = Dp<string>("ActualTotalValue2", null, typeof(ccWoBatch));
        public static readonly DependencyProperty ScaleRealValueProperty = Dp<string>("ScaleRealValue", null, typeof(ccWoBatch));
        public static readonly DependencyProperty SettingValueProperty = Dp<string>("SettingValue", null, typeof(ccWoBatch));
        public static readonly DependencyProperty BatchAlarmProperty = Dp("BatchAlarm", false, typeof(ccWoBatch));
        public static readonly DependencyProperty BatchAlarm2Property = Dp("BatchAlarm2", false, typeof(ccWoBatch));
        public static readonly DependencyProperty ControlLevelShowProperty = Dp("ControlLevelShow", false, typeof(ccWoBatch));

        public string WorkOrderNo { get { return (string)GetValue(WorkOrderNoProperty); } set { SetValue(WorkOrderNoProperty, value); } }
        public string WorkOrderNo2 { get { return (string)GetValue(WorkOrderNo2Property); } set { SetValue(WorkOrderNo2Property, value); } }
        public string WorkOrderNo3 { get { return (string)GetValue(WorkOrderNo3Property); } set { SetValue(WorkOrderNo3Property, value); } }
        public string Batch { get { return (string)GetValue(BatchProperty); } set { SetValue(BatchProperty, value); } }
        public string Batch2 { get { return (string)GetValue(Batch2Property); } set { SetValue(Batch2Property, value); } }
        public string SetTotalValue { get { return (string)GetValue(SetTotalValueProperty); } set { SetValue(SetTotalValueProperty, value); } }
        public string SetTotalValue2 { get { return (string)GetValue(SetTotalValue2Property); } set { SetValue(SetTotalValue2Property, value); } }
        public string ActualTotalValue { get { return (string)GetValue(ActualTotalValueProperty); } set { SetValue(ActualTotalValueProperty, value); } }
        public string ActualTotalValue2 { get { return (string)GetValue(ActualTotalValue2Property); } set { SetValue(ActualTotalValue2Property, value); } }
        public string ScaleRealValue { get { return (string)GetValue(ScaleRealValueProperty); } set { SetValue(ScaleRealValueProperty, value); } }
        public string SettingValue { get { return (string)GetValue(SettingValueProperty); } set { SetValue(SettingValueProperty, value); } }
        public bool BatchAlarm { get { return (bool)GetValue(BatchAlarmProperty); } set { SetValue(BatchAlarmProperty, value); } }
        public bool BatchAlarm2 { get { return (bool)GetValue(BatchAlarm2Property); } set { SetValue(BatchAlarm2Property, value); } }
        /// <summary>The scale is in its fine (control level) feeding: marks the real-time value.</summary>
        public bool ControlLevelShow { get { return (bool)GetValue(ControlLevelShowProperty); } set { SetValue(ControlLevelShowProperty, value); } }

        /// <summary>The column of the empty-bucket scale (two orders, no scale rows).</summary>
        public bool EmptyScale { get { return emptyScale; } set { emptyScale = value; Build(); } }
        bool emptyScale;

        /// <summary>Scale symbol below the rows; shown only where ScaleImageVisibility is set.</summary>
        protected readonly Rectangle scaleImage = new Rectangle { Height = 12, Margin = new Thickness(4, 2, 4, 2), RadiusX = 3, RadiusY = 3, Visibility = Visibility.Collapsed };
        protected Border[] rows;
        Border[] rows2;
        Brush scaleBrush = Brushes.LightGray;

        public ccWoBatch()
        {
            Build();
        }

        void Build()
        {
            Body.Children.Clear();
            Body.RowDefinitions.Clear();
            Body.ColumnDefinitions.Clear();
            if (!emptyScale)
            {
                rows = Rows(0, WorkOrderNoProperty, BatchProperty, SetTotalValueProperty, ActualTotalValueProperty, SettingValueProperty, ScaleRealValueProperty);
                rows2 = null;
            }
            else
            {
                Body.ColumnDefinitions.Add(new ColumnDefinition());
                Body.ColumnDefinitions.Add(new ColumnDefinition());
                rows = Rows(0, WorkOrderNo2Property, BatchProperty, SetTotalValueProperty, ActualTotalValueProperty);
                rows2 = Rows(1, WorkOrderNo3Property, Batch2Property, SetTotalValue2Property, ActualTotalValue2Property);
            }
            Body.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(scaleImage, Body.RowDefinitions.Count - 1);
            Grid.SetColumnSpan(scaleImage, 2);
            Body.Children.Add(scaleImage);
            Update();
        }

        Border[] Rows(int column, params DependencyProperty[] ps)
        {
            var r = new Border[ps.Length];
            for (int i = 0; i < ps.Length; i++) r[i] = (Border)Cell(Body, ps[i], i, column).Parent;
            return r;
        }

        /// <summary>Fill of the scale symbol while the scale has no alarm.</summary>
        public Brush ScaleDefaultBrush { get { return scaleBrush; } set { scaleBrush = value; Update(); } }

        protected override void Update()
        {
            if (rows == null) return;
            for (int i = 0; i < 4; i++) rows[i].Background = BatchAlarm ? Brushes.Red : null;
            if (rows2 != null)
                for (int i = 0; i < 4; i++) rows2[i].Background = BatchAlarm2 ? Brushes.Red : null;
            else
                rows[5].Background = ControlLevelShow ? Brushes.Yellow : null;
            scaleImage.Fill = BatchAlarm ? Brushes.Red : scaleBrush;
        }
    }

    /// <summary>
    /// ccWoBatch with rows that can be hidden (IsShow*), the scale symbol (ScaleImageVisibility) and the
    /// height share of the batch row (RowContentWidth2).
    /// </summary>
    public class ccWoABatch : ccWoBatch
    {
        public static readonly DependencyProperty IsShowSetTotalValueProperty = Dp("IsShowSetTotalValue", true, typeof(ccWoABatch));
        public static readonly DependencyProperty IsShowActualTotalValueProperty = Dp("IsShowActualTotalValue", true, typeof(ccWoABatch));
        public static readonly DependencyProperty IsShowSettingValueProperty = Dp("IsShowSettingValue", true, typeof(ccWoABatch));
        public static readonly DependencyProperty IsShowScaleRealValueProperty = Dp("IsShowScaleRealValue", true, typeof(ccWoABatch));

        public bool IsShowSetTotalValue { get { return (bool)GetValue(IsShowSetTotalValueProperty); } set { SetValue(IsShowSetTotalValueProperty, value); } }
        public bool IsShowActualTotalValue { get { return (bool)GetValue(IsShowActualTotalValueProperty); } set { SetValue(IsShowActualTotalValueProperty, value); } }
        public bool IsShowSettingValue { get { return (bool)GetValue(IsShowSettingValueProperty); } set { SetValue(IsShowSettingValueProperty, value); } }
        public bool IsShowScaleRealValue { get { return (bool)GetValue(IsShowScaleRealValueProperty); } set { SetValue(IsShowScaleRealValueProperty, value); } }

        /// <summary>Shows the scale symbol below the rows.</summary>
        public bool ScaleImageVisibility { get { return scaleImage.Visibility == Visibility.Visible; } set { scaleImage.Visibility = value ? Visibility.Visible : Visibility.Collapsed; } }
        /// <summary>Height share of the batch row.</summary>
        public double RowContentWidth2 { get { return Body.RowDefinitions[1].Height.Value; } set { RowShare(Body, 1, value); } }

        protected override void Update()
        {
            base.Update();
            if (rows == null || rows.Length < 6) return;
            rows[2].Visibility = IsShowSetTotalValue ? Visibility.Visible : Visibility.Hidden;
            rows[3].Visibility = IsShowActualTotalValue ? Visibility.Visible : Visibility.Hidden;
            rows[4].Visibility = IsShowSettingValue ? Visibility.Visible : Visibility.Hidden;
            rows[5].Visibility = IsShowScaleRealValue ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
