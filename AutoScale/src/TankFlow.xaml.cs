/*
 * Shows one tank's speed, angle and timing values in a window of ccSingleCell cells. After
 * construction, a caller passes a tank number to SetBind. SetBind points each cell's ContentNo at
 * a property under the matching TankNotify_NO_xx member, and two more cells at machine-wide
 * values. None of the bindings set a Source, so they resolve against whatever DataContext the
 * window has or inherits. A path that the object lacks leaves that cell empty rather than
 * throwing.
 */
using AutoScale.BLL;
using Common;
using CustomControl;
using PCManualScale;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;

namespace AutoScale
{
    /// <summary>
    /// TankFlow.xaml 的交互逻辑
    /// </summary>
    public partial class TankFlow : Window
    {
        public TankFlow()
        {
            // This must run before SetBind, because it creates the named cells that SetBind binds.
            InitializeComponent();
        }

        /// <summary>
        /// Each call replaces the earlier binding on every cell, so calling it again switches the
        /// window to another tank. The format {0:00} pads the number to two digits: 3 gives
        /// "TankNotify_NO_03", while 100 gives "TankNotify_NO_100".
        /// </summary>
        public void SetBind(int TankNo)
        {
            // This uses the plain string path overload, so the channel number gets no StringFormat
            // and shows as the bound value's own text.
            scTankNo.SetBinding(ccSingleCell.ContentNoProperty, string.Format("TankNotify_NO_{0:00}.ChannelNo", TankNo));
            // N2 rounds to two decimals with group separators, so 1234.5 shows as 1,234.50. WPF
            // applies StringFormat only when the target property, ContentNo, is string-typed.
            scFirstSpeed.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath(string.Format("TankNotify_NO_{0:00}.FirstSpeed", TankNo)), StringFormat = "{0:N2}" });
            scSecondSpeed.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath(string.Format("TankNotify_NO_{0:00}.SecondSpeed", TankNo)), StringFormat = "{0:N2}" });
            scThirdSpeed.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath(string.Format("TankNotify_NO_{0:00}.ThirdSpeed", TankNo)), StringFormat = "{0:N2}" });
            scInchingSpeed.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath(string.Format("TankNotify_NO_{0:00}.InchingSpeed", TankNo)), StringFormat = "{0:N2}" });

            scSpeed2.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath(string.Format("TankNotify_NO_{0:00}.RTSpeed2", TankNo)), StringFormat = "{0:N2}" });
            scSpeed3.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath(string.Format("TankNotify_NO_{0:00}.RTSpeed3", TankNo)), StringFormat = "{0:N2}" });
            scInch.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath(string.Format("TankNotify_NO_{0:00}.RTInch", TankNo)), StringFormat = "{0:N2}" });
            scDrop.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath(string.Format("TankNotify_NO_{0:00}.Drop", TankNo)), StringFormat = "{0:N2}" });

            scPrevFirstSpeed.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath(string.Format("TankNotify_NO_{0:00}.PrevFirstSpeed", TankNo)), StringFormat = "{0:N2}" });
            scPrevSecondSpeed.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath(string.Format("TankNotify_NO_{0:00}.PrevSecondSpeed", TankNo)), StringFormat = "{0:N2}" });
            scPrevThirdSpeed.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath(string.Format("TankNotify_NO_{0:00}.PrevThirdSpeed", TankNo)), StringFormat = "{0:N2}" });
            scPrevInchingSpeed.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath(string.Format("TankNotify_NO_{0:00}.PrevInchingSpeed", TankNo)), StringFormat = "{0:N2}" });

            // Angles use N4, four decimals, so 0.12345 shows as 0.1235 after rounding.
            scFirstAngle.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath(string.Format("TankNotify_NO_{0:00}.FirstAngle", TankNo)), StringFormat = "{0:N4}" });
            scSecondAngle.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath(string.Format("TankNotify_NO_{0:00}.SecondAngle", TankNo)), StringFormat = "{0:N4}" });
            scThirdAngle.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath(string.Format("TankNotify_NO_{0:00}.ThirdAngle", TankNo)), StringFormat = "{0:N4}" });

            // InchOn stays at two decimals, while the three time values below use four.
            scInchOn.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath(string.Format("TankNotify_NO_{0:00}.InchOn", TankNo)), StringFormat = "{0:N2}" });
            scSecondTime.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath(string.Format("TankNotify_NO_{0:00}.SecondTime", TankNo)), StringFormat = "{0:N4}" });
            scThirdTime.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath(string.Format("TankNotify_NO_{0:00}.ThirdTime", TankNo)), StringFormat = "{0:N4}" });
            scInchingTime.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath(string.Format("TankNotify_NO_{0:00}.InchingTime", TankNo)), StringFormat = "{0:N4}" });

            // These two paths have no tank prefix, so every tank number shows the same work-order
            // percent and machine speed, read straight from the DataContext.
            MachinePercent.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath("WorkOrderPercent"), StringFormat = "{0:N2}" });
            MachineSpeed.SetBinding(ccSingleCell.ContentNoProperty, new Binding() { Path = new PropertyPath("MachineSpeed"), StringFormat = "{0:N2}" });
        }

    }
}
