using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using QRCoder;

namespace CustomControl
{
    /// <summary>
    /// Shows Text as a QR code (nothing while Text is empty). Text follows the DataContext's ErrorMassage,
    /// the current alarm text, so it can be scanned off the screen.
    /// </summary>
    public class ccQRCode : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ccQRCode),
            new PropertyMetadata(null, (d, e) => ((ccQRCode)d).Draw()));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        readonly Image image = new Image { Stretch = Stretch.Uniform };

        public ccQRCode()
        {
            RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.NearestNeighbor);
            Content = image;
            SetBinding(TextProperty, new Binding("ErrorMassage"));
        }

        void Draw()
        {
            if (string.IsNullOrEmpty(Text))
            {
                image.Source = null;
                return;
            }
            var matrix = new QRCodeGenerator().CreateQrCode(Text, QRCodeGenerator.ECCLevel.M).ModuleMatrix;
            var dark = new GeometryGroup();
            for (int y = 0; y < matrix.Count; y++)
                for (int x = 0; x < matrix[y].Length; x++)
                    if (matrix[y][x]) dark.Children.Add(new RectangleGeometry(new Rect(x, y, 1, 1)));
            var drawing = new DrawingGroup();
            drawing.Children.Add(new GeometryDrawing(Brushes.White, null, new RectangleGeometry(new Rect(0, 0, matrix.Count, matrix.Count))));
            drawing.Children.Add(new GeometryDrawing(Brushes.Black, null, dark));
            image.Source = new DrawingImage(drawing);
        }
    }
}
