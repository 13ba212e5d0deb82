using System;
using System.Globalization;
using System.Windows.Data;

namespace SimpleShareWPF.Converters
{
    /// <summary>
    /// Converts a bool to one of two values and back.
    /// </summary>
    public class BooleanConverter<T> : IValueConverter
    {
        public BooleanConverter(T trueValue, T falseValue)
        {
            True = trueValue;
            False = falseValue;
        }

        public T True { get; set; }
        public T False { get; set; }

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything but a boxed true, including null, gives False.
            return value is bool && (bool)value ? True : False;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True only for a value equal to True; null or any other value gives false.
            return value is T && Equals((T)value, True);
        }
    }
}
