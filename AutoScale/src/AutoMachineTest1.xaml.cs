/*
 * A test window that fills the list control dddd with seven hard-coded cTest rows and shows the
 * bucket number in a message box when ccTank_ccClick runs. The rows are identical except for
 * styling: the first row has a red bb and a top-and-bottom border, and the other six have a white
 * bb and a bottom-only border.
 */
using AutoScale.UserControls;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace AutoScale
{
    /// <summary>
    /// AutoMachineTest1.xaml 的交互逻辑
    /// </summary>
    public partial class AutoMachineTest1 : Window
    {
        /// <summary>
        /// InitializeComponent must run first, because InitLoad reads dddd, a XAML-generated field
        /// that is only assigned during InitializeComponent.
        /// </summary>
        public AutoMachineTest1()
        {
            InitializeComponent();
            InitLoad();
        }
        /// <summary>
        /// The list control and this field share one collection instance, so rows added to Items2
        /// appear in the list without reassigning ItemsSource.
        /// </summary>
        ObservableCollection<cTest> Items2 = new ObservableCollection<cTest>();
        /// <summary>
        /// Only BucketNO is used, and it is shown as the message text; WorkOrderNo and obj are
        /// accepted but ignored.
        /// </summary>
        private void ccTank_ccClick(string BucketNO, string WorkOrderNo, object obj)
        {
            MessageBox.Show(BucketNO);
        }
        private void InitLoad()
        {
            // Because ItemsSource is bound to Items2 before the rows are added, each Add below
            // raises a collection-changed notification that the control picks up.
            dddd.ItemsSource = Items2;
            // The first row is set apart with a red bb and Thickness(0,1,0,1), which means left 0,
            // top 1, right 0 and bottom 1.
            Items2.Add(new cTest()
            {
                Title2 = "1111",
                Path = "Path12123123123",
                Value = "qweeqwe",
                
                bb=new SolidColorBrush(Colors.Red)
                ,
                borderThickness =new Thickness(0,1,0,1),
                bbb=new SolidColorBrush(Colors.White)

            }) ;
            // This row and the five that follow share the same values: a white bb and
            // Thickness(0,0,0,1), so only the bottom edge has width 1.
            Items2.Add(new cTest()
            {
                Title2 = "1111",
                Path = "Path12123123123",
                Value = "qweeqwe",
                bb = new SolidColorBrush(Colors.White),
                borderThickness = new Thickness(0, 0, 0, 1), 

                bbb = new SolidColorBrush(Colors.White)
            });
            Items2.Add(new cTest()
            {
                Title2 = "1111",
                Path = "Path12123123123",
                Value = "qweeqwe",
                bb = new SolidColorBrush(Colors.White)
                ,
                borderThickness = new Thickness(0, 0, 0, 1),
                bbb = new SolidColorBrush(Colors.White)
            });
            Items2.Add(new cTest()
            {
                Title2 = "1111",
                Path = "Path12123123123",
                Value = "qweeqwe",
                bb = new SolidColorBrush(Colors.White)
                ,
                borderThickness = new Thickness(0, 0, 0, 1),
                bbb = new SolidColorBrush(Colors.White)
            });
            Items2.Add(new cTest()
            {
                Title2 = "1111",
                Path = "Path12123123123",
                Value = "qweeqwe",
                bb = new SolidColorBrush(Colors.White)
                ,
                borderThickness = new Thickness(0, 0, 0, 1),
                bbb = new SolidColorBrush(Colors.White)
            });
            Items2.Add(new cTest()
            {
                Title2 = "1111",
                Path = "Path12123123123",
                Value = "qweeqwe",
                bb = new SolidColorBrush(Colors.White)
                ,
                borderThickness = new Thickness(0, 0, 0, 1),
                bbb = new SolidColorBrush(Colors.White)
            });
            Items2.Add(new cTest()
            {
                Title2 = "1111",
                Path = "Path12123123123",
                Value = "qweeqwe",
                bb = new SolidColorBrush(Colors.White)
                ,
                borderThickness = new Thickness(0, 0, 0, 1),
                bbb = new SolidColorBrush(Colors.White)
            });
        }
    }
    /// <summary>
    /// A plain row model with auto-properties and no change notification, so bindings keep the
    /// values a row had when it was displayed even if a property is changed later.
    /// </summary>
    public class cTest
    {
        public string Title2 { get; set; }
        public string Path { get; set; }
        public string Value { get; set; }


        /// <summary>
        /// bb is the only brush that differs between rows (red on the first, white elsewhere); bbb
        /// is white in every row.
        /// </summary>
        public System.Windows.Media.Brush bb { get; set; }
        public Thickness borderThickness { get; set; }
        public System.Windows.Media.Brush bbb { get; set; }
   
    }
}
