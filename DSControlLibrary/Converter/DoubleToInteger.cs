/*
 * Scales numbers by 100 for WPF bindings: Convert turns a value into a whole number a hundred
 * times larger, and ConvertBack divides by 100 to a float. Both parse the value's text form, and
 * return 0 when the value is null or does not parse.
 */
using System;
using System.Windows.Data;

namespace DSControlLibrary.Converter
{
    public class DoubleToInteger : System.Windows.Data.IValueConverter
    {
        public DoubleToInteger()
        {
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return 0;
            }
            double dValue;
            if (double.TryParse(value.ToString(), out dValue))
            {
                // System.Convert.ToInt32 rounds half to even, so 0.125 becomes 12.5 and then 12,
                // not 13.
                return System.Convert.ToInt32(dValue * 100);
            }
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return 0;
            }
            double dValue;
            if (double.TryParse(value.ToString(), out dValue))
            {
                // Reverses the scaling, so 75 gives 0.75f.
                return (float)(dValue / 100);
            }
            return 0;
        }
    }
}
