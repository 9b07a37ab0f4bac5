/*
 * A row header whose left-hand border and corner rounding are set at load from ucStyle, and whose
 * bd01 background is filled from uColor. Unlike the other cells, assigning uText pushes the text
 * straight into tb01 through bindText, so no separate bind call is needed. The constructor runs
 * InitializeComponent first, so tb01 exists by the time any caller can set uText.
 */
namespace AutoScale.UserControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// RowHead1.xaml 的交互逻辑
    /// </summary>
    public partial class RowHead1 : UserControl
    {
        private string utext= string.Empty;

        public RowHead1()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Read only at load. If it is never set, the alpha of default(Color) is 0 and the
        /// background is transparent.
        /// </summary>
        public Color uColor { get; set; }

        public uc.UserControlStyles ucStyle { get; set; }

        public string uText
        {
            get { return this.utext; }
            set
            {
                // The value is stored first because bindText reads it back through the getter.
                this.utext = value;
                this.bindText();
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // NoCorner draws a 2-unit left edge on bd00 and a 2-unit bottom line on bd01, with
            // bd01's left margin at 3 (the 2-unit edge plus 1). LeftUpCorner adds a 1-unit top
            // edge, rounds the top corners by 3 and lowers bd01 by 2. LeftDownCorner moves the
            // bottom line onto bd00, rounds the bottom corners and lifts bd01 by 4.
            switch (this.ucStyle)
            {
                case uc.UserControlStyles.NoCorner:
                    this.bd00.BorderThickness = new Thickness(2, 0, 0, 0);
                    this.bd00.CornerRadius = new CornerRadius(0, 0, 0, 0);
                    this.bd01.BorderThickness = new Thickness(0, 0, 0, 2);
                    this.bd01.CornerRadius = new CornerRadius(0, 0, 0, 0);
                    this.bd01.Margin = new Thickness(3, 0, 1, 0);
                    break;
                case uc.UserControlStyles.LeftUpCorner:
                    this.bd00.BorderThickness = new Thickness(2, 1, 0, 0);
                    this.bd00.CornerRadius = new CornerRadius(3, 3, 0, 0);
                    this.bd01.BorderThickness = new Thickness(0, 0, 0, 2);
                    this.bd01.CornerRadius = new CornerRadius(3, 3, 0, 0);
                    this.bd01.Margin = new Thickness(3, 2, 1, 0);
                    break;
                case uc.UserControlStyles.LeftDownCorner:
                    this.bd00.BorderThickness = new Thickness(2, 0, 0, 2);
                    this.bd00.CornerRadius = new CornerRadius(0, 0, 3, 3);
                    this.bd01.BorderThickness = new Thickness(0, 0, 0, 0);
                    this.bd01.CornerRadius = new CornerRadius(0, 0, 3, 3);
                    this.bd01.Margin = new Thickness(3, 0, 1, 4);
                    break;
            }

            // Applied for every style, including ones the switch skips.
            this.bd01.Background = new SolidColorBrush(this.uColor);
        }

        private void bindText()
        {
            this.tb01.Text = this.uText;
            // The width is reset to 150 on every assignment, replacing any width set earlier.
            this.tb01.Width = 150;
        }
    }
}
