namespace AutoScale.UserControls
{
    using System.Windows;
    using CustomControl;

    /// <summary>
    /// A bucket column of the automatic lines: CustomControl's ccTank under the names these windows use
    /// (BucketNO, the x* properties). With NotshowBucket visible it is the heading column: it shows the row
    /// titles (material name or code after showPartName) and takes no click.
    /// </summary>
    public class ccBucket : ccTank
    {
        public static readonly DependencyProperty xLowLevel = LowLevelProperty;
        public static readonly DependencyProperty xMaterialNO = MaterialNoProperty;
        public static readonly DependencyProperty xMeasurement = MeasurementProperty;
        public static readonly DependencyProperty xshowBucketLock = showBucketLockProperty;
        public static readonly DependencyProperty xBucketLock = BucketUnLockProperty;
        public static readonly DependencyProperty xMaterialStock = MaterialStockProperty;
        public static readonly DependencyProperty xBucketType = BucketTypeProperty;
        public static readonly DependencyProperty xWorkOrderNO = WorkOrderNOProperty;

        public string BucketNO { get { return TankNo; } set { TankNo = value; } }

        Visibility _showBucket = Visibility.Visible, _notshowBucket = Visibility.Hidden, _showPartName = Visibility.Collapsed;

        /// <summary>The lock and bucket row.</summary>
        public Visibility showBucket { get { return _showBucket; } set { _showBucket = value; bottom.Visibility = value; } }
        /// <summary>Visible: this is the heading column.</summary>
        public Visibility NotshowBucket { get { return _notshowBucket; } set { _notshowBucket = value; Titles(); } }
        /// <summary>Visible: the heading names the material by name, else by code.</summary>
        public Visibility showPartName { get { return _showPartName; } set { _showPartName = value; Titles(); } }
        public Visibility NotshowPartName { get; set; }

        void Titles()
        {
            if (_notshowBucket != Visibility.Visible) return;
            SetResourceReference(TankNoProperty, "TankNo");
            SetResourceReference(MaterialNoProperty, _showPartName == Visibility.Visible ? "MaterialName" : "MaterialCode");
            SetResourceReference(MaterialStockProperty, "MaterialStorage");
        }

        protected override void OnClick()
        {
            if (_notshowBucket != Visibility.Visible) base.OnClick();
        }
    }
}
