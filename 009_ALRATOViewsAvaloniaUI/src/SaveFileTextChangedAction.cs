/*
 * Callback carrying the file-save control's current text as a plain string.
 */
namespace ALRATO.Views.AvaloniaUI
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public delegate void SaveFileTextChangedAction(string text);
}
