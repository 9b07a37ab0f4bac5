using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CustomControl
{
    /// <summary>
    /// The run button. Its DataContext is the machine state (Auto, Manual, Ready, Pause, PLCError, PCError);
    /// RunState follows it, the button shows what a click does, and a click raises ccClick with RunState.
    /// </summary>
    public class ccSRun : UserControl
    {
        public delegate void SRunEventHandler(SRunEnum sRun);

        /// <summary>The button was clicked; the argument is the state shown.</summary>
        public event SRunEventHandler ccClick;

        /// <summary>RunState changed.</summary>
        public event SRunEventHandler ccRunStateChange;

        public static readonly DependencyProperty RunStateProperty = DependencyProperty.Register("RunState", typeof(SRunEnum), typeof(ccSRun),
            new PropertyMetadata(SRunEnum.Stop, (d, e) => ((ccSRun)d).OnRunStateChanged()));

        public SRunEnum RunState
        {
            get { return (SRunEnum)GetValue(RunStateProperty); }
            set { SetValue(RunStateProperty, value); }
        }

        readonly Button button = new Button { FontSize = 16, FontWeight = FontWeights.Bold, Foreground = Brushes.White };
        INotifyPropertyChanged machine;

        public ccSRun()
        {
            button.Click += (s, e) => ccClick?.Invoke(RunState);
            Content = button;
            DataContextChanged += (s, e) =>
            {
                if (machine != null) machine.PropertyChanged -= Machine_PropertyChanged;
                machine = e.NewValue as INotifyPropertyChanged;
                if (machine != null) machine.PropertyChanged += Machine_PropertyChanged;
                Refresh();
            };
            OnRunStateChanged();
        }

        void Machine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The machine state is written from the polling threads.
            if (Dispatcher.CheckAccess()) Refresh();
            else Dispatcher.BeginInvoke(new Action(Refresh));
        }

        void Refresh()
        {
            RunState = StateOf(DataContext);
        }

        /// <summary>The action a click offers for a machine state.</summary>
        public static SRunEnum StateOf(object machine)
        {
            if (machine == null) return SRunEnum.Stop;
            if (Flag(machine, "PLCError") || Flag(machine, "PCError")) return SRunEnum.Reset;
            if (Flag(machine, "Manual") || !Flag(machine, "Auto")) return SRunEnum.Manual;
            if (Flag(machine, "Pause")) return SRunEnum.ReStart;
            if (Flag(machine, "Ready")) return SRunEnum.Pause;
            return SRunEnum.Ready;
        }

        static bool Flag(object o, string name)
        {
            PropertyInfo p = o.GetType().GetProperty(name);
            return p != null && p.GetValue(o, null) is bool b && b;
        }

        void OnRunStateChanged()
        {
            switch (RunState)
            {
                case SRunEnum.Ready: Show("启动", Colors.Green); break;
                case SRunEnum.Manual: Show("手动", Colors.SteelBlue); break;
                case SRunEnum.Reset: Show("复位", Colors.OrangeRed); break;
                case SRunEnum.Pause: Show("暂停", Colors.Goldenrod); break;
                case SRunEnum.ReStart: Show("继续", Colors.Green); break;
                default: Show("停止", Colors.Gray); break;
            }
            ccRunStateChange?.Invoke(RunState);
        }

        void Show(string text, Color color)
        {
            button.Content = text;
            button.Background = new SolidColorBrush(color);
        }
    }
}
