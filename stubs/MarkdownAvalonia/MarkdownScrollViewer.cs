// Stand-in for the Markdown viewer package, which is served here only for Avalonia 12: it shows
// the Markdown text as it is, wrapped, in a scroll viewer.
using Avalonia.Controls;
using Avalonia.Media;

namespace Markdown.Avalonia
{
    public class MarkdownScrollViewer : ScrollViewer
    {
        private readonly TextBlock mText = new TextBlock { TextWrapping = TextWrapping.Wrap };

        public MarkdownScrollViewer()
        {
            Content = mText;
        }

        public string Markdown
        {
            get => mText.Text;
            set => mText.Text = value;
        }
    }
}
