/*
 * Renders one column header cell: on Loaded it picks the outer border thickness, corner radius and
 * inner margin from ucStyle, sets the text colour from FontColor, then calls BindData to show
 * uText and the weighing highlight. The plain properties are read only at those moments. Callers
 * that change uText, isWeighing or FontColor afterwards must call BindData or BindColor
 * themselves. BindColor refreshes colours but not the text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace AutoScale.UserControls
{
    /// <summary>
    /// SColumnHead1.xaml 的交互逻辑
    /// </summary>
    public partial class SColumnHead1 : UserControl
    {
        /// <summary>
        /// Registered as an attached property owned by this control, with a default of 0. Within
        /// this class only the State wrapper reads it.
        /// </summary>
        public static readonly DependencyProperty StateProperty = DependencyProperty.RegisterAttached(
                "State", typeof(Int32), typeof(SColumnHead1), new PropertyMetadata(0));
        public Int32 State
        {
            get { return Convert.ToInt32(GetValue(StateProperty)); }
            set { SetValue(StateProperty, value); }
        }



        public uc.UserControlStyles ucStyle { get; set; }
        public string uText { get; set; }
        public Color uColor { get; set; }
        /// <summary>
        /// When true, backgroundRec is filled bright green (0,254,0); when false, it is
        /// transparent.
        /// </summary>
        public bool isWeighing { get; set; }
        public uc.CellFontColor FontColor { get; set; }

        public SColumnHead1()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //设置样式
            switch (ucStyle)
            {
                // Each style changes only the borders named here. The default case keeps whatever
                // the XAML markup sets.
                case uc.UserControlStyles.NoCorner:
                    this.bd00.BorderThickness = new Thickness(0, 1, 0, 0);
                    this.bd01.Margin = new Thickness(1, 2, 1, 0);
                    break;
                case uc.UserControlStyles.RightUpCorner:
                    // The inner margin exceeds the outer stroke on each side. For example, a
                    // 2-wide right stroke is paired with a right margin of 4, which keeps bd01
                    // inside bd00's lines.
                    this.bd00.BorderThickness = new Thickness(0, 1, 2, 0);
                    this.bd01.Margin = new Thickness(1, 2, 4, 0);
                    break;
                case uc.UserControlStyles.NoCornerCenter:
                    // The centre and side styles drop the top stroke and both corner radii.
                    // RightSide keeps only a 2-wide right stroke.
                    this.bd00.BorderThickness = new Thickness(0, 0, 0, 0);
                    this.bd00.CornerRadius = new CornerRadius(0, 0, 0, 0);
                    this.bd01.CornerRadius = new CornerRadius(0, 0, 0, 0);
                    this.bd01.Margin = new Thickness(1, 0, 1, 0);
                    break;
                case uc.UserControlStyles.RightSide:
                    this.bd00.BorderThickness = new Thickness(0, 0, 2, 0);
                    this.bd00.CornerRadius = new CornerRadius(0, 0, 0, 0);
                    this.bd01.CornerRadius = new CornerRadius(0, 0, 0, 0);
                    this.bd01.Margin = new Thickness(1, 0, 3, 0);
                    break;
                default:
                    break;
            }
            //字体颜色
            switch (FontColor)
            {
                case uc.CellFontColor.White:
                    this.tb01.Foreground = new SolidColorBrush(Colors.White);
                    break;
                case uc.CellFontColor.Green:
                    this.tb01.Foreground = new SolidColorBrush(Color.FromRgb(18, 250, 177));
                    break;
                case uc.CellFontColor.Red:
                    this.tb01.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                // This switch has no Black case, so Black is shown as white at load until
                // BindColor runs.
                default:
                    this.tb01.Foreground = new SolidColorBrush(Colors.White);
                    break;
                 
            }
            BindData();
        }

        public void BindData()
        {
            this.tb01.Text = uText;
            this.backgroundRec.Fill = isWeighing ? new SolidColorBrush(Color.FromRgb(0, 254, 0)) : new SolidColorBrush(Colors.Transparent);

        }
        /// <summary>
        /// Recomputes the fill and foreground from the current isWeighing and FontColor without
        /// touching tb01.Text. Unlisted colours fall back to white.
        /// </summary>
        public void BindColor()
        {
            backgroundRec.Fill = isWeighing ? new SolidColorBrush(Color.FromRgb(0, 254, 0)) : new SolidColorBrush(Colors.Transparent);
            //字体颜色
            switch (FontColor)
            {
                case uc.CellFontColor.White:
                    this.tb01.Foreground = new SolidColorBrush(Colors.White);
                    break;
                case uc.CellFontColor.Green:
                    this.tb01.Foreground = new SolidColorBrush(Color.FromRgb(18, 250, 177));
                    break;
                case uc.CellFontColor.Red:
                    this.tb01.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case uc.CellFontColor.Black:
                    this.tb01.Foreground = new SolidColorBrush(Colors.Black);
                    break;
                default:
                    this.tb01.Foreground = new SolidColorBrush(Colors.White);
                    break;

            }
        }
    }
}
