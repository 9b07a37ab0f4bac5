namespace AutoScale.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// ucSoftDogState.xaml 的交互逻辑
    /// The dongle state in the window's status bar. Its DataContext is RealTimeSoftDogValue.RealTimeSoftDogNotify;
    /// while isSoftDogPicShow is set (the dongle check failed) it shows a red light and the failure text.
    /// </summary>
    public partial class ucSoftDogState : UserControl
    {
        public ucSoftDogState()
        {
            InitializeComponent();
        }
    }
}
