using System;
using System.Globalization;
using System.Windows.Data;

namespace QwikTouchProControls
{
    /// <summary>
    /// The VideoSource text of a video control (a "\Media\..." name, a full path or a URL) to the
    /// Uri a MediaElement plays.
    /// </summary>
    public class QTPVideoSourceConverter : IValueConverter
    {
        private string _mediaFolder;

        public QTPVideoSourceConverter(string mediaFolder)
        {
            _mediaFolder = mediaFolder;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return QTPImageSourceConverter.MediaUri(value as string, _mediaFolder);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
