/*
 * Hosts a bucket information panel whose layout lives entirely in its XAML; the code only
 * initializes it.
 */
namespace AutoScale.UserControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// ucBucketInfo.xaml 的交互逻辑
    /// </summary>
    public partial class ucBucketInfo : UserControl
    {
        public ucBucketInfo()
        {
            InitializeComponent();
        }
    }
}
