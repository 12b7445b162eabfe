/*
 * Translates the driver's column type description into the library's own CassandraBuiltInType
 * enum, turns that enum into a type name string, and decides whether a value of one type may be
 * written to a column of another. The CqlColumn overload handles Custom columns itself and sends
 * every other column to the code-only overload. ToString returns an empty string for values it
 * does not list. IsConvertable is a fixed table keyed first on the target type and then on the
 * source type, and it depends on no other method.
 */
using Cassandra;
using Cassandra.Geometry;
using System;
namespace ALRATO.CassanrdraUtils {
    public static class CassandraBuiltInTypeHelper {
        /// <summary>
        /// Maps each listed driver type code to the enum member of the same meaning, with Udt
        /// becoming UserType. A code that is not listed throws ArgumentOutOfRangeException. Custom
        /// always maps to plain Custom here, because the code alone cannot tell geometry types
        /// apart.
        /// </summary>
        public static CassandraBuiltInType FromColumnTypeCode(ColumnTypeCode code) {
            switch(code) {
            case ColumnTypeCode.Ascii:
                return CassandraBuiltInType.Ascii;
            case ColumnTypeCode.Bigint:
                return CassandraBuiltInType.Bigint;
            case ColumnTypeCode.Blob:
                return CassandraBuiltInType.Blob;
            case ColumnTypeCode.Boolean:
                return CassandraBuiltInType.Boolean;
            case ColumnTypeCode.Counter:
                return CassandraBuiltInType.Counter;
            case ColumnTypeCode.Decimal:
                return CassandraBuiltInType.Decimal;
            case ColumnTypeCode.Double:
                return CassandraBuiltInType.Double;
            case ColumnTypeCode.Float:
                return CassandraBuiltInType.Float;
            case ColumnTypeCode.Int:
                return CassandraBuiltInType.Int;
            case ColumnTypeCode.Text:
                return CassandraBuiltInType.Text;
            case ColumnTypeCode.Timestamp:
                return CassandraBuiltInType.Timestamp;
            case ColumnTypeCode.Uuid:
                return CassandraBuiltInType.Uuid;
            case ColumnTypeCode.Varchar:
                return CassandraBuiltInType.Varchar;
            case ColumnTypeCode.Varint:
                return CassandraBuiltInType.Varint;
            case ColumnTypeCode.Timeuuid:
                return CassandraBuiltInType.Timeuuid;
            case ColumnTypeCode.Inet:
                return CassandraBuiltInType.Inet;
            case ColumnTypeCode.List:
                return CassandraBuiltInType.List;
            case ColumnTypeCode.Map:
                return CassandraBuiltInType.Map;
            case ColumnTypeCode.Set:
                return CassandraBuiltInType.Set;
            case ColumnTypeCode.Udt:
                return CassandraBuiltInType.UserType;
            case ColumnTypeCode.Tuple:
                return CassandraBuiltInType.Tuple;
            case ColumnTypeCode.SmallInt:
                return CassandraBuiltInType.Smallint;
            case ColumnTypeCode.TinyInt:
                return CassandraBuiltInType.Tinyint;
            case ColumnTypeCode.Date:
                return CassandraBuiltInType.Date;
            case ColumnTypeCode.Time:
                return CassandraBuiltInType.Time;
            case ColumnTypeCode.Custom:
                return CassandraBuiltInType.Custom;
            case ColumnTypeCode.Duration:
                return CassandraBuiltInType.Duration;
            default:
                throw new ArgumentOutOfRangeException(nameof(code));
            }
        }

        /// <summary>
        /// Custom columns are told apart by the CLR type the driver reports for the column. The
        /// three geometry classes get their own members, and any other custom type stays Custom.
        /// Non-custom columns go through the code-only overload, so both overloads give the same
        /// result for them.
        /// </summary>
        public static CassandraBuiltInType FromColumnTypeCode(CqlColumn cqlColumn) {
            if(cqlColumn.TypeCode == ColumnTypeCode.Custom) {
                // A more generic way might be to create a dictionary with supported Custom type Types (and 
                // maybe name as key) in the future. Until then, just check specific types
                if(cqlColumn.Type == typeof(Point)) {
                    return CassandraBuiltInType.Point;
                }
                if(cqlColumn.Type == typeof(LineString)) {
                    return CassandraBuiltInType.LineString;
                }
                if(cqlColumn.Type == typeof(Polygon)) {
                    return CassandraBuiltInType.Polygon;
                }
                return CassandraBuiltInType.Custom;
            }
            return FromColumnTypeCode(cqlColumn.TypeCode);
        }

