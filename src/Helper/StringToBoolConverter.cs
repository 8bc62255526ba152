using System;
using System.Globalization;
using Xamarin.Forms;

namespace MeldeVik.Helper
{
    /// <summary>
    /// Lets the calendar list hide an entry's description label when the entry has no description.
    /// </summary>
    public class StringToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Non-string values also give false, because the as cast turns them into null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Verifica si el valor es null o vacío, devuelve false en ese caso
            return !string.IsNullOrEmpty(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool state)
            {
                return state ? "valor_cuando_es_true" : null;
            }

            return null;
        }
    }
}
