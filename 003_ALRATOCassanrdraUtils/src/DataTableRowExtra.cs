/*
 * Holds the extra data for one row: raw driver values and the largest line count among its text
 * cells.
 */
using System.Collections.Generic;
using Cassandra;

namespace ALRATO.CassanrdraUtils {
    public class DataTableRowExtra {
        public List<object> Values { get; } = new List<object>();
        public int MaxLinesCount { get; set; } = 1;
    }
}