        /// <summary>
        /// Native types give lower-case CQL names, for example Bigint gives "bigint". UserType
        /// gives "udt", and the three geometry types give PointType, LineStringType and PolygonType
        /// in mixed case. A value with no case returns an empty string rather than throwing, unlike
        /// FromColumnTypeCode.
        /// </summary>
        public static string ToString(CassandraBuiltInType builtInType) {
            switch(builtInType) {
            case CassandraBuiltInType.Ascii:
                return "ascii";
            case CassandraBuiltInType.Bigint:
                return "bigint";
            case CassandraBuiltInType.Blob:
                return "blob";
            case CassandraBuiltInType.Boolean:
                return "boolean";
            case CassandraBuiltInType.Counter:
                return "counter";
            case CassandraBuiltInType.Decimal:
                return "decimal";
            case CassandraBuiltInType.Double:
                return "double";
            case CassandraBuiltInType.Float:
                return "float";
            case CassandraBuiltInType.Int:
                return "int";
            case CassandraBuiltInType.Text:
                return "text";
            case CassandraBuiltInType.Timestamp:
                return "timestamp";
            case CassandraBuiltInType.Uuid:
                return "uuid";
            case CassandraBuiltInType.Varchar:
                return "varchar";
            case CassandraBuiltInType.Varint:
                return "varint";
            case CassandraBuiltInType.Timeuuid:
                return "timeuuid";
            case CassandraBuiltInType.Inet:
                return "inet";
            case CassandraBuiltInType.List:
                return "list";
            case CassandraBuiltInType.Map:
                return "map";
            case CassandraBuiltInType.Set:
                return "set";
            case CassandraBuiltInType.UserType:
                return "udt";
            case CassandraBuiltInType.Tuple:
                return "tuple";
            case CassandraBuiltInType.Smallint:
                return "smallint";
            case CassandraBuiltInType.Tinyint:
                return "tinyint";
            case CassandraBuiltInType.Date:
                return "date";
            case CassandraBuiltInType.Time:
                return "time";
            case CassandraBuiltInType.Custom:
                return "custom";
            case CassandraBuiltInType.Duration:
                return "duration";
            case CassandraBuiltInType.Point:
                return "PointType";
            case CassandraBuiltInType.LineString:
                return "LineStringType";
            case CassandraBuiltInType.Polygon:
                return "PolygonType";
            default:
                return string.Empty;
            }
        }

        /// <summary>
        /// Determines, if a value of data type <paramref name="fromType"/> can be converted to data type <paramref name="toType"/>
        /// </summary>
        public static bool IsConvertable(CassandraBuiltInType fromType, CassandraBuiltInType toType) {
            // Identical types are always convertible, including types the switch below rejects as
            // targets, so Blob to Blob or Map to Map returns true.
            if(fromType == toType) {
                return true;
            }

            // The switch is on the target type, and each case lists which source types it accepts.
            switch(toType) {
            case CassandraBuiltInType.Ascii:
            case CassandraBuiltInType.Text:
            // Any source type is accepted for the three string targets, so Blob to Text or Map to
            // Varchar also returns true.
            case CassandraBuiltInType.Varchar: // All of these can be converted from a string - 
                return true;
            case CassandraBuiltInType.Timestamp:
                // Only Bigint and Int qualify as sources, so Varint, Smallint or Date to Timestamp
                // return false.
                if(fromType == CassandraBuiltInType.Bigint || fromType == CassandraBuiltInType.Int) {
                    return true;
                }
                return false;
            case CassandraBuiltInType.Date:
            case CassandraBuiltInType.Time:
                // Timestamp is accepted here as well as the two integer types, so Timestamp to
                // Date is true while Date to Timestamp is false.
                switch(fromType) {
                case CassandraBuiltInType.Bigint:
                case CassandraBuiltInType.Int:
                case CassandraBuiltInType.Timestamp:
                    return true;
                }
                return false;
            case CassandraBuiltInType.Uuid:
            case CassandraBuiltInType.Timeuuid:
                // Apart from itself, Uuid accepts only Timeuuid, and Timeuuid accepts only Uuid.
                if(fromType == CassandraBuiltInType.Uuid || fromType == CassandraBuiltInType.Timeuuid) {
                    return true;
                }
                return false;
            case CassandraBuiltInType.Blob:
            case CassandraBuiltInType.Boolean:
            case CassandraBuiltInType.List:
            case CassandraBuiltInType.Map:
            case CassandraBuiltInType.Set:
            case CassandraBuiltInType.UserType:
            case CassandraBuiltInType.Tuple:
            case CassandraBuiltInType.Custom:
            case CassandraBuiltInType.Duration:
            case CassandraBuiltInType.Point:
            case CassandraBuiltInType.LineString:
            case CassandraBuiltInType.Polygon:
                // These targets accept no other type, so they pass only through the equality check
                // above.
                return false;
            case CassandraBuiltInType.Bigint:
            case CassandraBuiltInType.Counter:
            case CassandraBuiltInType.Int:
            case CassandraBuiltInType.Varint:
            case CassandraBuiltInType.Smallint:
            case CassandraBuiltInType.Tinyint:
                // Every integer target accepts every integer source, including narrowing such as
                // Bigint to Tinyint, so the result says nothing about whether a particular value
                // fits. Fractional sources are rejected, so Double to Int is false.
                switch(fromType) {
                case CassandraBuiltInType.Bigint:
                case CassandraBuiltInType.Counter:
                case CassandraBuiltInType.Int:
                case CassandraBuiltInType.Varint:
                case CassandraBuiltInType.Smallint:
                case CassandraBuiltInType.Tinyint:
                    return true;
                default:
                    return false;
                }
            case CassandraBuiltInType.Decimal:
            case CassandraBuiltInType.Double:
            case CassandraBuiltInType.Float:
                // Decimal, Double and Float accept all integer and all fractional sources, so
                // Double to Float and Decimal to Double are true even though precision can be
                // lost.
                switch(fromType) {
                case CassandraBuiltInType.Bigint:
                case CassandraBuiltInType.Counter:
                case CassandraBuiltInType.Int:
                case CassandraBuiltInType.Varint:
                case CassandraBuiltInType.Decimal:
                case CassandraBuiltInType.Double:
                case CassandraBuiltInType.Float:
                case CassandraBuiltInType.Smallint:
                case CassandraBuiltInType.Tinyint:
                    return true;
                default:
                    return false;
                }
            default:
                throw new ArgumentOutOfRangeException(nameof(toType));
            }
        }
    }
}
