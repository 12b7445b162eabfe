using Avalonia;
using Avalonia.Media;

using Avalonia.Controls;


namespace ALRATO.Views.AvaloniaUI
{
    /// <summary>
    /// Carries the newly chosen colour to the listener.
    /// </summary>
    public delegate void ColorBoxValueChangedAction(Color color);
}
