// Stand-in for Xceed.Wpf.Toolkit.ColorPicker (not served by any registry here): a drop-down of
// colour swatches with a hex box, holding SelectedColor and raising SelectedColorChanged.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class ColorPicker : ContentControl
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color?), typeof(ColorPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectedColorChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color?>), typeof(ColorPicker));

        private readonly Border _swatch = new Border { Width = 24, Height = 16, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) };
        private readonly TextBox _text = new TextBox { Width = 90, Margin = new Thickness(4, 0, 4, 0) };
        private readonly Popup _popup = new Popup { StaysOpen = false };

        public ColorPicker()
        {
            ToggleButton drop = new ToggleButton { Content = "▼", Width = 20 };
            drop.Click += (s, e) => _popup.IsOpen = true;
            _popup.PlacementTarget = drop;
            WrapPanel palette = new WrapPanel { Width = 168, Background = Brushes.White };
            // The eighteen swatches are a fixed list in this stub, whereas Xceed's ColorPicker
            // fills its drop-down from its AvailableColors and StandardColors collections.
            foreach (Color c in new[] { Colors.Black, Colors.White, Colors.Red, Colors.Green, Colors.Blue, Colors.Yellow,
                Colors.Cyan, Colors.Magenta, Colors.Orange, Colors.Purple, Colors.Brown, Colors.Gray,
                Colors.DarkRed, Colors.DarkGreen, Colors.DarkBlue, Colors.Pink, Colors.LightGreen, Colors.SkyBlue })
            {
                Button b = new Button { Width = 24, Height = 24, Margin = new Thickness(2), Background = new SolidColorBrush(c) };
                b.Click += (s, e) => { SelectedColor = c; _popup.IsOpen = false; };
                palette.Children.Add(b);
            }
            _popup.Child = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Child = palette };
            _text.LostFocus += (s, e) => ApplyText();
            _text.KeyDown += (s, e) => { if (e.Key == System.Windows.Input.Key.Enter) ApplyText(); };
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(_swatch);
            panel.Children.Add(_text);
            panel.Children.Add(drop);
            panel.Children.Add(_popup);
            Content = panel;
        }

        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<Color?> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        private void ApplyText()
        {
            try
            {
                SelectedColor = (Color)ColorConverter.ConvertFromString(_text.Text);
            }
            catch (System.FormatException)
            {
                _text.Text = SelectedColor?.ToString();
            }
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = (ColorPicker)d;
            Color? color = (Color?)e.NewValue;
            picker._swatch.Background = color.HasValue ? new SolidColorBrush(color.Value) : null;
            picker._text.Text = color?.ToString();
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color?>((Color?)e.OldValue, color, SelectedColorChangedEvent));
        }
    }
}
