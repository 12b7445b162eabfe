/*
 * Callback passing the script editor and its newly selected text as a string.
 */
namespace ALRATO.Views.AvaloniaUI
{
    public delegate void ScriptEditorControlSelectedTextChanged(ScriptEditorControlBase sender, string selectedText);
}
