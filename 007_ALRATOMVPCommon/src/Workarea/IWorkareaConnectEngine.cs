/*
 * Declares a connect, refresh and disconnect engine, plus an event carrying a message and an error
 * flag.
 */
namespace ALRATO.MVPCommon.Workarea
{
    public delegate void WorkareaConnectEngineStateMessage(string message, bool isError);

    public interface IWorkareaConnectEngine
    {
        void Connect();
        void Refresh();
        void Disconnect();

        event WorkareaConnectEngineStateMessage OnStateMessage;
    }
}
