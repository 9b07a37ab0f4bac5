/*
 * A text cell whose border layout and text colour are chosen from two enum properties when it
 * loads, after which the stored text is copied into tb01. Callers set ucStyle, FontColor and uText
 * before the control loads. A later change to uText reaches the screen only through an explicit
 * BindData call.
 */
namespace AutoScale.UserControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Cell1.xaml 的交互逻辑
    /// </summary>
    public partial class Cell1 : UserControl
    {
        /// <summary>
        /// Backing store for uText. Its setter never touches tb01, so the display keeps the old
        /// text until BindData runs.
        /// </summary>
        private string utext = string.Empty;

        public Cell1()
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
            // Only NoCorner and RightSide change the layout; any other style keeps the edges and
            // margins defined in markup.
            switch (this.ucStyle)
            {
                case uc.UserControlStyles.NoCorner:
                    this.bd00.BorderThickness = new Thickness(0, 0, 0, 0);
                    this.bd01.Margin = new Thickness(1, 0, 1, 0);
                    break;
                case uc.UserControlStyles.RightSide:
                    // RightSide draws a 2-unit right edge on bd00 and widens bd01's right margin
                    // from 1 to 3, which leaves room for that edge.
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
                // Any value not listed falls back to white, the same result as White.
                default:
                    this.tb01.Foreground = new SolidColorBrush(Colors.White);
                    break;
            }

            this.BindData();
        }

        public void BindData()
        {
            // Copies the text only; style and colour stay as the last load left them.
            this.tb01.Text = this.uText;
        }
    }
}
