using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace CustomControl
{
    /// <summary>
    /// One tank (bucket) column: tank number, material, stock and the bucket lock. LowLevel marks the stock,
    /// Measurement the tank number, BucketUnLock is the bucket's lock flag as the tank data gives it (true:
    /// locked, red); a click raises ccClick(TankNo, WorkOrderNO, this).
    /// </summary>
    public class ccTank : ccFrame
    {
        public delegate void OnClickEventArgs(string BucketNO, string WorkOrderNo, object obj);

        public event OnClickEventArgs ccClick;

        public static readonly DependencyProperty TankNoProperty = Dp<string>("TankNo", null, typeof(ccTank));
        public static readonly DependencyProperty MaterialNoProperty = Dp<string>("MaterialNo", null, typeof(ccTank));
        public static readonly DependencyProperty MaterialStockProperty = Dp<string>("MaterialStock", null, typeof(ccTank));
        public static readonly DependencyProperty LowLevelProperty = Dp("LowLevel", false, typeof(ccTank));
        public static readonly DependencyProperty MeasurementProperty = Dp("Measurement", false, typeof(ccTank));
        public static readonly DependencyProperty BucketUnLockProperty = Dp("BucketUnLock", false, typeof(ccTank));
        public static readonly DependencyProperty BucketTypeProperty = Dp<string>("BucketType", null, typeof(ccTank));
        public static readonly DependencyProperty WorkOrderNOProperty = Dp<string>("WorkOrderNO", null, typeof(ccTank));
        public static readonly DependencyProperty showBucketLockProperty = Dp("showBucketLock", Visibility.Visible, typeof(ccTank));
        public static readonly DependencyProperty showBucketImageProperty = Dp("showBucketImage", Visibility.Visible, typeof(ccTank));

        public string TankNo { get { return (string)GetValue(TankNoProperty); } set { SetValue(TankNoProperty, value); } }
        public string MaterialNo { get { return (string)GetValue(MaterialNoProperty); } set { SetValue(MaterialNoProperty, value); } }
        public string MaterialStock { get { return (string)GetValue(MaterialStockProperty); } set { SetValue(MaterialStockProperty, value); } }
        public bool LowLevel { get { return (bool)GetValue(LowLevelProperty); } set { SetValue(LowLevelProperty, value); } }
        public bool Measurement { get { return (bool)GetValue(MeasurementProperty); } set { SetValue(MeasurementProperty, value); } }
        public bool BucketUnLock { get { return (bool)GetValue(BucketUnLockProperty); } set { SetValue(BucketUnLockProperty, value); } }
        public string BucketType { get { return (string)GetValue(BucketTypeProperty); } set { SetValue(BucketTypeProperty, value); } }
        public string WorkOrderNO { get { return (string)GetValue(WorkOrderNOProperty); } set { SetValue(WorkOrderNOProperty, value); } }
        public Visibility showBucketLock { get { return (Visibility)GetValue(showBucketLockProperty); } set { SetValue(showBucketLockProperty, value); } }
        /// <summary>The same as showBucketLock (the windows write both casings).</summary>
        public Visibility ShowBucketLock { get { return showBucketLock; } set { showBucketLock = value; } }
        public Visibility showBucketImage { get { return (Visibility)GetValue(showBucketImageProperty); } set { SetValue(showBucketImageProperty, value); } }

        protected readonly TextBlock tankCell, materialCell, stockCell;
        protected readonly StackPanel bottom = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
        readonly TextBlock bucketImage = new TextBlock { Margin = new Thickness(2) };
        readonly Border bucketLock = new Border { Width = 14, Height = 14, Margin = new Thickness(2), CornerRadius = new CornerRadius(7) };

        public ccTank()
        {
            tankCell = Cell(Body, TankNoProperty, 0);
            materialCell = Cell(Body, MaterialNoProperty, 1);
            stockCell = Cell(Body, MaterialStockProperty, 2);
            bucketImage.SetBinding(TextBlock.TextProperty, new Binding("BucketType") { Source = this });
            bucketImage.SetBinding(VisibilityProperty, new Binding("showBucketImage") { Source = this });
            bucketLock.SetBinding(VisibilityProperty, new Binding("showBucketLock") { Source = this });
            bottom.Children.Add(bucketImage);
            bottom.Children.Add(bucketLock);
            AddBottom();
            MouseLeftButtonUp += (s, e) => OnClick();
            Update();
        }

        /// <summary>Puts the lock row below the value rows.</summary>
        protected virtual void AddBottom()
        {
            Body.RowDefinitions.Add(new RowDefinition());
            Grid.SetRow(bottom, 3);
            Body.Children.Add(bottom);
        }

        protected virtual void OnClick()
        {
            ccClick?.Invoke(TankNo, WorkOrderNO, this);
        }

        protected override void Update()
        {
            if (tankCell == null) return;
            ((Border)tankCell.Parent).Background = Measurement ? Brushes.LimeGreen : null;
            ((Border)stockCell.Parent).Background = LowLevel ? Brushes.Red : null;
            bucketLock.Background = BucketUnLock ? Brushes.Red : Brushes.LimeGreen;
        }
    }

    /// <summary>
    /// A tank column with the conveyor (BarrelType) row, the alarm state and the two commands an
    /// operator gives on an alarm (continue, discharge). BucketTitle makes it the heading column.
    /// </summary>
    public class ccATank : ccTank
    {
        public static readonly DependencyProperty BarrelTypeProperty = Dp<string>("BarrelType", null, typeof(ccATank));
        public static readonly DependencyProperty IsShowMaterialStockProperty = Dp("IsShowMaterialStock", true, typeof(ccATank));
        public static readonly DependencyProperty MeterOverProperty = Dp("MeterOver", false, typeof(ccATank));
        public static readonly DependencyProperty AuthPassProperty = Dp("AuthPass", false, typeof(ccATank));
        public static readonly DependencyProperty IsAlarmProperty = Dp("IsAlarm", false, typeof(ccATank));
        public static readonly DependencyProperty IsAutoProperty = Dp("IsAuto", false, typeof(ccATank));
        public static readonly DependencyProperty CommandErrorContinueProperty = Dp<ICommand>("CommandErrorContinue", null, typeof(ccATank));
        public static readonly DependencyProperty CommandErrorDischargeProperty = Dp<ICommand>("CommandErrorDischarge", null, typeof(ccATank));

        public string BarrelType { get { return (string)GetValue(BarrelTypeProperty); } set { SetValue(BarrelTypeProperty, value); } }
        public bool IsShowMaterialStock { get { return (bool)GetValue(IsShowMaterialStockProperty); } set { SetValue(IsShowMaterialStockProperty, value); } }
        public bool MeterOver { get { return (bool)GetValue(MeterOverProperty); } set { SetValue(MeterOverProperty, value); } }
        public bool AuthPass { get { return (bool)GetValue(AuthPassProperty); } set { SetValue(AuthPassProperty, value); } }
        public bool IsAlarm { get { return (bool)GetValue(IsAlarmProperty); } set { SetValue(IsAlarmProperty, value); } }
        public bool IsAuto { get { return (bool)GetValue(IsAutoProperty); } set { SetValue(IsAutoProperty, value); } }
        public ICommand CommandErrorContinue { get { return (ICommand)GetValue(CommandErrorContinueProperty); } set { SetValue(CommandErrorContinueProperty, value); } }
        public ICommand CommandErrorDischarge { get { return (ICommand)GetValue(CommandErrorDischargeProperty); } set { SetValue(CommandErrorDischargeProperty, value); } }

        /// <summary>The heading column: shows the row titles, takes no click and has no lock row.</summary>
        public bool BucketTitle { get { return bucketTitle; } set { bucketTitle = value; Update(); } }
        bool bucketTitle;
        /// <summary>Height share of the conveyor row.</summary>
        public double RowLineWidth3 { get { return Body.RowDefinitions[3].Height.Value; } set { RowShare(Body, 3, value); } }
        /// <summary>Height share of the lock and alarm row.</summary>
        public double RowContentWidth4 { get { return Body.RowDefinitions[4].Height.Value; } set { RowShare(Body, 4, value); } }

        TextBlock barrelCell;
        readonly StackPanel alarm = new StackPanel();

        protected override void AddBottom()
        {
            barrelCell = Cell(Body, BarrelTypeProperty, 3);
            alarm.Children.Add(CommandButton("继续", "CommandErrorContinue"));
            alarm.Children.Add(CommandButton("排料", "CommandErrorDischarge"));
            bottom.Children.Add(alarm);
            Body.RowDefinitions.Add(new RowDefinition());
            Grid.SetRow(bottom, 4);
            Body.Children.Add(bottom);
        }

        Button CommandButton(string text, string command)
        {
            var b = new Button { Content = text, Margin = new Thickness(1) };
            b.SetBinding(Button.CommandProperty, new Binding(command) { Source = this });
            return b;
        }

        protected override void OnClick()
        {
            if (!BucketTitle) base.OnClick();
        }

        protected override void Update()
        {
            base.Update();
            if (barrelCell == null) return;
            bottom.Visibility = BucketTitle ? Visibility.Hidden : Visibility.Visible;
            ((Border)stockCell.Parent).Visibility = IsShowMaterialStock ? Visibility.Visible : Visibility.Hidden;
            ((Border)tankCell.Parent).Background = IsAlarm ? Brushes.Red : Measurement ? Brushes.LimeGreen : null;
            ((Border)materialCell.Parent).Background = MeterOver ? Brushes.Orange : AuthPass ? Brushes.LightGreen : null;
            ((Border)barrelCell.Parent).Background = IsAuto ? Brushes.LightGreen : null;
            alarm.Visibility = IsAlarm ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
