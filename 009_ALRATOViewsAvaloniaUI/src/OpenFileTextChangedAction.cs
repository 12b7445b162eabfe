/*
 * Callback carrying the file-open control's current text as a plain string.
 */
namespace ALRATO.Views.AvaloniaUI
{
    public delegate void OpenFileTextChangedAction(string text);
}
