using System.Threading.Tasks;

namespace ALRATO.MVP.ProcessModel.View
{
    /// <summary>
    /// Close event callback.
    /// </summary>
    public delegate void NotifyEvent();

    /// <summary>
    /// Interface for a progress view object.
    /// </summary>
    public interface IProgressView
    {
        /// <summary>
        /// Show the progress dialog.
        /// </summary>
        /// <param name="allowAbort">True to allow the user to close the dialog
        /// and ignore further success and error messages.</param>
        Task ShowView(bool allowAbort);

        /// <summary>
        /// Close the dialog.
        /// </summary>
        void CloseView();

        /// <summary>
        /// Display a status message.
        /// </summary>
        /// <param name="message">Message text.</param>
        /// <param name="isWarning">True to display the message as a warning,
        /// false to display it as informational.</param>
        void SetStatusMessage(string message, bool isWarning);

        /// <summary>
        /// Handle an error message.
        /// </summary>
        /// <param name="e">Exception object.</param>
        void SetError(System.Exception e);

        /// <summary>
        /// Put the view into the stopping state.
        /// </summary>
        void SetStopping();

        /// <summary>
        /// Put the view into the finished state.
        /// </summary>
        void SetFinished();

        /// <summary>
        /// Close event fired when the user clicks Cancel or Close.
        /// </summary>
        event NotifyEvent OnClose;
    }
}
