using Avalonia;
using Avalonia.Input.Platform;

namespace ALRATO.Views.AvaloniaUI
{
    public static class Clipboard
    {
        public static void SetText(string value)
        {
            // Blocks the calling thread until the platform clipboard has stored the text.
            IClipboard clipboard = (IClipboard)AvaloniaLocator.Current.GetService(typeof(IClipboard));
            clipboard.SetTextAsync(value).Wait();
        }
    }

}
