/*
 * Connects a progress model to a progress view. The constructor subscribes to the model's events
 * and to the view's close event, and each handler forwards to the matching call on the other side.
 * A user close goes to the model's CloseRequest. The model's close event closes the view and
 * detaches every handler, so after the first close the presenter relays nothing more.
 */
using ALRATO.MVP.ProcessModel.Model;
using ALRATO.MVP.ProcessModel.View;
using System;

namespace ALRATO.MVP.ProcessModel.Presenter
{
    /// <summary>
    /// Presenter class that links the progress model and progress view.
    /// </summary>
    public class ProgressPresenter : IProgressPresenter
    {
        private readonly IProgressModel mModel;
        private readonly IProgressView mView;

        /// <summary>
        /// Constructor: Sets up the progress presenter and adds event handling.
        /// </summary>
        /// <param name="model">Progress model.</param>
        /// <param name="view">Progress view.</param>
        public ProgressPresenter(IProgressModel model, IProgressView view)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            mModel = model;
            mView = view;
            // Handlers are attached in the constructor, before the model's Start can run, so every
            // event raised during a run reaches the view.
            mModel.OnError += ModelError;
            mModel.OnFinished += ModelFinished;
            mModel.OnMessage += ModelMessage;
            mModel.OnShowView += ModelShowView;
            mModel.OnStopping += ModelStopping;
            mModel.OnClose += ModelClose;
            mView.OnClose += ViewClose;
        }

        private void ViewClose()
        {
            mModel.CloseRequest();
        }

        private void ModelClose()
        {
            // ViewClose is detached before CloseView, so an OnClose the view raises while closing
            // no longer loops back into the model's CloseRequest.
            mView.OnClose -= ViewClose;
            mView.CloseView();

            mModel.OnError -= ModelError;
            mModel.OnFinished -= ModelFinished;
            mModel.OnMessage -= ModelMessage;
            mModel.OnShowView -= ModelShowView;
            mModel.OnStopping -= ModelStopping;
            mModel.OnClose -= ModelClose;
        }

        private void ModelStopping()
        {
            mView.SetStopping();
        }

        private async System.Threading.Tasks.Task ModelShowView()
        {
            // AllowAbort is read when the view is shown, and the view uses it to decide whether
            // the user may close early. The returned task is what the model's Start awaits last.
            await mView.ShowView(mModel.AllowAbort);
        }

        private void ModelMessage(string message, bool isWarning)
        {
            mView.SetStatusMessage(message, isWarning);
        }

        private void ModelFinished()
        {
            mView.SetFinished();
        }

        private void ModelError(Exception e)
        {
            mView.SetError(e);
        }
        
        /// <summary>
        /// Progress model.
        /// </summary>
        public IProgressModel Model
        {
            get
            {
                return mModel;
            }
        }
    }
}
