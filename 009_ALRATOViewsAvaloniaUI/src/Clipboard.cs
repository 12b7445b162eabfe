/*
 * Copies text to the clipboard of the main window's top level and blocks until the asynchronous
 * set finishes.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input.Platform;

namespace ALRATO.Views.AvaloniaUI
{
    public static class Clipboard
    {
        public static void SetText(string value)
        {
            IClipboard clipboard = TopLevel.GetTopLevel(FormBase.gMainWindow).Clipboard;
            clipboard.SetTextAsync(value).Wait();
        }
    }

}
