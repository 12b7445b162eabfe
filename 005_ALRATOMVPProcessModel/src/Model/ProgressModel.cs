using System;
using System.Threading;
using System.Threading.Tasks;

namespace ALRATO.MVP.ProcessModel.Model
{
    /// <summary>
    /// Progress model class for use by Progress controls.
    /// </summary>
    public class ProgressModel : IProgressModel, IProgressActionManager
    {
        private bool mFinished = false;
        private Exception mError = null;
        private bool mStopping = false;
        private bool mAllowAbort = false;
        private bool mCloseOnSuccess = false;
        private bool mIsAborted = false;
        private bool mHasWarnings = false;
        private SynchronizationContext mSyncContext;

        /// <summary>
        /// Begin execution of the progress control.
        /// </summary>
        /// <param name="progressAction">Callback that performs the required
        /// action.</param>
        /// <returns>Asynchronous task.</returns>
        public async Task Start(ProgressAction progressAction)
        {
            mIsAborted = false;
            mStopping = false;
            mFinished = false;
            mError = null;
            mHasWarnings = false;
            // Captured before any await so that messages sent from the worker thread can be
            // marshalled back to the caller's thread, normally the UI thread.
            mSyncContext = SynchronizationContext.Current;
            // The view is shown first but not awaited yet; a modal ShowView would otherwise block
            // the job from ever starting.
            Task viewTask = OnShowView();
            try
            {
                // The action runs on a thread pool thread, and an exception it throws is rethrown
                // here by the await and kept as mError.
                await Task.Factory.StartNew(() =>
                {
                    progressAction(this);
                });
            }
            catch (Exception e)
            {
                mError = e;
            }

            mFinished = true;
            // The job counts as aborted only if a close request arrived before it ended; a request
            // that comes after mFinished is set never sets this.
            mIsAborted = mStopping;
            if (mError != null)
            {
                OnError?.Invoke(mError);
            }
            OnFinished?.Invoke();
            // The dialog closes by itself after an abort, or after a success with CloseOnSuccess
            // set and no warning ever sent. Otherwise it stays open until the user closes it.
            if (mIsAborted || (mError == null && mCloseOnSuccess && !mHasWarnings))
            {
                OnClose?.Invoke();
            }
            await viewTask;            
        }

        /// <summary>
        /// Request a close operation.
        /// </summary>
        public void CloseRequest()
        {
            // With AllowAbort set, or once the job is done, the dialog closes at once. Otherwise
            // the job keeps running, the view only enters the stopping state, and the action is
            // expected to check Stopping and return.
            if (mAllowAbort || mFinished)
            {
                mStopping = !mFinished;
                OnClose();
            }
            else
            {
                mStopping = true;
                OnStopping();
            }
        }

        /// <summary>
        /// Set the mAllowAbort field.
        /// </summary>
        public bool AllowAbort
        {
            get
            {
                return mAllowAbort;
            }
            set
            {
                mAllowAbort = value;
            }
        }

        /// <summary>
        /// Set the mCloseOnSuccess field.
        /// </summary>
        public bool CloseOnSuccess
        {
            get
            {
                return mCloseOnSuccess;
            }
            set
            {
                mCloseOnSuccess = value;
            }
        }

        /// <summary>
        /// Getter for the mIsAborted field. Signals that the task was not
        /// completed.
        /// </summary>
        public bool IsAborted
        {
            get
            {
                return mIsAborted;
            }
        }

        /// <summary>
        /// Interface method used by clients to display a progress message.
        /// </summary>
        /// <param name="message">Message text.</param>
        /// <param name="isWarning">True for a warning message, false for an
        /// informational message.</param>
        void IProgressActionManager.SetStatusMessage(string message, 
            bool isWarning)
        {
            // Messages with no subscriber are dropped, and a dropped warning does not set
            // mHasWarnings.
            if (OnMessage != null)
            {
                // Called from the worker thread, the message is sent synchronously to the captured
                // context, so the worker waits until the view has shown it. If Current is null on
                // both sides, the message is delivered directly.
                if (mSyncContext != SynchronizationContext.Current)
                {
                    mSyncContext.Send(o =>
                    {
                        DoSetStatusMessage(message, isWarning);
                    }, null);
                }
                else
                {
                    DoSetStatusMessage(message, isWarning);
                }
            }
        }

        private void DoSetStatusMessage(string message, bool isWarning)
        {
            if (isWarning)
            {
                mHasWarnings = true;
            }
            OnMessage?.Invoke(message, isWarning);
        }

        /// <summary>
        /// Getter for the mStopping flag. Reflects whether the task is awaiting
        /// completion followup a Close request.
        /// </summary>
        bool IProgressActionManager.Stopping
        {
            get
            {
                return mStopping;
            }
        }

        /// <summary>
        /// Event that fires on Progress View ShowDialog.
        /// </summary>
        public event ProgressModelShowViewDelegate OnShowView;
        /// <summary>
        /// Event that fires while the model is awaiting the end of a Progress Action;
        /// </summary>
        public event ProgressModelNotifyDelegate OnStopping;
        /// <summary>
        /// EVent that fires when the task is completed.
        /// </summary>
        public event ProgressModelNotifyDelegate OnFinished;
        /// <summary>
        /// Event that fires on status message received.
        /// </summary>
        public event ProgressModelMessageDelegate OnMessage;
        /// <summary>
        /// Event that fires on uncaught error returned from the Progress Action.
        /// </summary>
        public event ProgressModelErrorDelegate OnError;
        /// <summary>
        /// Event that fires on task completion to close the dialog.
        /// </summary>
        public event ProgressModelNotifyDelegate OnClose;
    }
}
