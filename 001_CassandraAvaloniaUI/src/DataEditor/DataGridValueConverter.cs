/*
 * Formats data grid cells for display. A byte array is shown as a caption built from its length,
 * not its content; every other value goes through ObjectToString. ConvertBack returns its input
 * unchanged.
 */
using System;
using System.Globalization;
using Avalonia.Data.Converters;
using ALRATO.CassanrdraUtils;

namespace Cassandra.AvaloniaUI.DataEditor
{
    /// <summary>
    /// Конвертер значений ячейки
    /// </summary>
    internal class DataGridValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is byte[] blob)
                return ValueConverter.GetBlobCaption(blob.Length);
            else
                return ValueConverter.ObjectToString(value);
        }

        /// <summary>
        /// ConvertBack
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value passes through unchanged; no parsing back to the column type takes place
            // here.
            return value;
        }
    }
}
