/*
 * A WPF column header cell whose border shape, caption and colours come from plain properties that
 * the caller sets before the control loads. On load, the border layout is chosen from ucStyle and
 * the text colour from FontColor. BindData then copies uText and uColor onto the text block and
 * the inner border. These properties don't notify the UI when they change, so later changes show
 * only after the caller runs BindData or BindColor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AutoScale.UserControls
{
    public partial class ColumnHead1 : UserControl
    {
        public int State
        {
            get { return (int)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }
        public uc.UserControlStyles ucStyle { get; set; }
        public string uText { get; set; }
        public Color uColor { get; set; }
        public uc.CellFontColor FontColor { get; set; }

        /// <summary>
        /// Registered through RegisterAttached and read back through the State wrapper; its value
        /// defaults to 0.
        /// </summary>
        public static readonly DependencyProperty StateProperty = DependencyProperty.RegisterAttached(
            "State", typeof(int), typeof(ColumnHead1), new PropertyMetadata(default(int)));

        public ColumnHead1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Any ucStyle value that has no case here keeps the borders defined in the markup.
        /// </summary>
        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            switch (ucStyle)
            {
                case uc.UserControlStyles.NoCorner:
                    // Only the top border shows. The inner border's top margin of 2 keeps its fill
                    // one unit inside that 1-wide line.
                    bd00.BorderThickness = new Thickness(0, 1, 0, 0);
                    bd01.Margin = new Thickness(1, 2, 1, 0);
                    break;
                case uc.UserControlStyles.RightUpCorner:
                    // The right margin of 4 clears the 2-wide right border, so the fill stays
                    // inside it.
                    bd00.BorderThickness = new Thickness(0, 1, 2, 0);
                    bd01.Margin = new Thickness(1, 2, 4, 0);
                    break;
                case uc.UserControlStyles.NoCornerCenter:
                    bd00.BorderThickness = new Thickness(0, 0, 0, 0);
                    bd00.CornerRadius = new CornerRadius(0, 0, 0, 0);
                    bd01.CornerRadius = new CornerRadius(0, 0, 0, 0);
                    bd01.Margin = new Thickness(1, 0, 1, 0);
                    break;
                case uc.UserControlStyles.RightSide:
                    bd00.BorderThickness = new Thickness(0, 0, 2, 0);
                    bd00.CornerRadius = new CornerRadius(0, 0, 0, 0);
                    bd01.CornerRadius = new CornerRadius(0, 0, 0, 0);
                    bd01.Margin = new Thickness(1, 0, 3, 0);
                    break;
            }

            // This switch has no Black case, so Black gets the default white at load. BindColor
            // does map Black to black.
            switch (FontColor)
            {
                case uc.CellFontColor.White:
                    tb01.Foreground = new SolidColorBrush(Colors.White);
                    break;
                case uc.CellFontColor.Green:
                    tb01.Foreground = new SolidColorBrush(Color.FromRgb(18, 250, 177));
                    break;
                case uc.CellFontColor.Red:
                    tb01.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                default:
                    tb01.Foreground = new SolidColorBrush(Colors.White);
                    break;
            }

            BindData();

        }

        /// <summary>
        /// A new brush is built on each call. The text colour is left unchanged.
        /// </summary>
        public void BindData()
        {
            tb01.Text = uText;
            bd01.Background = new SolidColorBrush(uColor);
        }

        /// <summary>
        /// Refreshes the background and text colour but not the caption, for use after uColor or
        /// FontColor change at runtime.
        /// </summary>
        public void BindColor()
        {
            bd01.Background = new SolidColorBrush(uColor);
            switch (FontColor)
            {
                case uc.CellFontColor.White:
                    tb01.Foreground = new SolidColorBrush(Colors.White);
                    break;
                case uc.CellFontColor.Green:
                    tb01.Foreground = new SolidColorBrush(Color.FromRgb(18, 250, 177));
                    break;
                case uc.CellFontColor.Red:
                    tb01.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                case uc.CellFontColor.Black:
                    tb01.Foreground = new SolidColorBrush(Colors.Black);
                    break;
                default:
                    tb01.Foreground = new SolidColorBrush(Colors.White);
                    break;
            }
        }
    }
}
