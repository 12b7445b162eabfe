/*
 * Declares a refresh engine with a Refresh call and an error-flagged message event.
 */
namespace ALRATO.MVPCommon.Workarea
{
    public delegate void WorkareaRefreshEngineStateMessage(string message, bool isError);

    public interface IWorkareaRefreshEngine
    {
        void Refresh();

        event WorkareaRefreshEngineStateMessage OnStateMessage;
    }
}
