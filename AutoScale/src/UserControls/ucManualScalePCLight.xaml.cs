/*
 * Shows an online/offline lamp image and a status text for the manual scale PC link, driven by two
 * dependency properties. Setting OnLine swaps the lamp between two images under ../Images. Setting
 * StateContent copies the string into the txtContent text block.
 */
using AutoScale.Business;
using Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace AutoScale.UserControls
{
    /// <summary>
    /// Interaction logic for ucManualScalePCLight.xaml
    /// </summary>
    public partial class ucManualScalePCLight : UserControl
    {
        public ucManualScalePCLight()
        {
            InitializeComponent();
        }
        #region Public Properties

        //在线的灯：ManualButton4.png
        //离线的灯：ManualButton3.png

        /// <summary>
        /// 問題Image和在綫Image切換。
        /// </summary>
        public static readonly DependencyProperty OnLineProperty =
            DependencyProperty.Register("OnLine", typeof(bool), typeof(ucManualScalePCLight),
                new PropertyMetadata(false, OnLineChanged));

        /// <summary>
        /// Runs only when OnLine actually changes. With the default of false, the lamp image stays
        /// whatever the XAML declares until OnLine is first set to true.
        /// </summary>
        private static void OnLineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // d is an instance of ucManualScalePCLight or a derived type, since the property is
            // registered with this class as owner.
            var ucpcLight = d as ucManualScalePCLight;//上位机灯
            if ((bool)e.NewValue == false)
            {
                ucpcLight.imgOnline.Source = new BitmapImage(new Uri("../Images/ManualButton3.png", UriKind.Relative));
            }
            else
            {
                ucpcLight.imgOnline.Source = new BitmapImage(new Uri("../Images/ManualButton4.png", UriKind.Relative));
            }
        }

        /// <summary>
        /// 提示狀態屬性。
        /// </summary>
        public bool OnLine
        {
            get { return (bool)GetValue(OnLineProperty); }
            set { SetValue(OnLineProperty, value); }
        }

        /// <summary>
        /// 狀態Content。
        /// </summary>
        public static readonly DependencyProperty StateContentProperty =
            DependencyProperty.Register("StateContent", typeof(string), typeof(ucManualScalePCLight),
                new PropertyMetadata("", StateContentChanged));

        /// <summary>
        /// Mirrors StateContent into the text block. A null value leaves the text block
        /// empty.
        /// </summary>
        private static void StateContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ucpcLight = d as ucManualScalePCLight;//上位机灯
            // The default value "" only reaches the text block once StateContent is set to
            // something else, because the callback does not fire for the initial default.
            ucpcLight.txtContent.Text = e.NewValue as string;
        }

        /// <summary>
        /// 提示狀態屬性。
        /// </summary>
        public string StateContent
        {
            get { return (string)GetValue(StateContentProperty); }
            set { SetValue(StateContentProperty, value); }
        }
        #endregion
    }
}
