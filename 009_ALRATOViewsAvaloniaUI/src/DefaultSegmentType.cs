/*
 * Internal choice between two default scopes: the current line or the whole document.
 */
namespace ALRATO.Views.AvaloniaUI
{
    internal enum DefaultSegmentType
    {
        CurrentLine,
        WholeDocument,
    };
}
