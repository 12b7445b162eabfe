/*
 * Maps completion text to an AvaloniaEdit document segment and the text to insert there.
 */
using AvaloniaEdit.Document;

namespace ALRATO.Views.AvaloniaUI
{
    public delegate void CompletionDataInsertion(string completionText, out ISegment fragment, out string insertionText);
}
