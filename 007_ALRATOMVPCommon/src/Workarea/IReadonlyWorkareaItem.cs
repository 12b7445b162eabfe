namespace ALRATO.MVPCommon.Workarea
{
    /// <summary>
    /// Items exposing this interface report whether their contents may be changed.
    /// </summary>
    public interface IReadonlyWorkareaItem
    {
        /// <summary>
        /// Get flag indicating whether contents of workarea item can be modified or not.
        /// </summary>
        bool Readonly { get; }
    }
}
