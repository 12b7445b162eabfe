using ALRATO.MVP.ProcessModel.Model;

namespace ALRATO.MVP.ProcessModel.Presenter
{
    /// <summary>
    /// Interface for a ProgressPresenter object.
    /// </summary>
    public interface IProgressPresenter
    {
        /// <summary>
        /// Progress model object.
        /// </summary>
        IProgressModel Model { get; }
    }
}
