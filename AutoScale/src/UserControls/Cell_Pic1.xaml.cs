/*
 * A picture-style cell whose bd00 and bd01 edges, corner rounding and margins are set at load from
 * ucStyle. Its text is handled separately: bindData always writes the fixed string "0" into tb01.
 * Each instance also creates two bitmaps from relative pack URIs into the AutoScale assembly's
 * Images folder. The style has to be assigned before the control loads, because it is read nowhere
 * else.
 */
namespace AutoScale.UserControls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Cell_Pic1.xaml 的交互逻辑
    /// </summary>
    public partial class Cell_Pic1 : UserControl
    {
        /// <summary>
        /// Field initialisers run at construction, so every instance builds its own BitmapImage
        /// objects.
        /// </summary>
        private BitmapImage HelixBucketImageSource = new BitmapImage(new Uri("/AutoScale;component/Images/Helix.png", UriKind.Relative));
        private BitmapImage PulleyBucketImageSource = new BitmapImage(new Uri("/AutoScale;component/Images/Pulley.png", UriKind.Relative));

        public Cell_Pic1()
        {
            this.InitializeComponent();
        }

        public uc.UserControlStyles ucStyle { get; set; }

        public string Img { get; set; }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // NoCorner and RightDownCorner put a 2-unit bottom line with 3-unit rounded bottom
            // corners on bd00 and give bd01 a bottom margin of 4. NoCornerCenter and RightSide
            // move the 2-unit bottom line onto bd01 and square all corners. Any other style keeps
            // the markup's values.
            switch (this.ucStyle)
            {
                case uc.UserControlStyles.NoCorner:
                    this.bd00.BorderThickness = new Thickness(0, 0, 0, 2);
                    this.bd00.CornerRadius = new CornerRadius(0, 0, 3, 3);
                    this.bd01.BorderThickness = new Thickness(0, 0, 0, 0);
                    this.bd01.CornerRadius = new CornerRadius(0, 0, 3, 3);
                    this.bd01.Margin = new Thickness(1, 0, 1, 4);
                    break;
                case uc.UserControlStyles.RightDownCorner:
                    this.bd00.BorderThickness = new Thickness(0, 0, 2, 2);
                    this.bd00.CornerRadius = new CornerRadius(0, 0, 3, 3);
                    this.bd01.BorderThickness = new Thickness(0, 0, 0, 0);
                    this.bd01.CornerRadius = new CornerRadius(0, 0, 3, 3);
                    // Here the right margin is 3 instead of NoCorner's 1, matching the extra
                    // 2-unit right edge drawn on bd00.
                    this.bd01.Margin = new Thickness(1, 0, 3, 4);
                    break;
                case uc.UserControlStyles.NoCornerCenter:
                    this.bd00.BorderThickness = new Thickness(0, 0, 0, 0);
                    this.bd00.CornerRadius = new CornerRadius(0, 0, 0, 0);
                    this.bd01.BorderThickness = new Thickness(0, 0, 0, 2);
                    this.bd01.CornerRadius = new CornerRadius(0, 0, 0, 0);
                    this.bd01.Margin = new Thickness(1, 0, 1, 0);
                    break;
                case uc.UserControlStyles.RightSide:
                    this.bd00.BorderThickness = new Thickness(0, 0, 2, 0);
                    this.bd00.CornerRadius = new CornerRadius(0, 0, 0, 0);
                    this.bd01.BorderThickness = new Thickness(0, 0, 0, 2);
                    this.bd01.CornerRadius = new CornerRadius(0, 0, 0, 0);
                    // RightSide keeps a 2-unit right edge on bd00 and gives bd01 a right margin of
                    // 3 to clear it.
                    this.bd01.Margin = new Thickness(1, 0, 3, 0);
                    break;
            }
        }

        /// <summary>
        /// Reads no property, so the displayed text is "0" whatever Img or ucStyle hold.
        /// </summary>
        public void bindData()
        {
            this.tb01.Text = "0";
        }
    }
}
