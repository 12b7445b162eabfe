using System;
using System.Threading.Tasks;

namespace ALRATO.MVP.ProcessModel.Model
{
    /// <summary>
    /// Interface for a Progress control model object.
    /// </summary>
    public interface IProgressModel
    {
        /// <summary>
        /// Begin execution of the progress control.
        /// </summary>
        /// <param name="progressAction">Callback that performs the required
        /// action.</param>
        /// <returns>Asynchronous task.</returns>
        Task Start(ProgressAction progressAction);

        /// <summary>
        /// Request a close operation.
        /// </summary>
        void CloseRequest();

        /// <summary>
        /// Getter/setter for the AllowAbort flag.
        /// </summary>
        bool AllowAbort { get; set; }

        /// <summary>
        /// Getter/setter for the CloseOnSuccess flag.
        /// </summary>
        bool CloseOnSuccess { get; set; }

        /// <summary>
        /// Getter for the IsAborted flag.
        /// </summary>
        bool IsAborted { get; }

        /// <summary>
        /// Event that fires on Progress View ShowDialog.
        /// </summary>
        event ProgressModelShowViewDelegate OnShowView;

        /// <summary>
        /// Event that fires on model close request while the model is awaiting
        /// the end of a Progress Action.
        /// </summary>
        event ProgressModelNotifyDelegate OnStopping;

        /// <summary>
        /// Event that fires when the task is completed.
        /// </summary>
        event ProgressModelNotifyDelegate OnFinished;

        /// <summary>
        /// Event that fires on status message received.
        /// </summary>
        event ProgressModelMessageDelegate OnMessage;

        /// <summary>
        /// Event that fires on uncaught error returned from the Progress Action.
        /// </summary>
        event ProgressModelErrorDelegate OnError;

        /// <summary>
        /// Event that fires on task completion to close the dialog.
        /// </summary>
        event ProgressModelNotifyDelegate OnClose;
    }
}
