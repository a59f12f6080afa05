/*
 * Converts the ImageStretch text to a WPF Stretch for display, and to and from a bool for a
 * toggle.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace QwikTouchProControls
{
    /// <summary>An image control's ImageStretch ("FILL" or "UNIFORM") to its Stretch.</summary>
    public class QTPImageStretchConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value becomes "" through Convert.ToString, so it gives Uniform, as does any
            // other text.
            return System.Convert.ToString(value).ToUpper() == "FILL" ? Stretch.Fill : Stretch.Uniform;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>An ImageStretch to the stretch toggle's state and back ("FILL" or "UNIFORM").</summary>
    public class isImageStretchConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToString(value).ToUpper() == "FILL";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value, such as an indeterminate toggle, writes "UNIFORM".
            return value is bool && (bool)value ? "FILL" : "UNIFORM";
        }
    }
}
