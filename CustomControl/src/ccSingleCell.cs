using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace CustomControl
{
    /// <summary>One framed value cell; ContentNo is the value shown.</summary>
    public class ccSingleCell : UserControl
    {
        public static readonly DependencyProperty ContentNoProperty = DependencyProperty.Register("ContentNo", typeof(string), typeof(ccSingleCell));

        public string ContentNo
        {
            get { return (string)GetValue(ContentNoProperty); }
            set { SetValue(ContentNoProperty, value); }
        }

        public ccSingleCell()
        {
            var text = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            text.SetBinding(TextBlock.TextProperty, new Binding("ContentNo") { Source = this });
            Content = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Margin = new Thickness(1), Child = text };
        }
    }
}
