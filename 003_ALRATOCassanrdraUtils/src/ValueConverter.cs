/*
 * Turns values read through the Cassandra C# driver into display strings and CQL literals.
 * RowValueToTableValue maps a driver value to the object stored in a table cell, chosen by its
 * column type code. Scalars pass through unchanged, while dates, times, UUIDs, addresses, varints,
 * collections, UDTs, tuples, durations and geometries become strings. TableValueToCql renders such
 * a cell value as CQL text for its built-in type. RowValueToCql chains the two, and the
 * collection, UDT and tuple formatters call it for each element, so nested values recurse. The
 * other helpers format single scalars with the invariant culture and convert between DateTime and
 * the driver's LocalDate and LocalTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Numerics;
using System.Text;
using Cassandra;
using Geometry = Cassandra.Geometry;
using ALRATO.Utils;

namespace ALRATO.CassanrdraUtils
{
// Binary (raw) protocol value to string converter
public static class ValueConverter
{
	/// <summary>
	/// Picks the format by runtime type rather than column type. Null and DBNull both give the text
	/// NULL, and any type not listed falls back to ToString.
	/// </summary>
	public static string ObjectToString(object value)
	{
		if (value is DBNull || value == null)
			return "NULL";
		if (value is string)
			return (string)value;
		if (value is int)
			return IntToString((int)value);
		if (value is DateTimeOffset)
			return TimestampToString((DateTimeOffset)value);
		if (value is float)
			return FloatToString((float)value);
		if (value is double)
			return DoubleToString((double)value);
		// After conversion to local time, a DateTime whose date is 0001-01-01 is shown as a time
		// only, one at exactly midnight as a date only, and anything else as a full timestamp with
		// the local offset. The date test runs first, so 0001-01-01 at midnight counts as a time.
		if (value is DateTime)
		{
			var localTime = ToLocalDateTime((DateTime)value);
			if (localTime.Year == 1 && localTime.Month == 1 && localTime.Day == 1)
				return TimeToString(new LocalTime(localTime.Hour, localTime.Minute, localTime.Second, localTime.Millisecond * NSecInMSec));
			if (localTime.Hour == 0 && localTime.Minute == 0 && localTime.Second == 0 && localTime.Millisecond == 0)
				return DateToString(new LocalDate(localTime.Year, localTime.Month, localTime.Day));
			return TimestampToString(new DateTimeOffset(localTime, TimeZoneInfo.Local.GetUtcOffset(localTime)));
		}
		if (value is LocalDate)
			return DateToString((LocalDate)value);
		if (value is LocalTime)
			return TimeToString((LocalTime)value);
		if (value is Guid)
			return GuidToString((Guid)value);
		if (value is byte[])
			return BlobToString((byte[])value);
		if (value is long)
			return LongToString((long)value);
		if (value is bool)
			return BoolToString((bool)value);
		if (value is decimal)
			return DecimalToString((decimal)value);
		if (value is short)
			return IntToString((short)value);
		if (value is sbyte)
			return IntToString((sbyte)value);
		if (value is IPAddress)
			return InetToString((IPAddress)value);
		if (value is BigInteger)
			return BigIntegerToString((BigInteger)value);
		return value.ToString();
	}

	/// <summary>
	/// Each key and value goes through RowValueToCql with the map's key and value types; pairs come
	/// out as k : v joined by ", " inside braces, and an empty map gives {}.
	/// </summary>
	public static string MapToString(IDictionary cassandraMap, MapColumnInfo mapColumnInfo)
	{
		var result = new StringBuilder();
		foreach (DictionaryEntry pair in cassandraMap)
		{
			if (result.Length != 0)
				result.Append(", ");
			result.AppendFormat("{0} : {1}",
				RowValueToCql(pair.Key, mapColumnInfo.KeyTypeCode, mapColumnInfo.KeyTypeInfo),
				RowValueToCql(pair.Value, mapColumnInfo.ValueTypeCode, mapColumnInfo.ValueTypeInfo));
		}
		return "{" + result + "}";
	}

	/// <summary>
	/// The pretty form puts each field on its own line, indented four spaces. The compact form uses
	/// single spaces: fields a=1 and b=2 give { a : 1, b : 2 }. Field names pass through
	/// CassandraUtil.QuoteIdentIfNeeded.
	/// </summary>
	public static string UdtToString(UdtData udtData, bool prettyFormat)
	{
		string indent, newLine;
		if (prettyFormat)
		{
			indent  = "    ";
			newLine = Environment.NewLine;
		}
		else
		{
			indent  = "";
			newLine = " ";
		}
		var result = new StringBuilder();
		result.Append("{" + newLine);
		for (int i = 0; i < udtData.Count; i++)
		{
			string valueStr = RowValueToCql(((IList<object>)udtData.Values)[i], udtData.ValueTypeCodes[i], udtData.ValueColumnInfos[i]);
			result.Append(indent + CassandraUtil.QuoteIdentIfNeeded(udtData.Names[i]) + " : " + valueStr);
			if (i != udtData.Count - 1)
				result.Append(",");
			result.Append(newLine);
		}
		result.Append("}");
		return result.ToString();
	}

	/// <summary>
	/// The compact form adds nothing but the commas, so elements 1 and 2 give (1,2); the pretty
	/// form puts each element on its own indented line.
	/// </summary>
	public static string TupleToString(TupleData tupleData, bool prettyFormat)
	{
		string indent, newLine;
		if (prettyFormat)
		{
			indent  = "    ";
			newLine = Environment.NewLine;
		}
		else
		{
			indent  = "";
			newLine = "";
		}
		var     result = new StringBuilder();
		result.Append("(" + newLine);
		for (int i = 0; i < tupleData.Count; i++)
		{
			string valueStr = RowValueToCql(((IList<object>)tupleData.Values)[i], tupleData.ValueTypeCodes[i], tupleData.ValueColumnInfos[i]);
			result.Append(indent + valueStr);
			if (i != tupleData.Count - 1)
				result.Append(",");
			result.Append(newLine);
		}
		result.Append(")");
		return result.ToString();
	}

	/// <summary>
	/// The sign is added separately because a TimeSpan custom format prints no sign. Example: an
	/// offset of -05:30 gives 0530 from hhmm, the prefix adds -, and the text ends in -0530; a zero
	/// offset ends in +0000.
	/// </summary>
	public static string TimestampToString(DateTimeOffset value)
	{
		return value.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture)
				+ (value.Offset.TotalMilliseconds >= 0 ? "+" : "-")
				+ value.Offset.ToString("hhmm", CultureInfo.InvariantCulture);
	}

	public static string TimestampToDateString(DateTimeOffset value)
	{
		return value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
	}

	public static string TimestampToTimeString(DateTimeOffset value)
	{
		return value.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Unlike the DateTimeOffset overload, the offset comes from Kind. Utc appends +0000, Local
	/// uses the machine time zone's offset at that instant, and Unspecified gets no offset at all.
	/// </summary>
	public static string TimestampToString(DateTime value)
	{
		string result = value.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
		switch (value.Kind)
		{
			case DateTimeKind.Utc:         return result + "+0000";
			case DateTimeKind.Local:       var offset = TimeZoneInfo.Local.GetUtcOffset(value);
				return result + (offset.TotalMilliseconds >= 0 ? "+" : "-") + offset.ToString("hhmm", CultureInfo.InvariantCulture);
			case DateTimeKind.Unspecified: return result;
			default:                       throw new ArgumentOutOfRangeException("value");
		}
	}

	public static string TimestampToString(long value)
	{
		return LongToString(value);
	}

	public static string DateToString(LocalDate value)
	{
		return value.ToString();
	}

	/// <summary>
	/// Utc values are moved to local time first, so the printed date can differ from the UTC date.
	/// </summary>
	public static string DateToString(DateTime value)
	{
		return ToLocalDateTime(value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
	}

	public static string DateToString(int value)
	{
		return IntToString(value);
	}

	public static string TimeToString(LocalTime localTime)
	{
		return localTime.ToString();
	}

	public static string TimeToString(long value)
	{
		return LongToString(value);
	}

	/// <summary>
	/// FFFFFFF prints fractional digits only while they are non-zero, and with no fraction the dot
	/// is omitted too, so noon prints as 12:00:00.
	/// </summary>
	public static string TimeToString(DateTime value)
	{
		return ToLocalDateTime(value).ToString("HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Elements pass through RowValueToCql with the list's element type and are joined by ", "
	/// inside brackets.
	/// </summary>
	public static string ListToString(IEnumerable cassandraList, ListColumnInfo listColumnInfo)
	{
		var result = new StringBuilder();
		foreach (object obj in cassandraList)
		{
			if (result.Length != 0)
				result.Append(", ");
			result.Append(RowValueToCql(obj, listColumnInfo.ValueTypeCode, listColumnInfo.ValueTypeInfo));
		}
		return "[" + result + "]";
	}

	/// <summary>
	/// Elements take their type from the set info's KeyTypeCode and KeyTypeInfo, and the set is
	/// wrapped in braces instead of brackets.
	/// </summary>
	public static string SetToString(IEnumerable cassandraSet, SetColumnInfo setColumnInfo)
	{
		var result = new StringBuilder();
		foreach (object obj in cassandraSet)
		{
			if (result.Length != 0)
				result.Append(", ");
			result.Append(RowValueToCql(obj, setColumnInfo.KeyTypeCode, setColumnInfo.KeyTypeInfo));
		}
		return "{" + result + "}";
	}

	/// <summary>
	/// Each byte becomes two uppercase hex digits after a 0x prefix; an empty array gives just 0x.
	/// </summary>
	public static string BlobToString(byte[] cassandraData)
	{
		var str = new StringBuilder();
		str.Append("0x");
		foreach (byte b in cassandraData)
			str.Append(b.ToString("X2"));
		return str.ToString();
	}

	public static string GetBlobCaption(int size)
	{
		return "BLOB (" + StringUtil.SizeToStr(size) + ")";
	}

	public static string InetToString(IPAddress value)
	{
		return value.ToString();
	}

	public static string DoubleToString(double value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static string FloatToString(float value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static string DecimalToString(decimal value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static string IntToString(int value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static string GuidToString(Guid value)
	{
		return value.ToString();
	}

	public static string BoolToString(bool value)
	{
		return value ? "true" : "false";
	}

	public static string LongToString(long value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static string BigIntegerToString(BigInteger value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Null becomes DBNull.Value. The type of the returned object depends on valueType, and
	/// TableValueToCql casts by the matching built-in type, so the two switches must agree. For
	/// example, Timestamp comes back here as a string that is quoted there, while Bigint comes back
	/// as a long that is cast to long there.
	/// </summary>
	public static object RowValueToTableValue(object rowValue, ColumnTypeCode valueType, IColumnInfo typeInfo)
	{
		if (rowValue == null)
			return DBNull.Value;

		switch (valueType)
		{
			case ColumnTypeCode.Blob:                            // B
				return rowValue; // byte[]
			case ColumnTypeCode.Boolean:                         // B
				return rowValue; // Boolean;
			case ColumnTypeCode.Timestamp:                       // B
				// Expects the driver to supply a DateTimeOffset; any other runtime type makes the
				// cast throw.
				return TimestampToString((DateTimeOffset)rowValue);
			case ColumnTypeCode.Date:                            // B
				return DateToString((LocalDate)rowValue);
			case ColumnTypeCode.Time:                            // B
				return TimeToString((LocalTime)rowValue);
			case ColumnTypeCode.Uuid:                            // B
			case ColumnTypeCode.Timeuuid:                        // B
				return GuidToString((Guid)rowValue);
			case ColumnTypeCode.Inet:                            // B
				return InetToString((IPAddress)rowValue);

				// Collections:
			case ColumnTypeCode.List:                            // B
			{
				// typeInfo must be a ListColumnInfo, because ListToString reads the element type
				// from it.
				var listColumnInfo = typeInfo as ListColumnInfo;
				return ListToString((IEnumerable)rowValue, listColumnInfo);
			}
			case ColumnTypeCode.Map:                             // B
			{
				var mapColumnInfo = typeInfo as MapColumnInfo;
				return MapToString((IDictionary)rowValue, mapColumnInfo);
			}
			case ColumnTypeCode.Set:                             // B
			{
				var setColumnInfo = typeInfo as SetColumnInfo;
				return SetToString((IEnumerable)rowValue, setColumnInfo);
			}
				// End collections.

			case ColumnTypeCode.Bigint:
			case ColumnTypeCode.Counter:
				return rowValue;
			case ColumnTypeCode.Ascii:
			case ColumnTypeCode.Text:                            // B
				return rowValue; // string;
			case ColumnTypeCode.Varchar:
				return rowValue;
			case ColumnTypeCode.Decimal:                         // B
				return rowValue; // decimal
			case ColumnTypeCode.Float:                           // B
				return rowValue;
			case ColumnTypeCode.Double:                          // B
				return rowValue;
			case ColumnTypeCode.Int:                             // B
				return rowValue;
			case ColumnTypeCode.SmallInt:                        // B
				return rowValue;
			case ColumnTypeCode.TinyInt:                         // B
				return rowValue;

			// Varint is kept as text, which TableValueToCql passes through unquoted.
			case ColumnTypeCode.Varint:                          // B
				return BigIntegerToString((BigInteger)rowValue); // BigInteger.ToString().
			case ColumnTypeCode.Udt:                             // B
				// UDTs and tuples are flattened to compact one-line text; their fields are
				// rendered through RowValueToCql.
				return UdtToString((UdtData)rowValue, false);
			case ColumnTypeCode.Tuple:                           // B
				return TupleToString((TupleData)rowValue, false);

			case ColumnTypeCode.Duration:                        // B
				var duration = (Duration)rowValue;
				return duration.ToString();

			// Custom columns are handled only when the value is a geometry point, line string or
			// polygon; any other custom value throws.
			case ColumnTypeCode.Custom:
				switch (rowValue)
				{
					case Geometry.Point point:
						return point.ToString();
					case Geometry.LineString lineString:
						return lineString.ToString();
					case Geometry.Polygon polygon:
						return polygon.ToString();
					default:
						throw new Exception("Unsupported cassandra data type.");
				}

			default:
				throw new ArgumentOutOfRangeException("valueType");
		}
	}

	/// <summary>
	/// DBNull becomes the literal NULL. Text, temporal, address and geometry kinds are quoted with
	/// CassandraUtil.QuoteString. UUIDs, varints, collections, durations, UDTs, tuples and custom
	/// values are already CQL text and pass through unquoted. Blobs, numbers and booleans use the
	/// formatting helpers above.
	/// </summary>
	public static string TableValueToCql(object tableValue, CassandraBuiltInType valueBuiltInType)
	{
		if (tableValue is DBNull)
			return "NULL";

		switch (valueBuiltInType)
		{
			case CassandraBuiltInType.Ascii:    // B
			case CassandraBuiltInType.Text:     // B
			case CassandraBuiltInType.Timestamp:// B
			case CassandraBuiltInType.Varchar:  // B
			case CassandraBuiltInType.Inet:     // B
			case CassandraBuiltInType.Date:     // B
			case CassandraBuiltInType.Time:
			case CassandraBuiltInType.Point:
			case CassandraBuiltInType.LineString:
			case CassandraBuiltInType.Polygon:
				return CassandraUtil.QuoteString((string)tableValue);
			case CassandraBuiltInType.Uuid:     // B
			case CassandraBuiltInType.Timeuuid: // B
				return (string)tableValue;
			case CassandraBuiltInType.Varint:   // B
			case CassandraBuiltInType.List:     // B
			case CassandraBuiltInType.Map:      // B
			case CassandraBuiltInType.Set:      // B
			case CassandraBuiltInType.Duration: // B
				return (string)tableValue;
			case CassandraBuiltInType.Blob:     // B
				return BlobToString((byte[])tableValue);
			case CassandraBuiltInType.Bigint:   // B
			case CassandraBuiltInType.Counter:  // B
				return LongToString((long)tableValue);
			case CassandraBuiltInType.Boolean:  // B
				return BoolToString((bool)tableValue);
			case CassandraBuiltInType.Decimal:  // B
				return DecimalToString((decimal)tableValue);
			case CassandraBuiltInType.Float:    // B
				return FloatToString((float)tableValue);
			case CassandraBuiltInType.Double:   // B
				return DoubleToString((double)tableValue);
			case CassandraBuiltInType.Int:      // B
				return IntToString((int)tableValue);
			case CassandraBuiltInType.Smallint: // B
				return IntToString((short)tableValue);
			case CassandraBuiltInType.Tinyint:  // B
				return IntToString((sbyte)tableValue);
			case CassandraBuiltInType.UserType:
				return (string)tableValue;
			case CassandraBuiltInType.Tuple:
				return (string)tableValue;
			case CassandraBuiltInType.Custom:
				return (string)tableValue;
			default:
				throw new ArgumentOutOfRangeException("valueBuiltInType");
		}
	}

	/// <summary>
	/// Converts one element for the collection, UDT and tuple formatters; FromColumnTypeCode maps
	/// valueType to the built-in type, so both steps see the same kind.
	/// </summary>
	private static string RowValueToCql(object rowValue, ColumnTypeCode valueType, IColumnInfo typeInfo)
	{
		return TableValueToCql(RowValueToTableValue(rowValue, valueType, typeInfo), CassandraBuiltInTypeHelper.FromColumnTypeCode(valueType));
	}

	/// <summary>
	/// MinValue and MaxValue are only relabelled as Local, not shifted, so they keep their extreme
	/// value. Other Utc values are shifted to local time, and Local or Unspecified values are
	/// returned unchanged.
	/// </summary>
	public static DateTime ToLocalDateTime(DateTime value)
	{
		if (value == DateTime.MinValue)
			return DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Local);
		if (value == DateTime.MaxValue)
			return DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Local);

		return value.Kind == DateTimeKind.Utc ? value.ToLocalTime() : value;
	}

	public static LocalTime DateTimeToLocalTime(DateTime value)
	{
		value = ToLocalDateTime(value);
		// Precision below a millisecond is dropped; 10:15:30.250 gives 250000000 nanoseconds.
		return new LocalTime(value.Hour, value.Minute, value.Second, value.Millisecond * NSecInMSec);
	}

	public static LocalDate DateTimeToLocalDate(DateTime value)
	{
		value = ToLocalDateTime(value);
		return new LocalDate(value.Year, value.Month, value.Day);
	}

	/// <summary>
	/// Uses the instant converted to the machine's local time zone, not the offset the value
	/// carries.
	/// </summary>
	public static LocalTime DateTimeOffsetToLocalTime(DateTimeOffset value)
	{
		var localTime = value.LocalDateTime;
		return new LocalTime(localTime.Hour, localTime.Minute, localTime.Second, localTime.Millisecond * NSecInMSec);
	}

	public static LocalDate DateTimeOffsetToLocalDate(DateTimeOffset value)
	{
		var localTime = value.LocalDateTime;
		return new LocalDate(localTime.Year, localTime.Month, localTime.Day);
	}

	public static DateTime LocalDateToDateTime(LocalDate value)
	{
		// Midnight on the given day, marked Local, so ObjectToString shows it as a date only
		// unless the day is 0001-01-01.
		return new DateTime(value.Year, value.Month, value.Day, 0, 0, 0, 0, DateTimeKind.Local);
	}

	public static DateTime LocalTimeToDateTime(LocalTime value)
	{
		// Integer division drops nanoseconds below a millisecond, so 1500000 ns becomes 1 ms. The
		// date is fixed at 0001-01-01, which ObjectToString treats as a time-only value.
		return new DateTime(1, 1, 1, value.Hour, value.Minute, value.Second, value.Nanoseconds / NSecInMSec, DateTimeKind.Local);
	}

	/// <summary>
	/// Nanoseconds per millisecond, used to scale between DateTime milliseconds and LocalTime
	/// nanoseconds.
	/// </summary>
	private const int NSecInMSec = 1000000;
}
}
