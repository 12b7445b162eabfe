using ALRATO.MVP.ProcessModel.Model;
using System;
using System.Threading.Tasks;

namespace ALRATO.MVP.ProcessModel.Model
{
    /// <summary>
    /// Callback class used to execute a task.
    /// </summary>
    /// <param name="actionManager">Progress action manager object.</param>
    public delegate void ProgressAction(IProgressActionManager actionManager);

    /// <summary>
    /// Callback class for asynchronous operations that provide OnProgress 
    /// notification and provide for completion and error messaging.
    /// </summary>
    /// <param name="message">Message text from the status message.</param>
    /// <param name="isWarning">True for a warning message, false for information.</param>
    public delegate void ProgressModelMessageDelegate(string message, 
        bool isWarning);

    /// <summary>
    /// Callback class for asynchronous operations that provide OnProgress 
    /// notification and provide for completion and error messaging.
    /// </summary>
    /// <param name="e">Exception object.</param>
    public delegate void ProgressModelErrorDelegate(Exception e);

    /// <summary>
    /// Callback class for notification from the model.
    /// </summary>
    public delegate void ProgressModelNotifyDelegate();

    /// <summary>
    /// Callback class for showing the Progress View.
    /// </summary>
    public delegate Task ProgressModelShowViewDelegate();
}
