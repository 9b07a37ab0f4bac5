/*
 * Fills a five-cell table header (RH0 to RH4) with localized captions, background colors and
 * corner styles chosen by TbStyle. When the control loads, one switch branch gives each cell a
 * caption from the application resource dictionary, a color and a corner style, so stacked header
 * rows can carry corner shapes only at their outer ends. The two ShowPartName styles caption the
 * second cell from "MaterialName" instead of "MaterialCode". BindResource later re-reads only the
 * captions and leaves colors and corners as the load handler set them. TbStyle is a plain
 * property, so it has to be set before the control loads to shape the cells.
 */
namespace AutoScale.UserControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// ucBucketHead.xaml 的交互逻辑
    /// </summary>
    public partial class ucBucketHead : UserControl
    {
        /// <summary>
        /// Read by the Loaded handler and by BindResource and not watched for changes; setting it
        /// after load only changes which caption BindResource picks for RH1.
        /// </summary>
        public uc.UserControlStyles TbStyle { get; set; }

        public ucBucketHead()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs each time the control enters the visual tree. FindResource throws when a key is
        /// missing from the application resources, so every key used here must exist in the loaded
        /// dictionaries.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Five styles are handled; any other value, NoCorner included, leaves all five cells
            // as declared in XAML.
            switch (TbStyle)
            {
                // Top header row: only RH0 takes the LeftUpCorner style, and it is painted RGB
                // 68,77,86, lighter than the 43,52,61 used for the other four cells.
                case uc.UserControlStyles.LeftUpCorner:
                    RH0.uText = Application.Current.FindResource("TankNo").ToString();
                    RH0.uColor = System.Windows.Media.Color.FromRgb(68, 77, 86);
                    RH0.ucStyle = uc.UserControlStyles.LeftUpCorner;

                    RH1.uText = Application.Current.FindResource("MaterialCode").ToString();
                    RH1.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH1.ucStyle = uc.UserControlStyles.NoCorner;

                    RH2.uText = Application.Current.FindResource("MaterialStorage").ToString();
                    RH2.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH2.ucStyle = uc.UserControlStyles.NoCorner;

                    RH3.uText = Application.Current.FindResource("Set/RealTime").ToString();
                    RH3.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH3.ucStyle = uc.UserControlStyles.NoCorner;

                    RH4.uText = Application.Current.FindResource("WeighingTime").ToString();
                    RH4.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH4.ucStyle = uc.UserControlStyles.NoCorner;
                    break;

                // Same layout as LeftUpCorner, except that the second cell shows the material name
                // instead of its code.
                case uc.UserControlStyles.LeftUpCornerShowPartName:
                    RH0.uText = Application.Current.FindResource("TankNo").ToString();
                    RH0.uColor = System.Windows.Media.Color.FromRgb(68, 77, 86);
                    RH0.ucStyle = uc.UserControlStyles.LeftUpCorner;

                    RH1.uText = Application.Current.FindResource("MaterialName").ToString();
                    RH1.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH1.ucStyle = uc.UserControlStyles.NoCorner;

                    RH2.uText = Application.Current.FindResource("MaterialStorage").ToString();
                    RH2.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH2.ucStyle = uc.UserControlStyles.NoCorner;

                    RH3.uText = Application.Current.FindResource("Set/RealTime").ToString();
                    RH3.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH3.ucStyle = uc.UserControlStyles.NoCorner;

                    RH4.uText = Application.Current.FindResource("WeighingTime").ToString();
                    RH4.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH4.ucStyle = uc.UserControlStyles.NoCorner;
                    break;

                // Bottom header row: RH0 stays NoCorner and the last cell, RH4, takes the
                // LeftDownCorner style.
                case uc.UserControlStyles.LeftDownCorner:
                    RH0.uText = Application.Current.FindResource("TankNo").ToString();
                    RH0.uColor = System.Windows.Media.Color.FromRgb(68, 77, 86);
                    RH0.ucStyle = uc.UserControlStyles.NoCorner;

                    RH1.uText = Application.Current.FindResource("MaterialCode").ToString();
                    RH1.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH1.ucStyle = uc.UserControlStyles.NoCorner;

                    RH2.uText = Application.Current.FindResource("MaterialStorage").ToString();
                    RH2.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH2.ucStyle = uc.UserControlStyles.NoCorner;

                    RH3.uText = Application.Current.FindResource("Set/RealTime").ToString();
                    RH3.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH3.ucStyle = uc.UserControlStyles.NoCorner;

                    RH4.uText = Application.Current.FindResource("WeighingTime").ToString();
                    RH4.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH4.ucStyle = uc.UserControlStyles.LeftDownCorner;
                    break;

                // Bottom-row layout with the material-name caption in the second cell.
                case uc.UserControlStyles.LeftDownCornerShowPartName:
                    RH0.uText = Application.Current.FindResource("TankNo").ToString();
                    RH0.uColor = System.Windows.Media.Color.FromRgb(68, 77, 86);
                    RH0.ucStyle = uc.UserControlStyles.NoCorner;

                    RH1.uText = Application.Current.FindResource("MaterialName").ToString();
                    RH1.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH1.ucStyle = uc.UserControlStyles.NoCorner;

                    RH2.uText = Application.Current.FindResource("MaterialStorage").ToString();
                    RH2.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH2.ucStyle = uc.UserControlStyles.NoCorner;

                    RH3.uText = Application.Current.FindResource("Set/RealTime").ToString();
                    RH3.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH3.ucStyle = uc.UserControlStyles.NoCorner;

                    RH4.uText = Application.Current.FindResource("WeighingTime").ToString();
                    RH4.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH4.ucStyle = uc.UserControlStyles.LeftDownCorner;
                    break;

                // A lone header: RH0 takes LeftUpCorner and RH4 takes LeftDownCorner, so one row
                // carries both corner styles.
                case uc.UserControlStyles.LeftSide:
                    RH0.uText = Application.Current.FindResource("TankNo").ToString();
                    RH0.uColor = System.Windows.Media.Color.FromRgb(68, 77, 86);
                    RH0.ucStyle = uc.UserControlStyles.LeftUpCorner;

                    RH1.uText = Application.Current.FindResource("MaterialCode").ToString();
                    RH1.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH1.ucStyle = uc.UserControlStyles.NoCorner;

                    RH2.uText = Application.Current.FindResource("MaterialStorage").ToString();
                    RH2.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH2.ucStyle = uc.UserControlStyles.NoCorner;

                    RH3.uText = Application.Current.FindResource("Set/RealTime").ToString();
                    RH3.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH3.ucStyle = uc.UserControlStyles.NoCorner;

                    RH4.uText = Application.Current.FindResource("WeighingTime").ToString();
                    RH4.uColor = System.Windows.Media.Color.FromRgb(43, 52, 61);
                    RH4.ucStyle = uc.UserControlStyles.LeftDownCorner;
                    break;


                default:
                    break;
            }
        }
        /// <summary>
        /// Reloads the five captions from the current application resources so they can follow a
        /// change of resource dictionary. Colors and corner styles are not touched.
        /// </summary>
        public void BindResource()
        {
            RH0.uText = Application.Current.FindResource("TankNo").ToString();
            // Matches the switch in the Loaded handler: both ShowPartName styles take
            // "MaterialName", and every other style gets "MaterialCode", including styles the
            // switch ignores.
            if (TbStyle == uc.UserControlStyles.LeftDownCornerShowPartName || TbStyle == uc.UserControlStyles.LeftUpCornerShowPartName)
                RH1.uText = Application.Current.FindResource("MaterialName").ToString();
            else
                RH1.uText = Application.Current.FindResource("MaterialCode").ToString();
            RH2.uText = Application.Current.FindResource("MaterialStorage").ToString();
            RH3.uText = Application.Current.FindResource("Set/RealTime").ToString();
            RH4.uText = Application.Current.FindResource("WeighingTime").ToString();
        }
    }
}
