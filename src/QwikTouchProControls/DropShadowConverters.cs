using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Effects;

namespace QwikTouchProControls
{
    /// <summary>A QTPDropShadow to a DropShadowEffect; no shadow gives no effect.</summary>
    public class DropShadowConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            QTPDropShadow shadow = value as QTPDropShadow;
            if (shadow == null) return null;
            return new DropShadowEffect() { Color = shadow.ShadowColor, ShadowDepth = shadow.ShadowDepth, BlurRadius = shadow.BlurRadius };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// A QTPDropShadow to its depth as spinner text ("0" with no shadow). The spinner's value
    /// handler writes the depth, so the text is not written back.
    /// </summary>
    public class DropShadowDepthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            QTPDropShadow shadow = value as QTPDropShadow;
            return shadow == null ? "0" : shadow.ShadowDepth.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// A QTPDropShadow to its blur radius as spinner text ("0" with no shadow). The spinner's
    /// value handler writes the blur, so the text is not written back.
    /// </summary>
    public class DropShadowRadiusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            QTPDropShadow shadow = value as QTPDropShadow;
            return shadow == null ? "0" : shadow.BlurRadius.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
