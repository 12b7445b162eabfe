/*
 * Describes one context menu entry for CreateContextMenu; when SeparatorAfter is true, a separator
 * line is placed after the entry.
 */
using Avalonia.Media;
using Avalonia.Input;
using System.Windows.Input;

namespace ALRATO.Views.AvaloniaUI
{
    public class ContextMenuItem
    {
        public string Caption { get; set; } = string.Empty;
        public ICommand? Command { get; set; }
        public IImage? Image { get; set; }
        public KeyGesture? Gesture { get; set; }
        public bool SeparatorAfter { get; set; }
    }
}
