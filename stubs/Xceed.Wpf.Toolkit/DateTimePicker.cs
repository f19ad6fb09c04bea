// Stand-in for the DateTimePicker of the Extended.Wpf.Toolkit package, which no registry here
// serves. It holds only what MainWindow uses: Value, ValueChanged, and a text box in which a
// user types a date and time.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class DateTimePicker : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(DateTime?), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(DateTimePicker));

        private readonly TextBox textBox = new TextBox();

        public DateTimePicker()
        {
            textBox.LostFocus += (sender, e) => ReadText();
            Content = textBox;
        }

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        // Empty text clears the value; text that is no date and time is replaced by the value.
        private void ReadText()
        {
            DateTime parsed;
            if (string.IsNullOrWhiteSpace(textBox.Text))
                Value = null;
            else if (DateTime.TryParse(textBox.Text, out parsed))
                Value = parsed;
            textBox.Text = Value.ToString();
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DateTimePicker picker = (DateTimePicker)d;
            picker.textBox.Text = picker.Value.ToString();
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }
    }
}
