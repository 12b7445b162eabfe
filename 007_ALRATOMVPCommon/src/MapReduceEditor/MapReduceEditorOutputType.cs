/*
 * Enumerates the four output modes offered by the map-reduce editor.
 */
namespace ALRATO.MVPCommon.MapReduceEditor
{
    public enum MapReduceEditorOutputType
    {
        Inline,
        Replace,
        Merge,
        Reduce
    }
}
