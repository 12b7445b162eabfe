/*
 * Contract for showing a DialogControlBase asynchronously and later closing that same control.
 */
using System.Threading.Tasks;

using Avalonia.Controls;

namespace ALRATO.Views.AvaloniaUI
{
    public interface IDialogHost
    {
        Task ShowDialogAsync(DialogControlBase userControl);
        void CloseDialog(DialogControlBase userControl);
    }
}
