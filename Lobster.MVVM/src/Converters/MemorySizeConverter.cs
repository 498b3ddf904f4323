/*
 * Formats a numeric memory size as digit-grouped text for WPF bindings, using the two extremes of
 * long as markers and a negative sign to mean a size still rising; non-string targets yield null.
 */
namespace Lobster.MVVM.Converters
{
    using System;
    using System.Windows.Data;

    internal class MemorySizeConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType == typeof(string))
            {
                long v = (long)System.Convert.ChangeType(value, typeof(long));

                if (v == long.MinValue)
                    return ""; // not available
                if (v == long.MaxValue)
                    return "?"; // uknown

                // Example: -1234567 becomes "1,234,567" here and then gains a trailing plus;
                // Math.Abs runs only after the MinValue check, so it cannot overflow.
                string s = string.Format("{0:#,0}", Math.Abs(v));

                if (v < 0)
                    s = s + "+";// still growing

                return s;
            }


            return null;
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
