using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace QwikTouchProControls
{
    /// <summary>
    /// A font family name to the installed FontFamily of that name (so a font combo finds it among
    /// its items), and a chosen FontFamily back to its name.
    /// </summary>
    public class QTPFontFamilyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return DependencyProperty.UnsetValue;
            foreach (FontFamily family in Fonts.SystemFontFamilies)
            {
                if (family.Source == value.ToString()) return family;
            }
            return new FontFamily(value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A combo with nothing selected keeps the control's font.
            return value == null ? Binding.DoNothing : value.ToString();
        }
    }

    /// <summary>"BOLD" to FontWeights.Bold, anything else to Normal.</summary>
    public class QTPFontWeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToString(value).ToUpper() == "BOLD" ? FontWeights.Bold : FontWeights.Normal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>"ITALIC" to FontStyles.Italic, anything else to Normal.</summary>
    public class QTPFontStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToString(value).ToUpper() == "ITALIC" ? FontStyles.Italic : FontStyles.Normal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>A font weight to the bold toggle's state and back ("BOLD" or "NORMAL").</summary>
    public class isFontBoldConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToString(value).ToUpper() == "BOLD";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? "BOLD" : "NORMAL";
        }
    }

    /// <summary>A font style to the italic toggle's state and back ("ITALIC" or "NORMAL").</summary>
    public class isFontItalicConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToString(value).ToUpper() == "ITALIC";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? "ITALIC" : "NORMAL";
        }
    }
}
