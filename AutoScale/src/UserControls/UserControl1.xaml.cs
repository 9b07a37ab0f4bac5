/*
 * Displays one bucket as a cell made of a number tile (BucketNo), a part tile (BucketPN) and a
 * picture (BucketPic). The number tile is coloured by weighing and material status, and a lock
 * icon can be shown. Values bound in XAML arrive through the registered MeteringValue and
 * BucketLockStatus properties, whose change callbacks forward them to CLR setters that update the
 * child controls. Bucket_No, Bucket_PN, Bucket_Img and TbStyle are plain properties read when the
 * control loads, so they must be set before Loaded fires. Double-clicking the picture raises
 * BucketDoubleClick with the bucket number parsed from the number tile.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace AutoScale.UserControls
{
    /// <summary>
    /// ucSBucket.xaml 的交互逻辑
    /// </summary>
    public partial class ucSBucket : UserControl
    {
        /// <summary>
        /// Written by the BucketLockStatus setter: 0 while locked, 1 while unlocked, and 0 by
        /// default.
        /// </summary>
        public int OpenBucketState
        {
            get { return (int)GetValue(OpenBucketStateProperty); }
            set { SetValue(OpenBucketStateProperty, value); }
        }
        public static readonly DependencyProperty OpenBucketStateProperty =
             DependencyProperty.RegisterAttached("OpenBucketState", typeof(int), typeof(ucSBucket), new PropertyMetadata(0));

        /// <summary>
        /// Mirrors the number tile state chosen in ChangeBucketColor: 0 for the grey default, 1 for
        /// the weighing case and 2 for red.
        /// </summary>
        public int LackMaterialState
        {
            get { return (int)GetValue(LackMaterialStateProperty); }
            set { SetValue(LackMaterialStateProperty, value); }
        }
        public static readonly DependencyProperty LackMaterialStateProperty =
            DependencyProperty.RegisterAttached("LackMaterialState", typeof(int), typeof(ucSBucket), new PropertyMetadata(0));

        /// <summary>
        /// The getter and setter use the "Grade" property, not the registered "MeteringValue" one.
        /// Setting this also sets isWeighing, which recolours the number tile.
        /// </summary>
        public bool MeteringValue
        {
            get { return (bool)GetValue(GradeProperty); }
            set
            {
                SetValue(GradeProperty, value);
                try
                {
                    this.isWeighing = value;
                }
                catch (Exception)
                { }
            }
        }
        public static readonly DependencyProperty GradeProperty =
            DependencyProperty.RegisterAttached("Grade", typeof(bool), typeof(ucSBucket), new UIPropertyMetadata(false));
        /// <summary>
        /// A binding on MeteringValue writes this property directly without calling the CLR setter.
        /// The callback therefore copies the new value into MeteringValue so its side effects run.
        /// It fires only when the value changes, so a binding that stays false never reaches the
        /// setter.
        /// </summary>
        public static readonly DependencyProperty xMeteringValue =
            DependencyProperty.Register("MeteringValue", typeof(bool), typeof(ucSBucket), new PropertyMetadata(false, new PropertyChangedCallback(
                                                                                          delegate(DependencyObject p, DependencyPropertyChangedEventArgs args)
                                                                                          {
                                                                                              ucSBucket a = (ucSBucket)p;
                                                                                              a.MeteringValue = (bool)args.NewValue;
                                                                                          })));


        /// <summary>
        /// Registered without default metadata, so it reads null until a value is set.
        /// </summary>
        public string BucketQtyValue
        {
            get { return (string)GetValue(xBucketQtyValue); }
            set { SetValue(xBucketQtyValue, value); }
        }

        public static readonly DependencyProperty xBucketQtyValue =
            DependencyProperty.Register("BucketQtyValue", typeof(string), typeof(ucSBucket));


        /// <summary>
        /// Stores the value in "Grade1", swaps the lock icon, and sets OpenBucketState to 0 when
        /// locked or 1 when unlocked. Any exception inside the try block, for example while loading
        /// an image, is caught and ignored, and the stored value stays set.
        /// </summary>
        public bool BucketLockStatus
        {
            get { return (bool)GetValue(GradeProperty1); }
            set
            {
                SetValue(GradeProperty1, value);
                try
                {
                    BucketLock.Source = value ? new System.Windows.Media.Imaging.BitmapImage(new Uri("../Images/Lock2.png", UriKind.Relative)) : new System.Windows.Media.Imaging.BitmapImage(new Uri("../Images/Unlock2.png", UriKind.Relative));
                    if (value)
                    {
                        SetValue(OpenBucketStateProperty, 0);
                    }
                    else
                    {
                        SetValue(OpenBucketStateProperty, 1);
                    }

                }
                catch (Exception)
                { }
            }
        }
        public static readonly DependencyProperty GradeProperty1 =
            DependencyProperty.RegisterAttached("Grade1", typeof(bool), typeof(ucSBucket), new UIPropertyMetadata(false));


        /// <summary>
        /// Uses the same forwarding as xMeteringValue: the callback passes a changed bound value
        /// into the BucketLockStatus setter, so the icon and OpenBucketState follow the binding.
        /// </summary>
        public static readonly DependencyProperty xBucketLockStatus =
            DependencyProperty.Register("BucketLockStatus", typeof(bool), typeof(ucSBucket), new PropertyMetadata(false, new PropertyChangedCallback(
                                                                                          delegate(DependencyObject p, DependencyPropertyChangedEventArgs args)
                                                                                          {
                                                                                              ucSBucket a = (ucSBucket)p;
                                                                                              a.BucketLockStatus = (bool)args.NewValue;
                                                                                          })));


        /// <summary>
        /// Write-only. Collapsed also removes the icon from layout, unlike Hidden.
        /// </summary>
        public bool ShowBucketLock
        {
            set
            {
                BucketLock.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Copied into the number tile only in UserControl_Loaded; BindData does not reapply it.
        /// </summary>
        public string Bucket_No { get; set; }
        public string Bucket_PN { get; set; }
        public string Bucket_ST { get; set; }
        public string Bucket_Img { get; set; }
        /// <summary>
        /// Status colour used when not weighing. It defaults to Default, which maps to grey.
        /// </summary>
        private uc.BucketsColor _bColor = uc.BucketsColor.Default;
        /// <summary>
        /// Changing it recolours at once. While weighing, the tile stays in the Blue case until
        /// isWeighing is cleared.
        /// </summary>
        public uc.BucketsColor BucketStatusColor
        {
            get
            {
                return _bColor;
            }
            set
            {
                _bColor = value;
                ChangeBucketColor(_isWeighing);
            }
        }
        private bool _isWeighing = false;
        /// <summary>
        /// Write-only flag. It passes the value to the number tile and then recolours.
        /// </summary>
        public bool isWeighing
        {
            set
            {
                _isWeighing = value;
                this.BucketNo.isWeighing = value;
                ChangeBucketColor(_isWeighing);
            }
        }
        /// <summary>
        /// Weighing overrides the status colour: when b is true the Blue case runs whatever
        /// BucketStatusColor is. Example: a Red status while weighing gives RGB 0,254,0 with black
        /// text and state 1. Once weighing ends, the same status gives 254,0,0 with white text and
        /// state 2. Any colour other than Red or Blue falls to the grey default with state 0.
        /// </summary>
        private void ChangeBucketColor(bool b)
        {
            uc.BucketsColor bc = b == true ? uc.BucketsColor.Blue : this.BucketStatusColor;
            switch (bc)
            {
                case uc.BucketsColor.Red:
                    this.BucketNo.uColor = System.Windows.Media.Color.FromRgb(254, 0, 0);
                    this.BucketNo.FontColor = uc.CellFontColor.White;
                    this.BucketNo.State = 2;
                    LackMaterialState = 2;
                    break;
                case uc.BucketsColor.Blue:
                    this.BucketNo.uColor = System.Windows.Media.Color.FromRgb(0, 254, 0);
                    this.BucketNo.FontColor = uc.CellFontColor.Black;
                    this.BucketNo.State = 1;
                    LackMaterialState = 1;
                    break;
                default:
                    this.BucketNo.uColor = System.Windows.Media.Color.FromRgb(68, 77, 86);
                    this.BucketNo.FontColor = uc.CellFontColor.White;
                    this.BucketNo.State = 0;
                    LackMaterialState = 0;
                    break;
            }
            // Called last, after uColor, FontColor and State have been assigned for the chosen
            // case.
            this.BucketNo.BindColor();
        }

        /// <summary>
        /// Chooses the corner and border styling in UserControl_Loaded. It must be set before the
        /// control loads, because later changes are not applied.
        /// </summary>
        public uc.UserControlStyles TbStyle { get; set; }
        public ucSBucket()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Right-edge styles give bd00 a 2-pixel right border and bd01 a right margin of 3. The
        /// other listed styles clear the border and use a margin of 1. A TbStyle outside these six
        /// cases leaves the XAML styling untouched.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            switch (this.TbStyle)
            {
                case uc.UserControlStyles.UpSide:
                    this.BucketNo.ucStyle = uc.UserControlStyles.NoCorner;
                    this.BucketPN.ucStyle = uc.UserControlStyles.NoCorner;
                    this.bd00.BorderThickness = new Thickness(0, 0, 0, 0);
                    this.bd01.Margin = new Thickness(1, 0, 1, 0);
                    this.BucketPic.ucStyle = uc.UserControlStyles.NoCornerCenter;
                    break;
                case uc.UserControlStyles.DownSide:
                    this.BucketNo.ucStyle = uc.UserControlStyles.NoCornerCenter;
                    this.BucketPN.ucStyle = uc.UserControlStyles.NoCorner;
                    this.bd00.BorderThickness = new Thickness(0, 0, 0, 0);
                    this.bd01.Margin = new Thickness(1, 0, 1, 0);
                    this.BucketPic.ucStyle = uc.UserControlStyles.NoCorner;
                    break;
                case uc.UserControlStyles.BothSide:
                    this.BucketNo.ucStyle = uc.UserControlStyles.NoCorner;
                    this.BucketPN.ucStyle = uc.UserControlStyles.NoCorner;
                    this.bd00.BorderThickness = new Thickness(0, 0, 0, 0);
                    this.bd01.Margin = new Thickness(1, 0, 1, 0);
                    this.BucketPic.ucStyle = uc.UserControlStyles.NoCorner;
                    break;
                case uc.UserControlStyles.RightUpCorner:
                    this.BucketNo.ucStyle = uc.UserControlStyles.RightUpCorner;
                    this.BucketPN.ucStyle = uc.UserControlStyles.RightSide;
                    this.bd00.BorderThickness = new Thickness(0, 0, 2, 0);
                    this.bd01.Margin = new Thickness(1, 0, 3, 0);
                    this.BucketPic.ucStyle = uc.UserControlStyles.RightSide;
                    break;
                case uc.UserControlStyles.RightDownCorner:
                    this.BucketNo.ucStyle = uc.UserControlStyles.RightSide;
                    this.BucketPN.ucStyle = uc.UserControlStyles.RightSide;
                    this.bd00.BorderThickness = new Thickness(0, 0, 2, 0);
                    this.bd01.Margin = new Thickness(1, 0, 3, 0);
                    this.BucketPic.ucStyle = uc.UserControlStyles.RightDownCorner;
                    break;
                case uc.UserControlStyles.RightBothCorner:
                    this.BucketNo.ucStyle = uc.UserControlStyles.RightUpCorner;
                    this.BucketPN.ucStyle = uc.UserControlStyles.RightSide;
                    this.bd00.BorderThickness = new Thickness(0, 0, 2, 0);
                    this.bd01.Margin = new Thickness(1, 0, 3, 0);
                    this.BucketPic.ucStyle = uc.UserControlStyles.RightDownCorner;
                    break;
            }
            // Sets a fixed colour for tb01, RGB 18,250,177.
            this.tb01.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(18, 250, 177));
            this.BucketNo.uText = Bucket_No;
            // Applies the colour for the current weighing flag and status, so a cell whose status
            // was never set shows the grey default.
            ChangeBucketColor(_isWeighing);
            BindData();
        }
        /// <summary>
        /// Pushes the part number and image into their tiles and rebinds all three children. It can
        /// be called again after changing Bucket_PN or Bucket_Img.
        /// </summary>
        public void BindData()
        {
            this.BucketNo.BindData();
            this.BucketPN.uText = Bucket_PN;
            this.BucketPN.BindData();
            this.BucketPic.Img = Bucket_Img;
            this.BucketPic.bindData();
        }
        /// <summary>
        /// Handlers receive the bucket number as an int.
        /// </summary>
        public delegate void ParamEventArgs(int BucketNo);
        public event ParamEventArgs BucketDoubleClick;

        private void BucketPic_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // An empty or whitespace number tile raises no event.
            if (string.IsNullOrWhiteSpace(this.BucketNo.uText)) return;
            // Text such as "12" raises BucketDoubleClick(12). Non-numeric text such as "A1" makes
            // int.Parse throw before the event is raised.
            int BucketPiont = int.Parse(this.BucketNo.uText);
            if (BucketDoubleClick != null) BucketDoubleClick(BucketPiont);
        }
    }
}
