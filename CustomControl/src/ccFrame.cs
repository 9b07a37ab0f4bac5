using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace CustomControl
{
    /// <summary>
    /// The framed panel the tank and batch controls share: an outside border (Outside*) around an inside
    /// border (Inside*) around a grid of rows, one value a row.
    /// </summary>
    public class ccFrame : UserControl
    {
        public static readonly DependencyProperty OutsideThicknessProperty = Dp<Thickness>("OutsideThickness", new Thickness(1));
        public static readonly DependencyProperty OutsideCornerRadiusProperty = Dp<CornerRadius>("OutsideCornerRadius", new CornerRadius(0));
        public static readonly DependencyProperty OutsideBrushProperty = Dp<Brush>("OutsideBrush", Brushes.Gray);
        public static readonly DependencyProperty InsideThicknessProperty = Dp<Thickness>("InsideThickness", new Thickness(1));
        public static readonly DependencyProperty InsideCornerRadiusProperty = Dp<CornerRadius>("InsideCornerRadius", new CornerRadius(0));
        public static readonly DependencyProperty InsideBrushProperty = Dp<Brush>("InsideBrush", Brushes.LightGray);

        public Thickness OutsideThickness { get { return (Thickness)GetValue(OutsideThicknessProperty); } set { SetValue(OutsideThicknessProperty, value); } }
        public CornerRadius OutsideCornerRadius { get { return (CornerRadius)GetValue(OutsideCornerRadiusProperty); } set { SetValue(OutsideCornerRadiusProperty, value); } }
        public Brush OutsideBrush { get { return (Brush)GetValue(OutsideBrushProperty); } set { SetValue(OutsideBrushProperty, value); } }
        public Thickness InsideThickness { get { return (Thickness)GetValue(InsideThicknessProperty); } set { SetValue(InsideThicknessProperty, value); } }
        public CornerRadius InsideCornerRadius { get { return (CornerRadius)GetValue(InsideCornerRadiusProperty); } set { SetValue(InsideCornerRadiusProperty, value); } }
        public Brush InsideBrush { get { return (Brush)GetValue(InsideBrushProperty); } set { SetValue(InsideBrushProperty, value); } }

        /// <summary>The rows.</summary>
        protected readonly Grid Body = new Grid();

        public ccFrame()
        {
            Content = Frame(this, "Outside", Frame(this, "Inside", Body));
        }

        /// <summary>A border whose look follows the prefix+Thickness/CornerRadius/Brush properties of owner.</summary>
        internal static Border Frame(DependencyObject owner, string prefix, UIElement child)
        {
            var b = new Border { Child = child };
            b.SetBinding(Border.BorderThicknessProperty, new Binding(prefix + "Thickness") { Source = owner });
            b.SetBinding(Border.CornerRadiusProperty, new Binding(prefix + "CornerRadius") { Source = owner });
            b.SetBinding(Border.BorderBrushProperty, new Binding(prefix + "Brush") { Source = owner });
            return b;
        }

        /// <summary>Puts the value of property p of this control into grid at row, column (rows are added as needed).</summary>
        protected TextBlock Cell(Grid grid, DependencyProperty p, int row, int column = 0)
        {
            while (grid.RowDefinitions.Count <= row) grid.RowDefinitions.Add(new RowDefinition());
            var text = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center, TextWrapping = TextWrapping.Wrap };
            text.SetBinding(TextBlock.TextProperty, new Binding(p.Name) { Source = this });
            var cell = new Border { Child = text, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(0, 0, 0, 1) };
            Grid.SetRow(cell, row);
            Grid.SetColumn(cell, column);
            grid.Children.Add(cell);
            return text;
        }

        /// <summary>Registers a property that redraws the control (Update) when it changes.</summary>
        protected static DependencyProperty Dp<T>(string name, T value, System.Type owner = null)
        {
            return DependencyProperty.Register(name, typeof(T), owner ?? typeof(ccFrame),
                new PropertyMetadata(value, (d, e) => ((ccFrame)d).Update()));
        }

        /// <summary>Redraws what depends on the state properties.</summary>
        protected virtual void Update() { }

        /// <summary>Row r's Height as a star share.</summary>
        protected void RowShare(Grid grid, int r, double share)
        {
            if (r < grid.RowDefinitions.Count) grid.RowDefinitions[r].Height = new GridLength(share, GridUnitType.Star);
        }
    }
}
