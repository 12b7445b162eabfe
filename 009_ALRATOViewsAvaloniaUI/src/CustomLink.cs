/*
 * Declares an internal callback whose only argument is the clicked hyperlink string.
 */
using Avalonia;
using Avalonia.Controls;

using Markdown.Avalonia;

namespace ALRATO.Views.AvaloniaUI
{
    internal delegate void CustomLinkClickHandler(string hyperlink);
}
