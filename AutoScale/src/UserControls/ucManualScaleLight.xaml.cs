/*
 * An online/offline indicator for a scale, with a machine number label. SWSOnLine is bound through
 * the xSWS1OnLine property, whose change callback calls the CLR setter. The setter stores the
 * value in the attached Grade1 property and swaps the image. MachineNo is a plain string property
 * with no logic.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace AutoScale.UserControls
{
    /// <summary>
    /// ucManualScaleLight.xaml 的交互逻辑
    /// </summary>
    public partial class ucManualScaleLight : UserControl
    {
        /// <summary>
        /// The SWSOnLine CLR property reads and writes this attached property, not xSWS1OnLine.
        /// </summary>
        public static readonly DependencyProperty GradeProperty1 = DependencyProperty.RegisterAttached("Grade1", typeof(bool), typeof(ucManualScaleLight),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Registered as "SWSOnLine" for bindings. The callback forwards each new value to the
        /// setter, which is the only place the image changes.
        /// </summary>
        public static readonly DependencyProperty xSWS1OnLine = DependencyProperty.Register("SWSOnLine", typeof(bool), typeof(ucManualScaleLight), new PropertyMetadata(false,
                                    (p, args) =>
                                    {
                                        var ctrl = (ucManualScaleLight)p;
                                        ctrl.SWSOnLine = (bool)args.NewValue;
                                    }));

        /// <summary>
        /// Default is null, with no change callback.
        /// </summary>
        public static readonly DependencyProperty xMachineNo = DependencyProperty.Register("MachineNo", typeof(string), typeof(ucManualScaleLight));
        

        public bool SWSOnLine { get { return (bool)GetValue(GradeProperty1); }
                                set {
                                        SetValue(GradeProperty1, value);
                                        try
                                        {
                                            // true shows ManualButton4.png and false shows
                                            // ManualButton3.png. If loading fails, the previous
                                            // image stays.
                                            imgSWS1.Source =  value? new BitmapImage(new Uri(@"../Images/ManualButton4.png", UriKind.Relative)):
                                                                     new BitmapImage(new Uri(@"../Images/ManualButton3.png", UriKind.Relative));
                                        }
                                        catch (Exception ex)
                                        {
                                        }
                            }
        }
        public string MachineNo
        {
            get { return (string)GetValue(xMachineNo); }
            set
            {
                SetValue(xMachineNo, value);
            }
        }
        public ucManualScaleLight()
        {
            InitializeComponent();
        }
    }
}
