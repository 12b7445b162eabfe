/*
 * Callback that receives a numeric box's text as a raw string, not as a parsed number.
 */
namespace ALRATO.Views.AvaloniaUI
{
    public delegate void NumericBoxTextChangedAction(string text);
}
