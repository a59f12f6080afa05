using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace QwikTouchProControls
{
    /// <summary>A data grid's GridLines ("All", "Horizontal", "Vertical", "None") to its grid lines.</summary>
    public class GridlinesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (System.Convert.ToString(value).ToUpper())
            {
                case "HORIZONTAL": return DataGridGridLinesVisibility.Horizontal;
                case "VERTICAL": return DataGridGridLinesVisibility.Vertical;
                case "NONE": return DataGridGridLinesVisibility.None;
                default: return DataGridGridLinesVisibility.All;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// A data grid's GridLines to the border of its column headers, so the header lines follow
    /// the cell lines: a right edge for vertical lines, a bottom edge for horizontal ones.
    /// </summary>
    public class HeaderGridlinesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (System.Convert.ToString(value).ToUpper())
            {
                case "HORIZONTAL": return new Thickness(0, 0, 0, 1);
                case "VERTICAL": return new Thickness(0, 0, 1, 0);
                case "NONE": return new Thickness(0);
                default: return new Thickness(0, 0, 1, 1);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
