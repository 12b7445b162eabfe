/*
 * Callback passing the LogViewControl that raised it and the clicked hyperlink string.
 */
using ALRATO.MVP.Views;

namespace ALRATO.Views.AvaloniaUI
{
    public delegate void LogViewControlHyperlinkClickHandler(LogViewControl sender, string hyperlink);
}
