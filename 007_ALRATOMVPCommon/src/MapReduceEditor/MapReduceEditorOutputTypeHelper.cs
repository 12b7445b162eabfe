/*
 * Converts map-reduce output modes to and from their display strings, and lists those strings.
 * OutputTypeToString and OutputTypeFromString are exact inverses over the four names.
 * GetOutputTypes builds its list through OutputTypeToString, so every string it yields is one that
 * OutputTypeFromString accepts.
 */
using System;
using System.Collections.Generic;

namespace ALRATO.MVPCommon.MapReduceEditor
{
    public static class MapReduceEditorOutputTypeHelper
    {
        public static string OutputTypeToString(MapReduceEditorOutputType outputType)
        {
            switch (outputType)
            {
                case MapReduceEditorOutputType.Inline:
                    return "Inline";
                case MapReduceEditorOutputType.Replace:
                    return "Replace";
                case MapReduceEditorOutputType.Merge:
                    return "Merge";
                case MapReduceEditorOutputType.Reduce:
                    return "Reduce";
                default:
                    // Reached only by a value cast from an int outside the enum's four members.
                    throw new ArgumentOutOfRangeException(nameof(outputType));
            }
        }

        /// <summary>
        /// Matching is ordinal and case-sensitive, so "merge" or a null value falls to the default
        /// case and throws ArgumentOutOfRangeException.
        /// </summary>
        public static MapReduceEditorOutputType OutputTypeFromString(string value)
        {
            switch (value)
            {
                case "Inline":
                    return MapReduceEditorOutputType.Inline;
                case "Replace":
                    return MapReduceEditorOutputType.Replace;
                case "Merge":
                    return MapReduceEditorOutputType.Merge;
                case "Reduce":
                    return MapReduceEditorOutputType.Reduce;
                default:
                    throw new ArgumentOutOfRangeException(nameof(value));
            }
        }

        /// <summary>
        /// Lazily yields the names in declaration order, with Inline first.
        /// </summary>
        public static IEnumerable<string> GetOutputTypes()
        {
            yield return OutputTypeToString(MapReduceEditorOutputType.Inline);
            yield return OutputTypeToString(MapReduceEditorOutputType.Replace);
            yield return OutputTypeToString(MapReduceEditorOutputType.Merge);
            yield return OutputTypeToString(MapReduceEditorOutputType.Reduce);
        }
    }
}
