/*
 * Shows one bucket as a tile like ucBucket, adding a target value and a seconds counter for how
 * long the bucket has been weighing. Dependency property callbacks route bound values through the
 * CLR setters, which recolour the number cell or swap preloaded lock images. On load the layout
 * comes from TbStyle, and a background loop starts that, once a second while isWeighing is true,
 * increments WeighingTime on the UI thread and shows it in the picture cell. Each start cancels
 * the previous loop through _weighCts, and Unloaded cancels the current one.
 */
using AutoScale.UserControls;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AutoScale.UserControls
{
    public partial class ucBucket2 : UserControl
    {
        /// <summary>
        /// Both lock images are created once per control and reused on every toggle; the component
        /// URI resolves inside the AutoScale assembly.
        /// </summary>
        private BitmapImage LockBucketImageSource = new BitmapImage(new Uri(@"/AutoScale;component/Images/Lock2.png", UriKind.Relative));
        private BitmapImage UnLockBucketImageSource = new BitmapImage(new Uri(@"/AutoScale;component/Images/UnLock2.png", UriKind.Relative));
        /// <summary>
        /// Cancellation source of the running timer loop; it is null until the first load, replaced
        /// on each start and cancelled on Unloaded.
        /// </summary>
        private CancellationTokenSource _weighCts;
        public ucBucket2()
        {
            InitializeComponent();
            // Stops the timer loop when the control leaves the tree; the null check covers
            // unloading before any load has started a loop.
            Unloaded += (s, e) => _weighCts?.Cancel();
        }
        //GradeProperty
        public static readonly DependencyProperty GradeProperty =
            DependencyProperty.RegisterAttached("Grade", typeof(bool), typeof(ucBucket2),
                new UIPropertyMetadata(false));

        //MeteringValue
        public static readonly DependencyProperty xMeteringValue =
            DependencyProperty.Register("MeteringValue", typeof(bool), typeof(ucBucket2),
                new PropertyMetadata(false, (p, args) =>
                {
                    var control = (ucBucket2)p;
                    control.MeteringValue = (bool)args.NewValue;
                }));
        public bool MeteringValue
        {
            // Reads the attached GradeProperty, not xMeteringValue; the callback on xMeteringValue
            // forwards bound changes to the setter below.
            get => (bool)GetValue(GradeProperty);
            set
            {
                // Setting it also sets isWeighing, which recolours the cell and resets
                // WeighingTime to 0; exceptions on that path are caught and ignored.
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

        //BucketQtyValue
        public static readonly DependencyProperty xBucketQtyValue =
            DependencyProperty.Register("BucketQtyValue", typeof(string), typeof(ucBucket2));

        public string BucketQtyValue
        {
            get => (string)GetValue(xBucketQtyValue);
            set => SetValue(xBucketQtyValue, value);
        }

        //SetTargetValue
        public static readonly DependencyProperty xSetTargetValue =
            DependencyProperty.Register("SetTargetValue", typeof(string), typeof(ucBucket2));

        /// <summary>
        /// Like BucketQtyValue, a string dependency property with no callback that is null until
        /// set or bound.
        /// </summary>
        public string SetTargetValue
        {
            get => (string)GetValue(xSetTargetValue);
            set => SetValue(xSetTargetValue, value);
        }

        /// <summary>
        /// Storage read and written by the BucketLockStatus CLR property.
        /// </summary>
        public static readonly DependencyProperty GradeProperty1 =
            DependencyProperty.RegisterAttached("Grade1", typeof(bool), typeof(ucBucket2),
                new UIPropertyMetadata(false));

        public static readonly DependencyProperty xBucketLockStatus =
            DependencyProperty.Register("BucketLockStatus", typeof(bool), typeof(ucBucket2),
                new PropertyMetadata(false, (p, args) =>
                {
                    var control = (ucBucket2)p;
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
                    // Swaps between the two preloaded images, so toggling creates no new bitmaps.
                    BucketLock.Source = value ? LockBucketImageSource : UnLockBucketImageSource;
                }
                catch (Exception)
                {

                }
            }
        }
        public bool ShowBucketLock
        {
            // False collapses the lock icon so it takes no layout space, true shows it.
            set => BucketLock.Visibility = (value) ? Visibility.Visible : Visibility.Collapsed;
        }
        public string Bucket_No { get; set; }
        public string Bucket_PN { get; set; }
        public string Bucket_ST { get; set; }
        public string Bucket_Img { get; set; }
        /// <summary>
        /// Seconds counted by the timer loop while weighing; every isWeighing set resets it to 0,
        /// even one that repeats the same value.
        /// </summary>
        public int WeighingTime { get; set; }
        uc.BucketsColor _bColor = uc.BucketsColor.Default;
        public uc.BucketsColor BucketStatusColor
        {
            get { return _bColor; }
            set
            {
                _bColor = value;
                ChangeBucketColor(_isWeighing);
            }
        }

        /// <summary>
        /// 此斗是否在秤量，如為true則底色會是綠色
        /// </summary>
        bool _isWeighing = false;
        public bool isWeighing
        {
            // Readable here, unlike in ucBucket, because the timer loop polls it each second.
            get => _isWeighing;
            set
            {
                _isWeighing = value;
                ChangeBucketColor(_isWeighing);
                // The counter restarts from 0 both when weighing starts and when it stops; after a
                // stop the shown text keeps its last number because the loop updates it only while
                // weighing.
                WeighingTime = 0;
            }
        }

        private void ChangeBucketColor(bool b)
        {
            // Weighing maps to Blue and draws green RGB(0,254,0) with black text; otherwise Red
            // draws RGB(254,0,0) with white text and any other status falls to dark grey
            // RGB(68,77,86) with white text.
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
        // 計時工作
        private void ChangeweWeighingTime()
        {
            try
            {
                // Cancels any earlier loop before starting another, so that loop stops at its next
                // check.
                _weighCts?.Cancel();
                // The loop captures this local cts rather than the field, so once a restart
                // replaces _weighCts the older loop still sees its own cancelled token and ends.
                var cts = _weighCts = new CancellationTokenSource();
                // A blocking loop on a thread-pool thread that checks about once per second for
                // the whole time the control stays loaded.
                Task ts = new Task(() =>
                {
                    while (!cts.IsCancellationRequested)
                    {
                        if (isWeighing)
                        {
                            // WeighingTime and the text block belong to the UI thread, so the
                            // update goes through the Dispatcher; Invoke waits for it to finish
                            // before the loop sleeps.
                            this.BucketPic.tb01.Dispatcher.Invoke(new Action(() =>
                            {
                                // Post-increment shows the value before counting: starting at 0,
                                // the first tick shows "0" and leaves 1, and the next shows "1".
                                var s = WeighingTime++;
                                BucketPic.tb01.Text = s.ToString();
                            }));
                        }
                        Thread.Sleep(1000);
                    }
                });
                ts.Start();

            }
            catch (Exception)
            {

                // Rethrows with the original stack; this block covers only creating and starting
                // the task, not exceptions raised inside the loop.
                throw;
            }

        }
        public uc.UserControlStyles TbStyle { get; set; }
        /// <summary>
        /// Layout follows the same rules as ucBucket. This version starts the timer on load. A
        /// second Loaded event, such as after the tile is re-parented, replaces the previous loop.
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
            // Bucket_No reaches the cell only here; BindData does not copy it.
            BucketNo.uText = Bucket_No;
            ChangeBucketColor(_isWeighing);
            // Starts or restarts the counter. BindData is not called on load, so BucketPN and
            // BucketPic show their data only after a caller invokes it.
            ChangeweWeighingTime();
        }
        /// <summary>
        /// Copies Bucket_PN and Bucket_Img into their cells and refreshes all three cells; callers
        /// must run it themselves because loading does not.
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

            // int.Parse needs plain integer text: "12" raises the event with 12, while non-numeric
            // text throws a FormatException out of this handler.
            int bk = int.Parse(BucketNo.uText);
            BucketDoubleClick?.Invoke(bk);
        }


    }
}
