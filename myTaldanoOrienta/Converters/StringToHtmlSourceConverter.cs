/*
 * Turns a bound string into a WebView source: strings starting with "http" pass through unchanged
 * as a URL, and any other string is wrapped as inline HTML.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace myTaldanoOrienta.Converters
{
    public class StringToHtmlSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or non-string values give null.
            if (!(value is String s))
                return null;

            if (s.StartsWith("http"))
                return value;

            return new HtmlWebViewSource()
            {
                BaseUrl = "webview.example",
                Html = s
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => 
            throw new NotSupportedException();
    }
}
