/*
 * Given the chosen completion text and cursor offset, yields the fragment span and the text to
 * insert.
 */
namespace ALRATO.Views.AvaloniaUI
{
    public delegate void ScriptEditorControlCompletionInsertion(ScriptEditorControlBase sender, string completionText, int cursorOffset,
        out int fragmentStart, out int fragmentLength, out string insertionText);
}
