/*
 * A cell control that holds its text in the uText dependency property and sets the foreground of
 * its text element tb01 once, at load time, from the FontColor value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AutoScale.UserControls
{
    /// <summary>
    /// SingleCell1.xaml 的交互逻辑
    /// </summary>
    public partial class SingleCell1 : UserControl
    {
        /// <summary>
        /// Registered under the name "uText", so XAML and bindings refer to that name; the wrapper
        /// below only forwards to GetValue and SetValue on this field.
        /// </summary>
        public static readonly DependencyProperty xuText = DependencyProperty.Register("uText", typeof(string), typeof(SingleCell1));

        public String uText
        {
            get { return ((string)this.GetValue(xuText)); }
            set { this.SetValue(xuText, value); }
        }

        string utext = String.Empty;

        public SingleCell1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A plain property, not a dependency property: it is read only in UserControl_Loaded, so
        /// it must be set before the control loads for the colour to apply.
        /// </summary>
        public uc.CellFontColor FontColor
        {
            get;
            set;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            switch (this.FontColor)
            {
                case uc.CellFontColor.White:
                    this.tb01.Foreground = new SolidColorBrush(Colors.White);
                    break;
                case uc.CellFontColor.Green:
                    this.tb01.Foreground = new SolidColorBrush(Color.FromRgb(18, 250, 177));
                    break;
                case uc.CellFontColor.Red:
                    this.tb01.Foreground = new SolidColorBrush(Colors.Red);
                    break;
                // Black has no case of its own and lands here, so it also renders white.
                default:
                    this.tb01.Foreground = new SolidColorBrush(Colors.White);
                    break;
            }
            
        }
    }
}
