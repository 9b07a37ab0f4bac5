/*
 * Shows one bucket as a tile: a number cell whose colour reflects weighing and status, a
 * part-number cell, a picture cell and a lock icon. Bound values arrive through dependency
 * properties whose change callbacks call the CLR setters, and those setters recolour the number
 * cell or swap the lock image. Plain string properties such as Bucket_No and Bucket_PN reach the
 * child cells only when the control loads or BindData runs, so they must be set before then. The
 * layout for the tile's place in a grid is chosen from TbStyle on load, and a double click on the
 * picture reports the bucket number as an int.
 */
using AutoScale.UserControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AutoScale.UserControls
{
    public partial class ucBucket : UserControl
    {
        /// <summary>
        /// InitializeComponent creates the named children (BucketNo, BucketPN, BucketPic,
        /// BucketLock, bd00, bd01, tb01) that the setters and the Loaded handler touch, so nothing
        /// may reach them before the constructor runs.
        /// </summary>
        public ucBucket()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Storage for MeteringValue: the CLR property reads and writes this attached "Grade" value
        /// rather than xMeteringValue, so reading MeteringValue returns the last value passed
        /// through its setter.
        /// </summary>
        public static readonly DependencyProperty GradeProperty =
                    DependencyProperty.RegisterAttached("Grade", typeof(bool), typeof(ucBucket),
                        new UIPropertyMetadata(false));
        /// <summary>
        /// Binding target for "MeteringValue"; its change callback forwards the new value to the
        /// CLR setter, which is how a bound true or false reaches isWeighing and recolours the
        /// number cell, and it fires only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty xMeteringValue =
            DependencyProperty.Register("MeteringValue", typeof(bool), typeof(ucBucket),
                new PropertyMetadata(false, (p, args) =>
                {
                    var control = (ucBucket)p;
                    control.MeteringValue = (bool)args.NewValue;
                }));
        public bool MeteringValue
        {
            get => (bool)GetValue(GradeProperty);
            set
            {
                // Stores the value, then applies it; any exception raised while recolouring is
                // caught and ignored, leaving the stored value in place.
                SetValue(GradeProperty, value);
                try
                {
                    isWeighing = value;
                }
                catch (Exception)
                {

                }
            }
        }
        /// <summary>
        /// String dependency property with no change callback and no default, so it is null until
        /// set or bound.
        /// </summary>
        public static readonly DependencyProperty xBucketQtyValue = DependencyProperty.Register("BucketQtyValue", typeof(string), typeof(ucBucket));
        public string BucketQtyValue
        {
            get => (string)GetValue(xBucketQtyValue);
            set => SetValue(xBucketQtyValue, value);
        }


        /// <summary>
        /// Storage for BucketLockStatus, playing the same role that GradeProperty plays for
        /// MeteringValue.
        /// </summary>
        public static readonly DependencyProperty GradeProperty1 =
DependencyProperty.RegisterAttached("Grade1", typeof(bool), typeof(ucBucket),
new UIPropertyMetadata(false));
        /// <summary>
        /// Binding target for "BucketLockStatus"; on change it calls the CLR setter, which stores
        /// into GradeProperty1 and swaps the lock icon.
        /// </summary>
        public static readonly DependencyProperty xBucketLockStatus =
            DependencyProperty.Register("BucketLockStatus", typeof(bool), typeof(ucBucket),
                new PropertyMetadata(false, (p, args) =>
                {
                    var control = (ucBucket)p;
                    control.BucketLockStatus = (bool)args.NewValue;
                }));
        public bool BucketLockStatus
        {
            get => (bool)GetValue(GradeProperty1);
            set
            {
                SetValue(GradeProperty1, value);
                try
                {
                    // A new BitmapImage is built on each call from a relative URI, Lock2.png for
                    // true and Unlock2.png for false; if building it throws, the catch ignores it
                    // and the icon stays as it was.
                    BucketLock.Source = value ? new
    BitmapImage(new Uri(@"../Images/Lock2.png", UriKind.Relative)) : new
    BitmapImage(new Uri(@"../Images/Unlock2.png", UriKind.Relative));
                }
                catch (Exception)
                {

                }
            }
        }
        /// <summary>
        /// Write-only switch: false collapses the lock icon so it takes no layout space, true shows
        /// it.
        /// </summary>
        public bool ShowBucketLock
        {
            set => BucketLock.Visibility = (value) ? Visibility.Visible : Visibility.Collapsed;
        }
        /// <summary>
        /// Copied into the number cell on load, and that cell's text is what the double click
        /// parses.
        /// </summary>
        public string Bucket_No { get; set; }
        public string Bucket_PN { get; set; }
        public string Bucket_ST { get; set; }
        public string Bucket_Img { get; set; }
        /// <summary>
        /// Status colour used whenever the bucket is not weighing; it starts as Default, which
        /// draws the dark grey cell.
        /// </summary>
        uc.BucketsColor _bColor = uc.BucketsColor.Default;
        public uc.BucketsColor BucketStatusColor
        {
            get { return _bColor; }
            set
            {
                _bColor = value;
                // Recolours at once with the current weighing flag, so while weighing a new status
                // stays hidden behind green until weighing ends.
                ChangeBucketColor(_isWeighing);
            }
        }

        /// <summary>
        /// 此斗是否在秤量，如為true則底色會是綠色
        /// </summary>
        bool _isWeighing = false;
        /// <summary>
        /// Write-only; each set recolours immediately, and true overrides any status colour.
        /// </summary>
        public bool isWeighing
        {
            set
            {
                _isWeighing = value;
                ChangeBucketColor(_isWeighing);
            }
        }
        private void ChangeBucketColor(bool b)
        {
            // Weighing maps to Blue, otherwise the status colour is used. Blue draws RGB(0,254,0)
            // with black text, Red draws RGB(254,0,0) with white text, and every other value,
            // Default included, falls to RGB(68,77,86) with white text; BindColor then applies
            // uColor and FontColor to the cell.
            uc.BucketsColor g = b ? uc.BucketsColor.Blue : BucketStatusColor;
            switch (g)
            {
                case uc.BucketsColor.Red:
                    BucketNo.uColor = Color.FromRgb(254, 0, 0);
                    BucketNo.FontColor = uc.CellFontColor.White;
                    break;
                case uc.BucketsColor.Blue:
                    BucketNo.uColor = Color.FromRgb(0, 254, 0);
                    BucketNo.FontColor = uc.CellFontColor.Black;
                    break;
                default:
                    BucketNo.uColor = Color.FromRgb(68, 77, 86);
                    BucketNo.FontColor = uc.CellFontColor.White;
                    break;
            }
            BucketNo.BindColor();
        }
        public uc.UserControlStyles TbStyle { get; set; }
        /// <summary>
        /// Runs once the control is in the tree, so the named children and the properties set in
        /// XAML are available. The Right* styles give bd00 a 2-pixel right border and widen bd01's
        /// right margin to 3, while the others remove bd00's border; a TbStyle matching no case
        /// leaves the XAML layout untouched.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            switch (TbStyle)
            {
                case uc.UserControlStyles.UpSide:
                    BucketNo.ucStyle = uc.UserControlStyles.NoCorner;
                    this.BucketPN.ucStyle = uc.UserControlStyles.NoCorner;
                    bd00.BorderThickness = new Thickness(0, 0, 0, 0);
                    bd01.Margin = new Thickness(1, 0, 1, 0);
                    BucketPic.ucStyle = uc.UserControlStyles.NoCornerCenter;
                    break;

                case uc.UserControlStyles.DownSide:
                    BucketNo.ucStyle = uc.UserControlStyles.NoCornerCenter;
                    this.BucketPN.ucStyle = uc.UserControlStyles.NoCorner;
                    bd00.BorderThickness = new Thickness(0, 0, 0, 0);
                    bd01.Margin = new Thickness(1, 0, 1, 0);
                    BucketPic.ucStyle = uc.UserControlStyles.NoCorner;
                    break;

                case uc.UserControlStyles.BothSide:
                    BucketNo.ucStyle = uc.UserControlStyles.NoCorner;
                    this.BucketPN.ucStyle = uc.UserControlStyles.NoCorner;
                    bd00.BorderThickness = new Thickness(0, 0, 0, 0);
                    bd01.Margin = new Thickness(1, 0, 1, 0);
                    BucketPic.ucStyle = uc.UserControlStyles.NoCorner;
                    break;

                case uc.UserControlStyles.RightUpCorner:
                    BucketNo.ucStyle = uc.UserControlStyles.RightUpCorner;
                    this.BucketPN.ucStyle = uc.UserControlStyles.RightSide;
                    bd00.BorderThickness = new Thickness(0, 0, 2, 0);
                    bd01.Margin = new Thickness(1, 0, 3, 0);
                    BucketPic.ucStyle = uc.UserControlStyles.RightSide;
                    break;
                case uc.UserControlStyles.RightDownCorner:
                    BucketNo.ucStyle = uc.UserControlStyles.RightSide;
                    this.BucketPN.ucStyle = uc.UserControlStyles.RightSide;
                    bd00.BorderThickness = new Thickness(0, 0, 2, 0);
                    bd01.Margin = new Thickness(1, 0, 3, 0);
                    BucketPic.ucStyle = uc.UserControlStyles.RightDownCorner;
                    break;
                case uc.UserControlStyles.RightBothCorner:
                    BucketNo.ucStyle = uc.UserControlStyles.RightUpCorner;
                    this.BucketPN.ucStyle = uc.UserControlStyles.RightSide;
                    bd00.BorderThickness = new Thickness(0, 0, 2, 0);
                    bd01.Margin = new Thickness(1, 0, 3, 0);
                    BucketPic.ucStyle = uc.UserControlStyles.RightDownCorner;
                    break;
            }
            tb01.Foreground = new SolidColorBrush(Color.FromRgb(18, 250, 177));
            // Bucket_No is copied only here, not in BindData, so a later change to it does not
            // show through BindData.
            BucketNo.uText = Bucket_No;
            // Applies any MeteringValue or status colour that was set before load.
            ChangeBucketColor(_isWeighing);
            BindData();
        }
        /// <summary>
        /// Pushes Bucket_PN and Bucket_Img into their cells and refreshes all three cells; call it
        /// again after changing those properties.
        /// </summary>
        public void BindData()
        {
            BucketNo.BindData();
            BucketPN.uText = Bucket_PN;
            BucketPN.BindData();
            BucketPic.Img = Bucket_Img;
            BucketPic.bindData();
        }
        //Bucket Double Click
        public delegate void ParamEventArgs(int BucketNo);
        /// <summary>
        /// Raised with the bucket number parsed from the number cell's text.
        /// </summary>
        public event ParamEventArgs BucketDoubleClick;
        private void BucketPic_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A null or blank number means the tile holds no bucket, so the double click is
            // ignored.
            if (String.IsNullOrWhiteSpace(BucketNo.uText))
                return;

            // int.Parse needs plain integer text: "7" raises the event with 7, while text such as
            // "7A" throws a FormatException out of this handler.
            int bk = int.Parse(BucketNo.uText);
            BucketDoubleClick?.Invoke(bk);
        }
    }
}
