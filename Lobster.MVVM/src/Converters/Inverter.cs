/*
 * Value converter that negates a double, so 2.5 becomes -2.5; ConvertBack reuses Convert because
 * negating twice gives back the first value. Any other value or target type throws
 * NotSupportedException.
 */
using System;
using System.Windows.Data;

namespace Lobster.MVVM.Converters
    {
    //
    // Odwraca wartośc double
    //
    class Inverter : IValueConverter
        {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
            if (targetType == typeof(double) && value is double)
                {
                return -((double) value);
                }
            throw new NotSupportedException();
            }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
            return Convert(value, targetType, parameter, culture);
            }
        }
    }
