/*
 * Yes/No and Yes/No/Cancel confirmation contracts; the view keeps obsolete synchronous variants
 * beside the async ones, while IConfirmationDialogForm has only the async pair.
 */
using System;
using System.Threading.Tasks;

namespace ALRATO.MVP.Views
{
    public enum ConfirmationDialogViewResult
    {
        Yes,
        No,
        Cancel
    }

    public interface IConfirmationDialogView
    {
        /// <summary>
        /// The task's result reports which of the three buttons was chosen.
        /// </summary>
        Task<ConfirmationDialogViewResult> ShowYesNoCancelDialogAsync(string message);
        Task<bool> ShowYesNoDialogAsync(string message);

        [Obsolete("Use Async")]
        ConfirmationDialogViewResult ShowYesNoCancelDialog(string message);

        [Obsolete("Use Async")]
        bool ShowYesNoDialog(string message);
    }

    public interface IConfirmationDialogForm
    {
        Task<ConfirmationDialogViewResult> ShowYesNoCancelDialogAsync(string message);
        Task<bool> ShowYesNoDialogAsync(string message);
    }
}
