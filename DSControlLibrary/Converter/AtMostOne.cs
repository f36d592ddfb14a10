using System;
using System.Globalization;
using System.Windows.Data;

namespace DSControlLibrary.Converter
{
    /// <summary>
    /// True for a number of at most 1: the ranges that DSSliderExtended shows as percentages.
    /// </summary>
    public class AtMostOne : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value, culture) <= 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
