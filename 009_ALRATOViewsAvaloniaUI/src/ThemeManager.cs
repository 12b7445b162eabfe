using Avalonia.Controls;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Styling;
using System;
using System.Linq;

namespace ALRATO.Views.AvaloniaUI
{
    /// <summary>
    /// Applies the chosen light or dark look by keeping its style include in slot 0 of a window's
    /// styles.
    /// </summary>
    public static  class ThemeManager
    {
        public static AvaloniaVisualTheme VisualTheme { get; set; }

        public static void SetStyle(Window window)
        {
            var light = new StyleInclude(new Uri("resm:Styles?assembly=ControlCatalog")) 
            {
                Source = new Uri("resm:Avalonia.Themes.Default.Accents.BaseLight.xaml?assembly=Avalonia.Themes.Default")
            };

            var dark = new StyleInclude(new Uri("resm:Styles?assembly=ControlCatalog"))
            {
                Source = new Uri("resm:Avalonia.Themes.Default.Accents.BaseDark.xaml?assembly=Avalonia.Themes.Default")
            };

            // Any theme other than Light or Dark throws NotSupportedException.
            var styleInclude = VisualTheme switch 
            {
                AvaloniaVisualTheme.Light => light,
                AvaloniaVisualTheme.Dark => dark,
                _  => throw new NotSupportedException()
            };

            // Slot 0 is treated as the theme slot. If it is empty or not a StyleInclude, the theme
            // is inserted there.
            if(window.Styles.Count == 0 || !(window.Styles[0] is StyleInclude styleInclude1))
            {
                window.Styles.Insert(0, styleInclude);
            }
            else if(styleInclude.Source != styleInclude1.Source)
            {
                // If slot 0 holds the other accent it is replaced. Otherwise it is some other
                // include, so the theme goes in front and that include is kept.
                var currentStyle = new[] { light, dark }
                    .Where(style => style.Source == styleInclude1.Source)
                    .FirstOrDefault();

                if (currentStyle != null)
                    window.Styles[0] = styleInclude;
                else
                    window.Styles.Insert(0, styleInclude);
            }
        }
    }
}
