namespace AutoScale.UserControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// ucWorkingOrderHead.xaml 的交互逻辑
    /// The row titles beside the ucWorkingOrder columns: work order, batch, set total, actual total.
    /// </summary>
    public partial class ucWorkingOrderHead : UserControl
    {
        public ucWorkingOrderHead()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            RH0.uColor = Color.FromRgb(68, 77, 86);
            RH0.ucStyle = uc.UserControlStyles.LeftUpCorner;
            RH1.uColor = RH2.uColor = RH3.uColor = Color.FromRgb(43, 52, 61);
            RH1.ucStyle = RH2.ucStyle = uc.UserControlStyles.NoCorner;
            RH3.ucStyle = uc.UserControlStyles.LeftDownCorner;
            BindResource();
        }

        /// <summary>Reads the titles from the loaded language dictionary again.</summary>
        public void BindResource()
        {
            RH0.uText = Application.Current.FindResource("WorkOrder").ToString();
            RH1.uText = Application.Current.FindResource("ExecutingBatch").ToString();
            RH2.uText = Application.Current.FindResource("SettingTotalValue").ToString();
            RH3.uText = Application.Current.FindResource("ActualTotalValue").ToString();
        }
    }
}
