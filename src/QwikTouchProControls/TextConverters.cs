using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace QwikTouchProControls
{
    /// <summary>
    /// An alignment ("Left", "Center", "Right", "Top", "Bottom") to whether it is the one the
    /// toggle's parameter names; a toggle that is checked writes its parameter back.
    /// </summary>
    public class QTPTextAlignConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToString(value).ToUpper() == System.Convert.ToString(parameter).ToUpper();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? parameter : Binding.DoNothing;
        }
    }

    /// <summary>
    /// A wrap flag (TextWrapping, WrapDataGridText; true or "True") to TextWrapping.Wrap, anything
    /// else to NoWrap.
    /// </summary>
    public class QTPTextWrapConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToString(value).ToUpper() == "TRUE" ? TextWrapping.Wrap : TextWrapping.NoWrap;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>A data grid column's "Left", "Center" or "Right" to its TextAlignment.</summary>
    public class QTPDGTextAlignmentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (System.Convert.ToString(value).ToUpper())
            {
                case "CENTER": return TextAlignment.Center;
                case "RIGHT": return TextAlignment.Right;
                default: return TextAlignment.Left;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>A data grid column's "Left", "Center" or "Right" to its header's HorizontalAlignment.</summary>
    public class QTPDGHorizontalAlignmentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (System.Convert.ToString(value).ToUpper())
            {
                case "CENTER": return HorizontalAlignment.Center;
                case "RIGHT": return HorizontalAlignment.Right;
                default: return HorizontalAlignment.Left;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
