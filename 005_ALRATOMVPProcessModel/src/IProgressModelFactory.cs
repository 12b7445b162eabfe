namespace ALRATO.MVP.ProcessModel
{
    using ALRATO.MVP.ProcessModel.Model;

    /// <summary>
    /// Factory interface for creating progress models.
    /// </summary>
    public interface IProgressModelFactory
    {
        /// <summary>
        /// Create an ALRATO.MVP.ProcessModel.Model.IProgressModel object.
        /// </summary>
        /// <returns>IProgressModel object.</returns>
        IProgressModel CreateProgressModel();
    }
}
