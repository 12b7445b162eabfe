/*
 * Holds metadata for one result: the driver type code and type info of each CQL column, in RowSet
 * column order.
 */
using System.Collections.Generic;
using Cassandra;

namespace ALRATO.CassanrdraUtils {
    public class DataTableExtra {
        public const string PropertyName = "CassandraManagerExtraInfo";

        public IReadOnlyList<ColumnTypeCode> ValueTypes => mValueTypes;
        public IReadOnlyList<IColumnInfo> TypeInfos => mTypeInfos;

        private readonly List<ColumnTypeCode> mValueTypes = new List<ColumnTypeCode>();
        private readonly List<IColumnInfo> mTypeInfos = new List<IColumnInfo>();

        /// <summary>
        /// Adds to both lists together, which keeps them the same length and index-aligned.
        /// </summary>
        internal void AddColumnInfo(ColumnTypeCode valueType, IColumnInfo columnInfo) {
            mValueTypes.Add(valueType);
            mTypeInfos.Add(columnInfo);
        }
    }
}
