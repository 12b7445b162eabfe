/*
 * Declares an item that exposes the name of its schema.
 */
namespace ALRATO.MVPCommon.Workarea
{
    public interface IWorkareaSchemaItem
    {
        string SchemaName { get; }
    }
}
