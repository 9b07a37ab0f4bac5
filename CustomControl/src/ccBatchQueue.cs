using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CustomControl
{
    /// <summary>
    /// A scale's batch queue: the order block on top (WorkOrderNo, Batch, SetTotalValue, ActualTotalValue)
    /// and the scale block below (SettingValue, ScaleRealValue), each with its own frame (Top*, Bottom*);
    /// ForegroundRow..ForegroundRow6 colour the six rows in that order.
    /// </summary>
    public class ccBatchQueue : UserControl
    {
        static DependencyProperty Dp<T>(string name, T value)
        {
            return DependencyProperty.Register(name, typeof(T), typeof(ccBatchQueue), new PropertyMetadata(value));
        }

        public static readonly DependencyProperty WorkOrderNoProperty = Dp<string>("WorkOrderNo", null);
        public static readonly DependencyProperty BatchProperty = Dp<string>("Batch", null);
        public static readonly DependencyProperty SetTotalValueProperty = Dp<string>("SetTotalValue", null);
        public static readonly DependencyProperty ActualTotalValueProperty = Dp<string>("ActualTotalValue", null);
        public static readonly DependencyProperty SettingValueProperty = Dp<string>("SettingValue", null);
        public static readonly DependencyProperty ScaleRealValueProperty = Dp<string>("ScaleRealValue", null);
        public static readonly DependencyProperty TopOutsideThicknessProperty = Dp("TopOutsideThickness", new Thickness(1));
        public static readonly DependencyProperty TopOutsideCornerRadiusProperty = Dp("TopOutsideCornerRadius", new CornerRadius(0));
        public static readonly DependencyProperty TopOutsideBrushProperty = Dp<Brush>("TopOutsideBrush", Brushes.Gray);
        public static readonly DependencyProperty TopInsideThicknessProperty = Dp("TopInsideThickness", new Thickness(1));
        public static readonly DependencyProperty TopInsideCornerRadiusProperty = Dp("TopInsideCornerRadius", new CornerRadius(0));
        public static readonly DependencyProperty TopInsideBrushProperty = Dp<Brush>("TopInsideBrush", Brushes.LightGray);
        public static readonly DependencyProperty BottomOutsideThicknessProperty = Dp("BottomOutsideThickness", new Thickness(1));
        public static readonly DependencyProperty BottomOutsideCornerRadiusProperty = Dp("BottomOutsideCornerRadius", new CornerRadius(0));
        public static readonly DependencyProperty BottomOutsideBrushProperty = Dp<Brush>("BottomOutsideBrush", Brushes.Gray);
        public static readonly DependencyProperty BottomInsideThicknessProperty = Dp("BottomInsideThickness", new Thickness(1));
        public static readonly DependencyProperty BottomInsideCornerRadiusProperty = Dp("BottomInsideCornerRadius", new CornerRadius(0));
        public static readonly DependencyProperty BottomInsideBrushProperty = Dp<Brush>("BottomInsideBrush", Brushes.LightGray);

        public string WorkOrderNo { get { return (string)GetValue(WorkOrderNoProperty); } set { SetValue(WorkOrderNoProperty, value); } }
        public string Batch { get { return (string)GetValue(BatchProperty); } set { SetValue(BatchProperty, value); } }
        public string SetTotalValue { get { return (string)GetValue(SetTotalValueProperty); } set { SetValue(SetTotalValueProperty, value); } }
        public string ActualTotalValue { get { return (string)GetValue(ActualTotalValueProperty); } set { SetValue(ActualTotalValueProperty, value); } }
        public string SettingValue { get { return (string)GetValue(SettingValueProperty); } set { SetValue(SettingValueProperty, value); } }
        public string ScaleRealValue { get { return (string)GetValue(ScaleRealValueProperty); } set { SetValue(ScaleRealValueProperty, value); } }
        public Thickness TopOutsideThickness { get { return (Thickness)GetValue(TopOutsideThicknessProperty); } set { SetValue(TopOutsideThicknessProperty, value); } }
        public CornerRadius TopOutsideCornerRadius { get { return (CornerRadius)GetValue(TopOutsideCornerRadiusProperty); } set { SetValue(TopOutsideCornerRadiusProperty, value); } }
        public Brush TopOutsideBrush { get { return (Brush)GetValue(TopOutsideBrushProperty); } set { SetValue(TopOutsideBrushProperty, value); } }
        public Thickness TopInsideThickness { get { return (Thickness)GetValue(TopInsideThicknessProperty); } set { SetValue(TopInsideThicknessProperty, value); } }
        public CornerRadius TopInsideCornerRadius { get { return (CornerRadius)GetValue(TopInsideCornerRadiusProperty); } set { SetValue(TopInsideCornerRadiusProperty, value); } }
        public Brush TopInsideBrush { get { return (Brush)GetValue(TopInsideBrushProperty); } set { SetValue(TopInsideBrushProperty, value); } }
        public Thickness BottomOutsideThickness { get { return (Thickness)GetValue(BottomOutsideThicknessProperty); } set { SetValue(BottomOutsideThicknessProperty, value); } }
        public CornerRadius BottomOutsideCornerRadius { get { return (CornerRadius)GetValue(BottomOutsideCornerRadiusProperty); } set { SetValue(BottomOutsideCornerRadiusProperty, value); } }
        public Brush BottomOutsideBrush { get { return (Brush)GetValue(BottomOutsideBrushProperty); } set { SetValue(BottomOutsideBrushProperty, value); } }
        public Thickness BottomInsideThickness { get { return (Thickness)GetValue(BottomInsideThicknessProperty); } set { SetValue(BottomInsideThicknessProperty, value); } }
        public CornerRadius BottomInsideCornerRadius { get { return (CornerRadius)GetValue(BottomInsideCornerRadiusProperty); } set { SetValue(BottomInsideCornerRadiusProperty, value); } }
        public Brush BottomInsideBrush { get { return (Brush)GetValue(BottomInsideBrushProperty); } set { SetValue(BottomInsideBrushProperty, value); } }

        /// <summary>The six value rows, top block first.</summary>
        protected readonly TextBlock[] rows = new TextBlock[6];
        public Brush ForegroundRow { get { return rows[0].Foreground; } set { rows[0].Foreground = value; } }
        public Brush ForegroundRow2 { get { return rows[1].Foreground; } set { rows[1].Foreground = value; } }
        public Brush ForegroundRow3 { get { return rows[2].Foreground; } set { rows[2].Foreground = value; } }
        public Brush ForegroundRow4 { get { return rows[3].Foreground; } set { rows[3].Foreground = value; } }
        public Brush ForegroundRow5 { get { return rows[4].Foreground; } set { rows[4].Foreground = value; } }
        public Brush ForegroundRow6 { get { return rows[5].Foreground; } set { rows[5].Foreground = value; } }

        public ccBatchQueue()
        {
            var top = new Grid();
            var bottom = new Grid();
            DependencyProperty[] ps = { WorkOrderNoProperty, BatchProperty, SetTotalValueProperty, ActualTotalValueProperty, SettingValueProperty, ScaleRealValueProperty };
            for (int i = 0; i < ps.Length; i++)
            {
                Grid g = i < 4 ? top : bottom;
                g.RowDefinitions.Add(new RowDefinition());
                rows[i] = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
                rows[i].SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(ps[i].Name) { Source = this });
                Grid.SetRow(rows[i], g.RowDefinitions.Count - 1);
                g.Children.Add(rows[i]);
            }
            var body = new Grid();
            body.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4, GridUnitType.Star) });
            body.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            var topFrame = ccFrame.Frame(this, "TopOutside", ccFrame.Frame(this, "TopInside", top));
            var bottomFrame = ccFrame.Frame(this, "BottomOutside", ccFrame.Frame(this, "BottomInside", bottom));
            Grid.SetRow(bottomFrame, 1);
            body.Children.Add(topFrame);
            body.Children.Add(bottomFrame);
            Content = body;
        }
    }
}
