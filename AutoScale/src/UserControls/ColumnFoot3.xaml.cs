/*
 * A column footer cell: at load it draws the bottom edge (and, for one style, the right edge) from
 * ucStyle, picks the tb01 text colour from FontColor, and then copies uText into tb01. The
 * properties are read only during load. Text set afterwards needs a BindData call to show.
 */
namespace AutoScale.UserControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// ColumnFoot3.xaml 的交互逻辑
    /// </summary>
    public partial class ColumnFoot3 : UserControl
    {
        /// <summary>
        /// Kept apart from tb01 until BindData copies it across, so assigning uText alone changes
        /// nothing on screen.
        /// </summary>
        private string utext= string.Empty;

        public ColumnFoot3()
        {
            this.InitializeComponent();
        }

        public uc.UserControlStyles ucStyle { get; set; }

        public string uText
        {
            get { return this.utext; }
            set { this.utext = value; }
        }

        public uc.CellFontColor FontColor { get; set; }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            switch (this.ucStyle)
            {
                // NoCorner draws only a 2-unit bottom edge on bd00 and keeps bd01 4 units above
                // it. RightDownCorner adds a 2-unit right edge and raises bd01's right margin from
                // 1 to 3. Other styles keep the markup's layout.
                case uc.UserControlStyles.NoCorner:
                    this.bd00.BorderThickness = new Thickness(0, 0, 0, 2);
                    this.bd01.Margin = new Thickness(1, 0, 1, 4);
                    break;
                case uc.UserControlStyles.RightDownCorner:
                    this.bd00.BorderThickness = new Thickness(0, 0, 2, 2);
                    this.bd01.Margin = new Thickness(1, 0, 3, 4);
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

            this.BindData();
        }

        public void BindData()
        {
            // Copies the stored text only; colours and edges are left as they are.
            this.tb01.Text = this.uText;
        }
    }
}
