using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace QwikTouchProControls
{
    /// <summary>A template's Columns or Rows to its size on the page, 100 units each.</summary>
    public class TemplateSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value) * 100;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// A template's isDirty to its tab title: the file name given as parameter, followed by " *"
    /// while there are unsaved changes.
    /// </summary>
    public class isTemplateDirtyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Path.GetFileName(parameter as string) + (value is bool && (bool)value ? " *" : "");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
