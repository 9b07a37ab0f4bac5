/*
 * Shows a weighing meter: the target and live values as string dependency properties, a flag that
 * shows or hides two text blocks, and an alarm flag that swaps the meter image between normal and
 * red. Each bool dependency property's change callback forwards the new value to its CLR setter.
 * That setter stores it in a separate attached property, which the getter reads, and updates the
 * named elements. On load, border thickness and margins are adjusted according to TbStyle.
 */
using Common;
using System;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AutoScale.UserControls
{
    /// <summary>
    /// 实时称重控件
    /// </summary>
    public partial class ucRealTimeWeighing : UserControl
    {
        #region 依赖属性
        /// <summary>
        /// Registered without metadata, so they default to null and setting them runs no code in
        /// this class.
        /// </summary>
        public static readonly DependencyProperty xTargetValue = DependencyProperty.Register("TargetValue",
                                                                typeof(string),
                                                                typeof(ucRealTimeWeighing));
        public static readonly DependencyProperty xRealTimeValue=DependencyProperty.Register("RealTimeValue",
                                                                typeof(string),
                                                                typeof(ucRealTimeWeighing));
        /// <summary>
        /// Backing store read by the FlowShow getter; the property registered as "FlowShow" only
        /// forwards new values into it.
        /// </summary>
        public static readonly DependencyProperty GradeProperty1 = DependencyProperty.RegisterAttached(
            "Grade1", typeof(bool), typeof(ucRealTimeWeighing), new UIPropertyMetadata(false));
        /// <summary>
        /// The change callback sends a new value, for example from a binding, through the CLR
        /// setter, which stores it in Grade1 and updates tb01 and tb02.
        /// </summary>
        public static readonly DependencyProperty xFlowShow = DependencyProperty.Register("FlowShow", typeof(bool), typeof(ucRealTimeWeighing),
            new PropertyMetadata(false, (p, args) =>
            {
                var c = (ucRealTimeWeighing)p;
                c.FlowShow = (bool)args.NewValue;
            }));

        /// <summary>
        /// Backing store for AlarmValue, written by its setter and read by its getter.
        /// </summary>
        public static readonly DependencyProperty GradeProperty = DependencyProperty.RegisterAttached(
    "Grade", typeof(bool), typeof(ucRealTimeWeighing), new UIPropertyMetadata(false));
        public static readonly DependencyProperty xAlarmValue = DependencyProperty.Register("AlarmValue", typeof(bool), typeof(ucRealTimeWeighing),
                                   new PropertyMetadata(false, (p, args) =>
                                   {
                                       var c = (ucRealTimeWeighing)p;
                                       c.AlarmValue = (bool)args.NewValue;
                                   }));
        public string TargetValue
        {
            get { return (string)GetValue(xTargetValue); }
            set { SetValue(xTargetValue, value); }
        }
        public string RealTimeValue
        {
            get { return (string)GetValue(xRealTimeValue); }
            set { SetValue(xRealTimeValue, value); }
        }

        public bool FlowShow
        {
            get { return (bool)GetValue(GradeProperty1); }
            set
            {
                SetValue(GradeProperty1, value);
                // When false, the text blocks are collapsed rather than hidden, so they take no
                // layout space.
                tb01.Visibility = this.FlowShow ? Visibility.Visible : Visibility.Collapsed;
                tb02.Visibility = this.FlowShow ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public bool AlarmValue
        {
            get { return (bool)GetValue(GradeProperty); }
            set
            {
                SetValue(GradeProperty, value);
                try
                {
                    // True shows the red meter image and false the normal one; a failure is only
                    // logged.
                    img1.Source = value ? MeterErrorImageSource : MeterNormalImageSource;
                }
                catch (Exception ex)
                {
                    //异常记录
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.MainForm);
                }
            }
        }
        /// <summary>
        /// Both images are created per control instance from pack URIs in this assembly's Images
        /// folder.
        /// </summary>
        BitmapImage MeterNormalImageSource = new BitmapImage(new Uri("/AutoScale;component/Images/Meter.png", UriKind.Relative));
        BitmapImage MeterErrorImageSource = new BitmapImage(new Uri("/AutoScale;component/Images/MeterRed.png", UriKind.Relative));
        #endregion
        public ucRealTimeWeighing()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Read only in Loaded, so it must be set before the control loads; values other than
        /// NoCorner and RightSide keep the XAML borders.
        /// </summary>
        public uc.UserControlStyles TbStyle { get; set; }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            switch (TbStyle)
            {
                case uc.UserControlStyles.NoCorner:
                    bd00.BorderThickness = new Thickness(0, 1, 0, 0);
                    bd01.Margin = new Thickness(1, 2, 1, 0);
                    bd02.BorderThickness = new Thickness(0, 0, 0, 2);
                    bd03.Margin = new Thickness(1, 0, 1, 4);
                    break;
                case uc.UserControlStyles.RightSide:
                    bd00.BorderThickness = new Thickness(0, 1, 2, 0);
                    bd01.Margin = new Thickness(1, 2, 4, 0);
                    bd02.BorderThickness = new Thickness(0, 0, 2, 2);
                    bd03.Margin = new Thickness(1, 0, 3, 4);
                    break;
            }

            // Applied on every load, overriding any foreground set for tb01 in XAML.
            tb01.Foreground = new System.Windows.Media.SolidColorBrush(Color.FromRgb(18, 250, 177));
        }

        public void ucLoad()
        {
            //按不同机台类型显示
            if (ConfigurationManager.AppSettings["MachineType"].ToString() == "4" || ConfigurationManager.AppSettings["MachineType"].ToString() == "8")
            {
            }

        }
    }
}
