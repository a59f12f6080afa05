using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace QwikTouchProControls
{
    /// <summary>
    /// A spinner's text to and from the number it edits: a Thickness shows its Left side and a
    /// CornerRadius its TopLeft corner (the spinners set all sides alike), any other value is
    /// written as it is. Back, the text becomes a uniform Thickness or CornerRadius or the
    /// property's number type; text that is no number leaves the property alone.
    /// </summary>
    public class QTPThicknessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Thickness) return ((Thickness)value).Left.ToString();
            if (value is CornerRadius) return ((CornerRadius)value).TopLeft.ToString();
            return value == null ? "" : value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double number;
            if (!double.TryParse(value as string, out number)) return Binding.DoNothing;
            if (targetType == typeof(Thickness)) return new Thickness(number);
            if (targetType == typeof(CornerRadius)) return new CornerRadius(number);
            return System.Convert.ChangeType(number, targetType);
        }
    }
}
