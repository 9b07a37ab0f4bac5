namespace AutoScale.UserControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// ucRealTimeWeighingHead.xaml 的交互逻辑
    /// The row titles beside the ucRealTimeWeighing columns: set value, real-time value.
    /// </summary>
    public partial class ucRealTimeWeighingHead : UserControl
    {
        public ucRealTimeWeighingHead()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            RH0.uColor = Color.FromRgb(68, 77, 86);
            RH0.ucStyle = uc.UserControlStyles.LeftUpCorner;
            RH1.uColor = Color.FromRgb(43, 52, 61);
            RH1.ucStyle = uc.UserControlStyles.LeftDownCorner;
            BindResource();
        }

        /// <summary>Reads the titles from the loaded language dictionary again.</summary>
        public void BindResource()
        {
            RH0.uText = Application.Current.FindResource("SettingValue").ToString();
            RH1.uText = Application.Current.FindResource("RealTimeValue").ToString();
        }
    }
}
