namespace ALRATO.MVP.ProcessModel.Model
{
    /// <summary>
    /// Interface through which a progress action can communicate back to the 
    /// Progress control.
    /// </summary>
    public interface IProgressActionManager
    {
        /// <summary>
        /// Sets the status message on the Progress control.
        /// </summary>
        /// <param name="message">Message text.</param>
        /// <param name="isWarning">True for a warning message, false for an
        /// informational message.</param>
        void SetStatusMessage(string message, bool isWarning);

        /// <summary>
        /// Retrieves the stopping status of the Progress control.
        /// </summary>
        bool Stopping { get; }
    }
}
