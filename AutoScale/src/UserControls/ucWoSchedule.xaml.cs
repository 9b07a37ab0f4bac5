namespace AutoScale.UserControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// ucWoSchedule.xaml 的交互逻辑
    /// One row of the work order queue: C0Text the sequence number, C1Text the work order, C2Text the batches,
    /// C3Text the formula (under the work order). TbColor colours the row by the order's state. The texts
    /// and colour reach the screen on BindData().
    /// </summary>
    public partial class ucWoSchedule : UserControl
    {
        public string C0Text { get; set; }
        public string C1Text { get; set; }
        public string C2Text { get; set; }
        public string C3Text { get; set; }

        public uc.WoScheduleColor TbColor { get; set; } = uc.WoScheduleColor.Waiting;

        /// <summary>A bottom style (DownSide, LeftDownCorner, RightDownCorner) closes the list with rounded corners.</summary>
        public uc.UserControlStyles TbStyle { get; set; }

        public ucWoSchedule()
        {
            InitializeComponent();
        }

        /// <summary>The text colour of an order in a state: finished grey, running green, waiting white.</summary>
        internal static Brush StateBrush(uc.WoScheduleColor state)
        {
            switch (state)
            {
                case uc.WoScheduleColor.Finished: return Brushes.Gray;
                case uc.WoScheduleColor.Running: return new SolidColorBrush(Color.FromRgb(18, 250, 177));
                default: return Brushes.White;
            }
        }

        public void BindData()
        {
            tb00.Text = C0Text;
            tb01.Text = C1Text;
            tb02.Text = C2Text;
            tb03.Text = C3Text;
            Brush brush = StateBrush(TbColor);
            tb00.Foreground = tb01.Foreground = tb02.Foreground = tb03.Foreground = brush;
            if (TbStyle == uc.UserControlStyles.DownSide || TbStyle == uc.UserControlStyles.LeftDownCorner || TbStyle == uc.UserControlStyles.RightDownCorner)
            {
                bd00.BorderThickness = new Thickness(2, 0, 2, 2);
                bd00.CornerRadius = new CornerRadius(0, 0, 3, 3);
            }
        }
    }
}
