/*
 * A row of image buttons (reset, ChaDan, end and auto/manual) that report clicks through one
 * event, each click carrying a FunctionType value. Subscribers tell the buttons apart by that
 * value. The AutoMode property swaps the auto/manual image, its tooltip and its caption, taking
 * the caption from application resources. Bindings reach AutoMode through the xAutoMode dependency
 * property, whose change callback calls the AutoMode setter. SetButtonStatus enables the reset,
 * ChaDan and end buttons by comparing levels read from appSettings with Common.Mtd.UserLevel.
 */
using System;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace AutoScale.UserControls
{
    /// <summary>
    /// ucFuncButton2.xaml 的交互逻辑
    /// </summary>
    public partial class ucFuncButton2 : UserControl
    {
        /// <summary>
        /// Storage that the AutoMode CLR property actually reads and writes, registered as attached
        /// with a default of false.
        /// </summary>
        public static readonly DependencyProperty GradeProperty = DependencyProperty.RegisterAttached("Grade", typeof(bool), typeof(ucFuncButton2),
            new UIPropertyMetadata(false));
        /// <summary>
        /// Handler signature for FuntionButtonClick; the object argument is always a boxed
        /// FunctionType value.
        /// </summary>
        public delegate void ClickEventArgs(object obj);

        /// <summary>
        /// Registered under the name "AutoMode" so XAML can bind to it. Its change callback pushes
        /// the new value through the AutoMode setter, which refreshes the visuals. Setting the CLR
        /// property in code writes Grade, not this property.
        /// </summary>
        public static readonly DependencyProperty xAutoMode = DependencyProperty.Register("AutoMode", typeof(bool), typeof(ucFuncButton2), new PropertyMetadata(false,
                                            (p, args) =>
                                            {
                                                var ctrl = (ucFuncButton2)p;
                                                ctrl.AutoMode = (bool)args.NewValue;
                                            }));
        /// <summary>
        /// The getter returns the last value stored in Grade, whether it came from code or from the
        /// xAutoMode callback.
        /// </summary>
        public bool AutoMode { get { return (bool)GetValue(GradeProperty); }
                               set {
                                SetValue(GradeProperty, value);
                                try
                                {
                                    if (value)
                                    {
                                        ImgAM.ToolTip = "AUTO Mode";
                                        BitmapImage bitmapImg = new BitmapImage(new Uri(@"../Images/Auto.png", UriKind.Relative));
                                        ImgAM.Source = bitmapImg;
                                        // FindResource throws when the "Auto" or "W0515" key is
                                        // missing. The exception is caught below, and the tooltip
                                        // and image already set stay changed.
                                        tb04.Text = Application.Current.FindResource("Auto").ToString();
                                    }
                                    else
                                    {
                                        ImgAM.ToolTip = "MANUAL Mode";
                                        BitmapImage bitmapImg = new BitmapImage(new Uri(@"../Images/MANUAL.png", UriKind.Relative));
                                        ImgAM.Source = bitmapImg;
                                        tb04.Text = Application.Current.FindResource("W0515").ToString();
                                    }
                                }
                                catch (Exception ex)
                                {
                                }
                            }
        }

        public event ClickEventArgs FuntionButtonClick;
        /// <summary>
        /// AM is raised by the auto/manual image; RESET, SWITCH and END are raised by the reset,
        /// ChaDan and end images.
        /// </summary>
        public enum FunctionType { RESET,SWITCH,END,AM}
        public ucFuncButton2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The four click handlers differ only in the FunctionType they pass. An exception thrown
        /// by a subscriber is shown in a message box and does not leave the mouse handler.
        /// </summary>
        private void ImgReset_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (FuntionButtonClick != null) FuntionButtonClick(FunctionType.RESET);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
        }
        private void ImgChaDan_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (FuntionButtonClick != null) FuntionButtonClick(FunctionType.SWITCH);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
        }
        private void ImgEnd_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (FuntionButtonClick != null) FuntionButtonClick(FunctionType.END);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
        }

        private void ImgAM_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (FuntionButtonClick != null) FuntionButtonClick(FunctionType.AM);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
        }

        /// <summary>
        /// Does nothing unless UserAuthority.Common.Mtd.UserName is "". The AM button is never
        /// changed here.
        /// </summary>
        public void SetButtonStatus()
        {
            try
            {
                if (UserAuthority.Common.Mtd.UserName == "")
                {
                    // A missing appSettings key gives null, so ToString throws and the message box
                    // shows it. Buttons later in the order are then left unchanged. A non-numeric
                    // value fails in int.Parse in the same way.
                    ImgReset.Tag = ConfigurationManager.AppSettings["FunctionButton_FuGui"].ToString();
                    ImgChaDan.Tag = ConfigurationManager.AppSettings["FunctionButton_ChaDan"].ToString();
                    ImgEnd.Tag = ConfigurationManager.AppSettings["FunctionButton_ZhongZhi"].ToString();

                    // Each Tag holds the minimum level for its button. For example, a setting of
                    // "3" disables the button at UserLevel 2 and enables it at UserLevel 3.
                    ImgReset.IsEnabled = int.Parse(ImgReset.Tag.ToString()) <= Common.Mtd.UserLevel;
                    ImgChaDan.IsEnabled = int.Parse(ImgChaDan.Tag.ToString()) <= Common.Mtd.UserLevel;
                    ImgEnd.IsEnabled = int.Parse(ImgEnd.Tag.ToString()) <= Common.Mtd.UserLevel;
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
          
        }
    }
}
