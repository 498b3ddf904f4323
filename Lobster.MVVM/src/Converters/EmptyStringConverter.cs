/*
 * Converter for one-way bindings that substitutes the converter parameter, which must be a string,
 * whenever the bound value is null or empty; any other string passes through unchanged, and
 * ConvertBack is not supported.
 */
using System;
using System.Windows.Data;

namespace Lobster.MVVM.Converters
{
    public class EmptyStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(parameter is string))
                throw new ArgumentException("parameter (fallback value) must be of type string");

            // The parameter is checked first, so a missing fallback throws even when the value is
            // null.
            if (value == null)
                return parameter;

            if (!(value is string))
                throw new ArgumentException("value must be of type string");

            if ((value as string).Length == 0)
                return parameter;

            return value as string;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
