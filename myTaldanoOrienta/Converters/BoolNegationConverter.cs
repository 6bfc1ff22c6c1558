/*
 * One-way binding converter that returns the negation of a boolean value; converting back throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace myTaldanoOrienta.Converters
{
    public class BoolNegationConverter : IValueConverter
    {
        /// <summary>
        /// Null or non-boolean input yields false, not true.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => 
            value is Boolean v && !v;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
