/*
 * Base contract for modal dialogs with OK and Cancel buttons, shown through ShowDialogAsync.
 */
using System.Threading.Tasks;
using ALRATO.MVP.Views.ViewControl;

namespace ALRATO.MVP.Views
{
    /// <summary>
    /// Handlers set allowClose to decide whether the close request goes ahead.
    /// </summary>
    public delegate void DialogViewClosePressedDelegate(out bool allowClose);

    public interface IDialogView
    {
        Task ShowDialogAsync();

        void CloseView();

        IButtonViewControl Ok { get; }

        IButtonViewControl Cancel { get; }

        event DialogViewClosePressedDelegate OnClosePressed;
    }
}
