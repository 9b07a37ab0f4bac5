namespace AutoScale.UserControls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// A bucket of the manual scale: ucBucket with the discharge lock beside the bucket lock
    /// (xDischargeBucketLockStatus, ShowDischargeBucketLock).
    /// </summary>
    public class ucBucketMS : ucBucket
    {
        public static readonly DependencyProperty xDischargeBucketLockStatus =
            DependencyProperty.Register("DischargeBucketLockStatus", typeof(bool), typeof(ucBucketMS),
                new PropertyMetadata(false, (p, args) => ((ucBucketMS)p).ShowLock((bool)args.NewValue)));

        public bool DischargeBucketLockStatus
        {
            get { return (bool)GetValue(xDischargeBucketLockStatus); }
            set { SetValue(xDischargeBucketLockStatus, value); }
        }

        readonly Image DischargeLock = new Image { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };

        public ucBucketMS()
        {
            Grid.SetRow(DischargeLock, 3);
            ((Grid)Content).Children.Add(DischargeLock);
            ShowLock(false);
        }

        public bool ShowDischargeBucketLock
        {
            set { DischargeLock.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        void ShowLock(bool locked)
        {
            DischargeLock.Source = new BitmapImage(new Uri(locked ? "/AutoScale;component/Images/Lock2.png" : "/AutoScale;component/Images/Unlock2.png", UriKind.Relative));
        }
    }
}
