/*
 * Provides a bar of image buttons that report clicks as events to the host. The work-order switch
 * and end buttons raise FuntionButtonClick with a string code, reset raises ClickReset, and the
 * auto/manual icon raises AutoManualMode. Mode changes come back in through AutoMode, which swaps
 * the icon. SetButtonStatus enables buttons by comparing required levels from the application
 * settings with the current user level.
 */
namespace AutoScale.UserControls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using System.Configuration;
    using AutoScale.BLL.Forms;
    using AutoScale.Model;
    using UserAuthority;

    /// <summary>
    /// ucFuncButton.xaml 的交互逻辑
    /// </summary>
    public partial class ucFuncButton : UserControl
    {
        /// <summary>
        /// Holds the value that the AutoMode getter and setter read and write; its default is true.
        /// </summary>
        public static readonly DependencyProperty GradeProperty = DependencyProperty.RegisterAttached("Grade", typeof(bool), typeof(ucFuncButton), new UIPropertyMetadata(true));

        /// <summary>
        /// The change callback routes each new value through the AutoMode setter, so values set
        /// from XAML or a binding also swap the icon. WPF does not run the callback for the default
        /// true, so the icon stays as declared in XAML until the value first changes.
        /// </summary>
        public static readonly DependencyProperty AutoModeProperty = DependencyProperty.Register("AutoMode", typeof(bool), typeof(ucFuncButton),
                new PropertyMetadata(true, (p, args) =>
                {

                    var temp = (ucFuncButton)p;
                    temp.AutoMode = (bool)args.NewValue;

                }));
        /// <summary>
        /// The setter stores the flag in GradeProperty and shows Auto.png or MANUAL.png with a
        /// matching tooltip. Any exception raised while swapping is caught and ignored.
        /// </summary>
        public bool AutoMode
        {
            get
            {
                return (bool)GetValue(GradeProperty);
            }
            set
            {

                SetValue(GradeProperty, value);
                try
                {
                    if (value == true)
                    {
                        this.ImgAM.ToolTip = "AUTO Mode";
                        BitmapImage bif = new BitmapImage(new Uri(@"../Images/Auto.png", UriKind.Relative));
                        this.ImgAM.Source = bif;
                    }
                    else
                    {
                        this.ImgAM.ToolTip = "MANUAL Mode";
                        BitmapImage bif = new BitmapImage(new Uri(@"../Images/MANUAL.png", UriKind.Relative));
                        this.ImgAM.Source = bif;
                    }


                }
                catch (Exception ex)
                {
                }

            }
        }
        public ucFuncButton()
        {
            InitializeComponent();

        }
        /// <summary>
        /// The handler receives the action code as an object: "WO_Switch" or "WO_Ending".
        /// </summary>
        public delegate void ClickEventArgs(Object obj);
        public event ClickEventArgs FuntionButtonClick;

        /// <summary>
        /// Raises FuntionButtonClick with "WO_Switch" only when someone has subscribed. Exceptions
        /// thrown by subscribers are written to the DeviceService error log instead of propagating.
        /// </summary>
        private void ImgChaDan_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                bool IsSuccess = false;

                if (FuntionButtonClick != null)//WO_Switch-工单切换
                    FuntionButtonClick("WO_Switch");

            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DeviceService);
            }
        }
        /// <summary>
        /// Same as the switch button, but with the code "WO_Ending".
        /// </summary>
        private void ImgEnd_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                bool IsSuccess = false;
                if (FuntionButtonClick != null)
                    FuntionButtonClick("WO_Ending");
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DeviceService);
            }
        }

        public delegate void ParamEventArgs();
        public event ParamEventArgs ClickReset;
        /// <summary>
        /// Raises ClickReset when subscribed. Subscriber exceptions are not caught here.
        /// </summary>
        private void ImgReset_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (ClickReset != null)
                ClickReset();
        }
        private void ImgPause_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// 设置按钮状态信息
        /// </summary>
        public void SetButtonStatus()
        {
            try
            {
                // Levels are applied only while the user name is empty; otherwise the buttons keep
                // their current state. The required level for each button is stored in its Tag.
                if (UserAuthority.Common.Mtd.UserName == "")
                {
                    ImgReset.Tag = System.Configuration.ConfigurationManager.AppSettings["FunctionButton_FuGui"].ToString();
                    ImgChaDan.Tag = System.Configuration.ConfigurationManager.AppSettings["FunctionButton_ChaDan"].ToString();
                    ImgEnd.Tag = System.Configuration.ConfigurationManager.AppSettings["FunctionButton_ZhongZhi"].ToString();

                    // A button is enabled when its required level is at or below the user level.
                    // For example, FunctionButton_FuGui = 3 disables reset for user level 2 and
                    // enables it for level 3.
                    ImgReset.IsEnabled = int.Parse(ImgReset.Tag.ToString()) <= Common.Mtd.UserLevel;
                    ImgChaDan.IsEnabled = int.Parse(ImgChaDan.Tag.ToString()) <= Common.Mtd.UserLevel;
                    ImgEnd.IsEnabled = int.Parse(ImgEnd.Tag.ToString()) <= Common.Mtd.UserLevel;
                }
                else
                {

                }
           

            }
            catch (Exception ex)
            {
                // A missing key (AppSettings returns null, so ToString throws) or a non-numeric
                // value ends up here. The message is shown, and the buttons after the failing one
                // keep their earlier state.
                MessageBox.Show(ex.Message);
            }

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
        public delegate void AutoManualEventArgs();
        /// <summary>
        /// Carries no argument, so the icon changes only when something sets AutoMode.
        /// </summary>
        public event AutoManualEventArgs AutoManualMode; // 自动模式和手动模式事件

        /// <summary>
        /// Exceptions from subscribers are shown in a message box.
        /// </summary>
        private void ImgAM_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (AutoManualMode != null)
                {
                    AutoManualMode();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

    }
}
