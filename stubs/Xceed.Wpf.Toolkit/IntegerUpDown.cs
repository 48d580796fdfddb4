// Stand-in for Xceed.Wpf.Toolkit.IntegerUpDown (not served by any registry here): a number box
// with up and down buttons that keeps Value within Minimum..Maximum and raises ValueChanged.
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class IntegerUpDown : ContentControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(int?), typeof(IntegerUpDown), new PropertyMetadata(int.MinValue, OnLimitChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(int?), typeof(IntegerUpDown), new PropertyMetadata(int.MaxValue, OnLimitChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(IntegerUpDown));

        private readonly TextBox _text = new TextBox { MinWidth = 40, VerticalContentAlignment = VerticalAlignment.Center };

        public IntegerUpDown()
        {
            Button up = new Button { Content = "▲", FontSize = 6, Padding = new Thickness(2, 0, 2, 0) };
            Button down = new Button { Content = "▼", FontSize = 6, Padding = new Thickness(2, 0, 2, 0) };
            // Each button here steps by a fixed 1, whereas Xceed's IntegerUpDown steps by its
            // Increment property, which defaults to 1.
            up.Click += (s, e) => Value = (Value ?? 0) + 1;
            down.Click += (s, e) => Value = (Value ?? 0) - 1;
            _text.LostFocus += (s, e) => ApplyText();
            _text.KeyDown += (s, e) => { if (e.Key == System.Windows.Input.Key.Enter) ApplyText(); };
            StackPanel buttons = new StackPanel();
            buttons.Children.Add(up);
            buttons.Children.Add(down);
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Right);
            panel.Children.Add(buttons);
            panel.Children.Add(_text);
            Content = panel;
        }

        public int? Value
        {
            get { return (int?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int? Minimum
        {
            get { return (int?)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public int? Maximum
        {
            get { return (int?)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private void ApplyText()
        {
            if (int.TryParse(_text.Text, out int n))
            {
                Value = n;
            }
            _text.Text = Value?.ToString();
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            IntegerUpDown box = (IntegerUpDown)d;
            int? v = (int?)baseValue;
            if (!v.HasValue)
            {
                return v;
            }
            if (box.Maximum.HasValue && v > box.Maximum)
            {
                v = box.Maximum;
            }
            if (box.Minimum.HasValue && v < box.Minimum)
            {
                v = box.Minimum;
            }
            return v;
        }

        private static void OnLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntegerUpDown box = (IntegerUpDown)d;
            box._text.Text = ((int?)e.NewValue)?.ToString();
            box.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }
    }
}
