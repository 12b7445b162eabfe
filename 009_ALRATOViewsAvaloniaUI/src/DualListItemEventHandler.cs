/*
 * Callback that identifies the affected list item only by its caption string.
 */
namespace ALRATO.Views.AvaloniaUI
{
    public delegate void DualListItemEventHandler(string itemCaption);
}
