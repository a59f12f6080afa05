using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace QwikTouchProControls
{
    /// <summary>
    /// The ImageSource text of an image control (a "\Media\..." name kept in the media folder, a
    /// full path or a URL, or a data field holding one) to a bitmap. The image's pixel size is
    /// recorded on the control as ImageWidthActual/ImageHeightActual.
    /// </summary>
    public class QTPImageSourceConverter : IValueConverter
    {
        private QTPControl _control;
        private string _mediaFolder;

        public QTPImageSourceConverter(QTPControl control, string mediaFolder)
        {
            _control = control;
            _mediaFolder = mediaFolder;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BitmapImage bitmap = LoadMediaBitmap(value as string, _mediaFolder);
            if (bitmap == null) return null;
            if (!bitmap.IsDownloading)
            {
                _control.ImageWidthActual = bitmap.PixelWidth;
                _control.ImageHeightActual = bitmap.PixelHeight;
            }
            return bitmap;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The bitmap of a media name (see MediaUri), or null. The file is read at once, so it is
        /// not kept locked in the media folder.
        /// </summary>
        internal static BitmapImage LoadMediaBitmap(string source, string mediaFolder)
        {
            Uri uri = MediaUri(source, mediaFolder);
            if (uri == null) return null;
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.UriSource = uri;
            bitmap.EndInit();
            return bitmap;
        }

        /// <summary>
        /// A media name as stored in a template to a Uri: "\Media\b.png" is the file b.png in the
        /// media folder, anything else is taken as a full path or URL. Empty text, text that is no
        /// absolute path or URL, and a file that does not exist give null.
        /// </summary>
        internal static Uri MediaUri(string source, string mediaFolder)
        {
            if (string.IsNullOrEmpty(source)) return null;
            if (source.StartsWith(@"\Media"))
            {
                source = mediaFolder + @"\" + Path.GetFileName(source);
            }
            Uri uri;
            if (!Uri.TryCreate(source, UriKind.Absolute, out uri)) return null;
            if (uri.IsFile && !File.Exists(uri.LocalPath)) return null;
            return uri;
        }
    }
}
