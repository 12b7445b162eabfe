/*
 * Parameterless callback, so handlers must read any changed value from the control.
 */
namespace ALRATO.Views.AvaloniaUI
{
    public delegate void ControlValueChangedDelegate();
}
