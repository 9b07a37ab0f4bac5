/*
 * A display-only panel for one manual weighing: work order, batch, material, set weight, upper and
 * lower overweight limits, and actual weight. All of these are string dependency properties meant
 * for XAML binding. The control neither parses nor checks any of them, so weights arrive already
 * formatted. Two Visibility properties let the XAML show either the part name or the alternative
 * layout. There is no logic beyond registering the properties and loading the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace AutoScale.UserControls
{
    /// <summary>
    /// ucManualScaleInfo.xaml 的交互逻辑
    /// </summary>
    public partial class ucManualScaleInfo : UserControl
    {
        /// <summary>
        /// None of the string properties has metadata, so each defaults to null until it is bound
        /// or set.
        /// </summary>
        public static readonly DependencyProperty WorkOrderNoProperty = DependencyProperty.Register("WorkOrderNo", typeof(string), typeof(ucManualScaleInfo));
        public static readonly DependencyProperty BatchProperty = DependencyProperty.Register("Batch", typeof(string), typeof(ucManualScaleInfo));
        public static readonly DependencyProperty MaterialNoProperty = DependencyProperty.Register("MaterialNo", typeof(string), typeof(ucManualScaleInfo));
        /// <summary>
        /// The set weight, both overweight limits and the actual weight are kept as text, so no
        /// comparison between them happens in this control.
        /// </summary>
        public static readonly DependencyProperty SetWeightProperty = DependencyProperty.Register("SetWeight", typeof(string), typeof(ucManualScaleInfo));
        public static readonly DependencyProperty OverweightUpProperty = DependencyProperty.Register("OverweightUp", typeof(string), typeof(ucManualScaleInfo));
        public static readonly DependencyProperty OverweightDownProperty = DependencyProperty.Register("OverweightDown", typeof(string), typeof(ucManualScaleInfo));
        public static readonly DependencyProperty ActualWeightProperty = DependencyProperty.Register("ActualWeight", typeof(string), typeof(ucManualScaleInfo));
        /// <summary>
        /// Defaults to Collapsed, while NotshowPartName defaults to Visible. The two are separate
        /// properties, and nothing here keeps them opposite, so a caller changing one must set the
        /// other.
        /// </summary>
        public static readonly DependencyProperty showPartNameProperty = DependencyProperty.Register("showPartName", typeof(Visibility), typeof(ucManualScaleInfo), new
            PropertyMetadata(Visibility.Collapsed));
        public static readonly DependencyProperty NotshowPartNameProperty = DependencyProperty.Register("NotshowPartName", typeof(Visibility), typeof(ucManualScaleInfo), new
            PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Each CLR wrapper only forwards to GetValue and SetValue. Bindings bypass these wrappers,
        /// so logic added here would not run for bound updates.
        /// </summary>
        public string WorkOrderNo { 
                                    get { return (string)GetValue(WorkOrderNoProperty); }
                                    set { SetValue(WorkOrderNoProperty, value); }
        }
        public string Batch
        {
            get { return (string)GetValue(BatchProperty); }
            set { SetValue(BatchProperty, value); }
        }
        public string MaterialNo
        {
            get { return (string)GetValue(MaterialNoProperty); }
            set { SetValue(MaterialNoProperty, value); }
        }

        public string SetWeight
        {
            get { return (string)GetValue(SetWeightProperty); }
            set { SetValue(SetWeightProperty, value); }
        }
        public string OverweightUp
        {
            get { return (string)GetValue(OverweightUpProperty); }
            set { SetValue(OverweightUpProperty, value); }
        }
        public string OverweightDown
        {
            get { return (string)GetValue(OverweightDownProperty); }
            set { SetValue(OverweightDownProperty, value); }
        }
        public string ActualWeight
        {
            get { return (string)GetValue(ActualWeightProperty); }
            set { SetValue(ActualWeightProperty, value); }
        }

        /// <summary>
        /// Neither Visibility wrapper has a change callback; layout reacts only through XAML
        /// bindings on these properties.
        /// </summary>
        public Visibility showPartName
        {
            get { return (Visibility)GetValue(showPartNameProperty); }
            set
            {
                SetValue(showPartNameProperty, value);
            }
        }

        public Visibility NotshowPartName
        {
            get { return (Visibility)GetValue(NotshowPartNameProperty); }
            set
            {
                SetValue(NotshowPartNameProperty, value);
            }
        }
        public ucManualScaleInfo()
        {
            InitializeComponent();
        }
    }
}
