/*
 * Turns a driver RowSet into a DataTable while keeping enough metadata to map cells back to CQL.
 * Create adds an object-typed indicator column first, which holds a DataTableRowExtra for each
 * row, then one typed column per CQL column tagged with its CassandraBuiltInType. A DataTableExtra
 * stored on the table records each CQL column's driver type code and type info. Callers read these
 * back through GetTableExtraData and GetCassandraBuiltInTypeFromColumn, and TableValueToCql passes
 * cell values on to ValueConverter.
 */
using Cassandra;
using ALRATO.Utils;
using System;
using System.Data;
using System.Threading;

namespace ALRATO.CassanrdraUtils {
    public static class DataTableConstructor {
        private const string CassandraBuiltInTypeKey = "CassandraDataTypeKey";

        public static DataTable Create(RowSet rowSet, CancellationToken cancellationToken) {
            DataTable table = new DataTable();
            DataTableExtra tableExtra = new DataTableExtra();
            table.ExtendedProperties.Add(DataTableExtra.PropertyName, tableExtra);
            bool hasColumns = false;

            // Load mode suspends notifications and index upkeep while rows are added. The finally
            // block ends load mode even if cancellation or a conversion throws.
            table.BeginLoadData();
            try {
                //Add indicator column column
                DataColumn indicatorColumn = new DataColumn(string.Empty, typeof(object));
                table.Columns.Add(indicatorColumn);

                foreach(CqlColumn cassColumn in rowSet.Columns) {
                    CassandraBuiltInType cassType = CassandraBuiltInTypeHelper.FromColumnTypeCode(cassColumn);

                    DataColumn tableColumn = new DataColumn(cassColumn.Name, CassandraBuiltInTypeToDataColumnType(cassType));
                    tableColumn.ExtendedProperties.Add(CassandraBuiltInTypeKey, cassType);
                    table.Columns.Add(tableColumn);
                    hasColumns = true;
                    tableExtra.AddColumnInfo(cassColumn.TypeCode, cassColumn.TypeInfo);
                }

                foreach(Row cassRow in rowSet.GetRows()) {
                    // Checked once per row, so cancellation takes effect between rows. The
                    // exception then propagates and no table is returned.
                    cancellationToken.ThrowIfCancellationRequested();

                    object[] tableRowValues = new object[cassRow.Length + 1];
                    DataTableRowExtra tableRowExtra = new DataTableRowExtra();
                    tableRowValues[0] = tableRowExtra;
                    for(int i = 0; i < cassRow.Length; i++) {
                        // The converted value goes into the table cell, while the unconverted
                        // driver value is kept in the row extra, index-aligned with the RowSet
                        // columns.
                        object tableValue = ValueConverter.RowValueToTableValue(cassRow[i], rowSet.Columns[i].TypeCode, rowSet.Columns[i].TypeInfo);
                        tableRowValues[i + 1] = tableValue;
                        if(tableValue != DBNull.Value && tableValue is string strValue) {
                            // Records the largest line count among string cells, and MaxLinesCount
                            // stays at its starting value of 1 when there are no such cells.
                            tableRowExtra.MaxLinesCount = Math.Max(tableRowExtra.MaxLinesCount, StringUtil.GetTextLinesCount(strValue));
                        }

                        tableRowExtra.Values.Add(cassRow[i]);
                    }
                    table.Rows.Add(tableRowValues);
                }
            } finally {
                table.EndLoadData();
            }

            // Marks all loaded rows as Unchanged, so later edits show up as modifications.
            table.AcceptChanges();
            // A RowSet without columns gives null rather than a table holding only the indicator
            // column.
            if(!hasColumns) {
                return null;
            }
            return table;
        }

        public static DataTableExtra GetTableExtraData(DataTable dataTable) {
            // Returns null when the table was not built by Create, because the property is then
            // absent.
            return (DataTableExtra)dataTable.ExtendedProperties[DataTableExtra.PropertyName];
        }

        public static CassandraBuiltInType GetCassandraBuiltInTypeFromColumn(DataColumn dataColumn) {
            // Unboxes the tag that Create sets on each CQL column. The indicator column carries no
            // tag, so the unboxing cast throws for it.
            return (CassandraBuiltInType)dataColumn.ExtendedProperties[CassandraBuiltInTypeKey];
        }

        public static string TableValueToCql(object tableValue, CassandraBuiltInType builtInType) {
            return ValueConverter.TableValueToCql(tableValue, builtInType);
        }

        /// <summary>
        /// Chooses the CLR column type. Integer and fractional types keep numeric types, Tinyint
        /// maps to the signed sbyte, and Blob maps to byte[]. Everything else, including Varint,
        /// Timestamp, collections, user types and geometry, becomes string. Unlisted values throw.
        /// </summary>
        public static Type CassandraBuiltInTypeToDataColumnType(CassandraBuiltInType builtInType) {
            switch(builtInType) {
            case CassandraBuiltInType.Ascii:
            case CassandraBuiltInType.Text:
            case CassandraBuiltInType.Timestamp:
            case CassandraBuiltInType.Uuid:
            case CassandraBuiltInType.Varchar:
            case CassandraBuiltInType.Varint:
            case CassandraBuiltInType.Timeuuid:
            case CassandraBuiltInType.Inet:
            case CassandraBuiltInType.List:
            case CassandraBuiltInType.Map:
            case CassandraBuiltInType.Set:
            case CassandraBuiltInType.Date:
            case CassandraBuiltInType.Time:
            case CassandraBuiltInType.Duration:
            case CassandraBuiltInType.Point:
            case CassandraBuiltInType.LineString:
            case CassandraBuiltInType.Polygon:
                return typeof(string);
            case CassandraBuiltInType.Bigint:
            case CassandraBuiltInType.Counter:
                return typeof(long);
            case CassandraBuiltInType.Boolean:
                return typeof(bool);
            case CassandraBuiltInType.Decimal:
                return typeof(decimal);
            case CassandraBuiltInType.Float:
                return typeof(float);
            case CassandraBuiltInType.Double:
                return typeof(double);
            case CassandraBuiltInType.Int:
                return typeof(int);
            case CassandraBuiltInType.UserType:
                return typeof(string);
            case CassandraBuiltInType.Tuple:
                return typeof(string);
            case CassandraBuiltInType.Smallint:
                return typeof(short);
            case CassandraBuiltInType.Tinyint:
                return typeof(sbyte);
            case CassandraBuiltInType.Blob:
                return typeof(byte[]);
            case CassandraBuiltInType.Custom:
                return typeof(string);
            default:
                throw new ArgumentOutOfRangeException(nameof(builtInType));
            }
        }
    }
}
