using System;
using System.Globalization;
using System.Windows.Data;

namespace QwikTouchProControls
{
    /// <summary>
    /// A date/time format to the current time written in it. The parameter "offset;type" moves
    /// the time by offset Seconds, Minutes, Hours or Days first, e.g. "-2;Hours".
    /// </summary>
    public class DateTimeFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime time = DateTime.Now;
            string[] offset = (parameter as string ?? "").Split(';');
            decimal amount;
            if (offset.Length == 2 && decimal.TryParse(offset[0], out amount))
            {
                switch (offset[1].ToUpper())
                {
                    case "SECONDS": time = time.AddSeconds((double)amount); break;
                    case "MINUTES": time = time.AddMinutes((double)amount); break;
                    case "HOURS": time = time.AddHours((double)amount); break;
                    case "DAYS": time = time.AddDays((double)amount); break;
                }
            }
            return time.ToString(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
