/*
 * A coloured text cell: at load it sets the bd00 and bd01 layout from ucStyle, the tb01 text
 * colour from FontColor and the bd01 background from uColor, then copies uText into tb01. All four
 * properties are read only at load time. A later text change needs an explicit BindData call, and
 * style or colour changes take effect only when the load handler runs again.
 */
namespace AutoScale.UserControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Cell3.xaml 的交互逻辑
    /// </summary>
    public partial class Cell3 : UserControl
    {
        private string utext = string.Empty;
        public Cell3()
        {
            this.InitializeComponent();
        }

        public uc.UserControlStyles ucStyle { get; set; }

        public string uText
        {
            get { return this.utext; }
            set { this.utext = value; }
        }

        /// <summary>
        /// If this is never set it stays default(Color), whose alpha is 0, so bd01's background
        /// comes out transparent.
        /// </summary>
        public Color uColor { get; set; }

        public uc.CellFontColor FontColor { get; set; }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // NoCorner clears bd00's edges and leaves bd01 a 1-unit side margin. RightSide adds a
            // 2-unit right edge and raises bd01's right margin to 3. Other styles keep the
            // markup's layout.
            switch (this.ucStyle)
            {
                case uc.UserControlStyles.NoCorner:
                    this.bd00.BorderThickness = new Thickness(0, 0, 0, 0);
                    this.bd01.Margin = new Thickness(1, 0, 1, 0);
                    break;
                case uc.UserControlStyles.RightSide:
                    this.bd00.BorderThickness = new Thickness(0, 0, 2, 0);
                    this.bd01.Margin = new Thickness(1, 0, 3, 0);
                    break;
            }

            switch (this.FontColor)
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
                // Unlisted values give white text.
                default:
                    this.tb01.Foreground = new SolidColorBrush(Colors.White);
                    break;
            }

            // The brush is rebuilt on every load from whatever uColor holds at that moment.
            this.bd01.Background = new SolidColorBrush(this.uColor);

            this.BindData();
        }

        public void BindData()
        {
            // Updates the text only and does not reapply style or colours.
            this.tb01.Text = this.uText;
        }
    }
}
