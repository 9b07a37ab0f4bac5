namespace AutoScale.UserControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// ucWorkingOrder.xaml 的交互逻辑
    /// One scale's column of the order in work: R0Text the work order, R1Text the batch (in R1Foreground),
    /// R2Text the set total and R3Text the actual total. The values reach the screen on bindData().
    /// </summary>
    public partial class ucWorkingOrder : UserControl
    {
        public string R0Text { get; set; }
        public string R1Text { get; set; }
        public string R2Text { get; set; }
        public string R3Text { get; set; }

        public Color R1Foreground { get; set; } = Colors.White;

        /// <summary>RightSide closes the row of columns with the right edge.</summary>
        public uc.UserControlStyles TbStyle { get; set; }

        public ucWorkingOrder()
        {
            InitializeComponent();
        }

        public void bindData()
        {
            tb00.Text = R0Text;
            tb01.Text = R1Text;
            tb01.Foreground = new SolidColorBrush(R1Foreground);
            tb02.Text = R2Text;
            tb03.Text = R3Text;
            bd00.BorderThickness = TbStyle == uc.UserControlStyles.RightSide ? new Thickness(0, 1, 2, 2) : new Thickness(0, 1, 0, 2);
        }
    }
}
