/*
 * Notification callback that carries only the ScriptEditorControlBase that raised it.
 */
namespace ALRATO.Views.AvaloniaUI
{
    public delegate void ScriptEditorControlNotifyEvent(ScriptEditorControlBase sender);
}
