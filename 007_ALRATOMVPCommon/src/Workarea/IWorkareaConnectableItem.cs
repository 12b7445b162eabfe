/*
 * Declares an item that makes a connect engine and updates its connection state from one.
 */
namespace ALRATO.MVPCommon.Workarea
{
    public interface IWorkareaConnectableItem
    {
        IWorkareaConnectEngine CreateConnectEngine();
        void Disconnect();
        void UpdateConnectionState(IWorkareaConnectEngine connectEngine);

        bool Connected { get; }
    }
}
