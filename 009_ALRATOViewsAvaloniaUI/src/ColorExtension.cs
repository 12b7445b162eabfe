/*
 * Converts System.Drawing colors to Avalonia colors channel by channel, alpha included, and can
 * wrap the result in a new solid brush.
 */
using Avalonia.Controls;
using System.Drawing;
using Avalonia.Media;

namespace ALRATO.Views.AvaloniaUI
{
    public static class ColorExtension
    {
        public static Avalonia.Media.IBrush ToSolidBrush(this System.Drawing.Color color)
        {
            return new SolidColorBrush(ToAvaloniaColor(color));
        }

        public static Avalonia.Media.Color ToAvaloniaColor(this System.Drawing.Color color)
        {
            // Example: ARGB 128, 255, 0, 0 keeps the same four bytes and gives a half-transparent
            // red.
            return new Avalonia.Media.Color(color.A, color.R, color.G, color.B); 
        }
    }
}
