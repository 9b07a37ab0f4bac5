/*
 * Shows one row of a two-column error-barcode list, with a sequence number in tb01 and the barcode
 * in tb02. Each column is an outer border (bd11, bd21) wrapping an inner border (bd12, bd22).
 * TbStyle decides whether the row is drawn as the top, a middle or the bottom of the stacked list.
 * On load the borders are styled first, and then BindData copies the two string properties into
 * the text elements. The properties raise no change notifications, so BindData has to be called
 * again after they change.
 */
namespace AutoScale.UserControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// ucErrorBarcode.xaml 的交互逻辑
    /// </summary>
    public partial class ucErrorBarcode : UserControl
    {
        /// <summary>
        /// Shown in the first column; ErrorBarcode fills the second.
        /// </summary>
        public string ErrorBarcodeNo { get; set; }

        public string ErrorBarcode { get; set; }

        /// <summary>
        /// Row position: UpSide, NoCornerCenter or DownSide. Any other value keeps the border
        /// settings from XAML.
        /// </summary>
        public uc.UserControlStyles TbStyle { get; set; }

        public ucErrorBarcode()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            switch (TbStyle)
            {
                // Top row: the outer borders draw side edges 2 thick and a top edge 1 thick with
                // 3-unit top corners. The inner panels sit 3 units in from the outer side and 2
                // down, on the lighter 68,77,86 background, and their 2-unit bottom edge separates
                // them from the next row.
                case uc.UserControlStyles.UpSide:
                    bd11.BorderThickness = new Thickness(2, 1, 0, 0);
                    bd11.CornerRadius = new CornerRadius(3, 0, 0, 0);
                    bd12.BorderThickness = new Thickness(0, 0, 0, 2);
                    bd12.CornerRadius = new CornerRadius(3, 0, 0, 0);
                    bd12.Margin = new Thickness(3, 2, 0, 0);
                    bd12.Background = new SolidColorBrush(Color.FromRgb(68, 77, 86));

                    bd21.BorderThickness = new Thickness(0, 1, 2, 0);
                    bd21.CornerRadius = new CornerRadius(0, 3, 0, 0);
                    bd22.BorderThickness = new Thickness(0, 0, 0, 2);
                    bd22.CornerRadius = new CornerRadius(0, 3, 0, 0);
                    bd22.Margin = new Thickness(1, 2, 3, 0);
                    bd22.Background = new SolidColorBrush(Color.FromRgb(68, 77, 86));
                    break;

                // Middle row: the outer borders have no corners and no top or bottom edge. The
                // inner panels get a 1-unit top padding and the darker 28,35,41 background. UpSide
                // and DownSide set no Padding, so those rows keep whatever the XAML declares.
                case uc.UserControlStyles.NoCornerCenter:
                    bd11.BorderThickness = new Thickness(2, 0, 0, 0);
                    bd11.CornerRadius = new CornerRadius(0, 0, 0, 0);
                    bd12.BorderThickness = new Thickness(0, 0, 0, 2);
                    bd12.CornerRadius = new CornerRadius(0, 0, 0, 0);
                    bd12.Margin = new Thickness(3, 0, 0, 0);
                    bd12.Padding = new Thickness(0, 1, 0, 0);
                    bd12.Background = new SolidColorBrush(Color.FromRgb(28, 35, 41));

                    bd21.BorderThickness = new Thickness(0, 0, 2, 0);
                    bd21.CornerRadius = new CornerRadius(0, 0, 0, 0);
                    bd22.BorderThickness = new Thickness(0, 0, 0, 2);
                    bd22.CornerRadius = new CornerRadius(0, 0, 0, 0);
                    bd22.Margin = new Thickness(1, 0, 3, 0);
                    bd22.Padding = new Thickness(0, 1, 0, 0);
                    bd22.Background = new SolidColorBrush(Color.FromRgb(28, 35, 41));
                    break;

                // Bottom row: the outer borders close the row with a 2-unit bottom edge and 3-unit
                // lower corners. The inner panels drop their bottom edge and sit 3 units above the
                // outer bottom.
                case uc.UserControlStyles.DownSide:
                    bd11.BorderThickness = new Thickness(2, 0, 0, 2);
                    bd11.CornerRadius = new CornerRadius(0, 0, 0, 3);
                    bd12.BorderThickness = new Thickness(0, 0, 0, 0);
                    bd12.CornerRadius = new CornerRadius(0, 0, 0, 3);
                    bd12.Margin = new Thickness(3, 0, 0, 3);
                    bd12.Background = new SolidColorBrush(Color.FromRgb(68, 77, 86));

                    bd21.BorderThickness = new Thickness(0, 0, 2, 2);
                    bd21.CornerRadius = new CornerRadius(0, 0, 3, 0);
                    bd22.BorderThickness = new Thickness(0, 0, 0, 0);
                    bd22.CornerRadius = new CornerRadius(0, 0, 3, 0);
                    bd22.Margin = new Thickness(1, 0, 3, 3);
                    bd22.Background = new SolidColorBrush(Color.FromRgb(68, 77, 86));
                    break;

            }

            // Runs after styling for every TbStyle, including the values the switch ignores.
            BindData();
        }

        /// <summary>
        /// Public so callers can refresh the two texts after changing ErrorBarcodeNo or
        /// ErrorBarcode.
        /// </summary>
        public void BindData()
        {
            tb01.Text = ErrorBarcodeNo;
            tb02.Text = ErrorBarcode;
        }
    }
}
