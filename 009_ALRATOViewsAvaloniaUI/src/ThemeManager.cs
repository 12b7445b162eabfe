using Avalonia.Controls;
using Avalonia.Styling;
using System;

namespace ALRATO.Views.AvaloniaUI
{
    /// <summary>
    /// Applies the chosen light or dark look to a window as its theme variant.
    /// </summary>
    public static  class ThemeManager
    {
        public static AvaloniaVisualTheme VisualTheme { get; set; }

        public static void SetStyle(Window window)
        {
            // Any theme other than Light or Dark throws NotSupportedException.
            window.RequestedThemeVariant = VisualTheme switch 
            {
                AvaloniaVisualTheme.Light => ThemeVariant.Light,
                AvaloniaVisualTheme.Dark => ThemeVariant.Dark,
                _  => throw new NotSupportedException()
            };
        }
    }
}
