using System;
using System.Globalization;
using Xamarin.Forms;

namespace MeldeVik.Helper
{
    /// <summary>
    /// Colours a transcript row's mark by its opportunity, as the legend at the foot of the kardex
    /// page: green for the first, red for the second.
    /// </summary>
    public class OportunidadConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case 1:
                    return Color.FromHex("#66bb6a");
                case 2:
                    return Color.FromHex("#ef5350");
                default:
                    return Color.Transparent;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
