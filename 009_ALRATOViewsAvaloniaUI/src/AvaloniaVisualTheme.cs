/*
 * Enumerates the two visual themes; Light is the default value 0.
 */
namespace ALRATO.Views.AvaloniaUI
{
    public enum AvaloniaVisualTheme
    {
        Light,
        Dark,
    }
}
