/*
 * Turns a boolean into a status brush for WPF bindings: true gives green and false gives red.
 * Conversion runs one way only, and converting back raises NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace DORRIVIO.ConfigurationTool.UI.Converters
{
    [ValueConversion(typeof (bool), typeof (Brush))]
    public class BoolToColorStateConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any binding target whose type is not exactly Brush is rejected with an exception.
            if (targetType != typeof(Brush))
                throw new InvalidOperationException("The target must be a boolean");

            return (bool) value ? Brushes.Green :  Brushes.Red;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
