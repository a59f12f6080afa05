using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace QwikTouchProControls
{
    /// <summary>
    /// A QTPGradient to a Brush: an "IMAGE" fill to an ImageBrush of its file, one stop to a
    /// solid colour, "RADIAL" to a radial gradient from OriginX/Y, any other type to a linear
    /// gradient from StartPoint1/2 to EndPoint1/2. No gradient gives a transparent brush, so a
    /// page or viewer without a background still takes clicks and drops; one without stops gives
    /// no brush.
    /// </summary>
    public class QTPColorConverter : IValueConverter
    {
        private string _mediaFolder;

        public QTPColorConverter(string mediaFolder)
        {
            _mediaFolder = mediaFolder;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            QTPGradient gradient = value as QTPGradient;
            if (gradient == null) return Brushes.Transparent;

            if (gradient.Type != null && gradient.Type.ToUpper() == "IMAGE")
            {
                BitmapImage bitmap = QTPImageSourceConverter.LoadMediaBitmap(gradient.ImageSource, _mediaFolder);
                if (bitmap == null) return null;
                return new ImageBrush(bitmap);
            }

            if (gradient.GradientStops == null || gradient.GradientStops.Count == 0) return null;
            if (gradient.GradientStops.Count == 1) return new SolidColorBrush(gradient.GradientStops[0].GradientColor);

            GradientBrush brush;
            if (gradient.Type != null && gradient.Type.ToUpper() == "RADIAL")
            {
                brush = new RadialGradientBrush() { GradientOrigin = new Point(gradient.OriginX, gradient.OriginY) };
            }
            else
            {
                brush = new LinearGradientBrush() { StartPoint = new Point(gradient.StartPoint1, gradient.StartPoint2), EndPoint = new Point(gradient.EndPoint1, gradient.EndPoint2) };
            }
            foreach (QTPGradientStop stop in gradient.GradientStops)
            {
                brush.GradientStops.Add(new GradientStop(stop.GradientColor, stop.Offset));
            }
            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
