/*
 * Checks the helpers that turn typed text or driver values into typed values and CQL literal text.
 * FieldValueParser is tested both as a type guesser for raw text and as per-type parsers,
 * including which failures come out as ParseFieldValueException and which escape unwrapped.
 * ValueConverter is tested by passing driver row values through RowValueToTableValue and then
 * TableValueToCql, so each literal assertion covers both steps at once.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Numerics;
using ALRATO.CassanrdraUtils;
using Cassandra;
using Cassandra.Geometry;
using Xunit;

// One test changes the local time zone for a moment, so no other test runs beside it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CoreTests;

public class ValueTests
{
	/// <summary>
	/// Integers widen by size: 3000000000 exceeds int's 2147483647 and becomes bigint, and the
	/// 20-digit value exceeds long's maximum of about 9.22e18 and becomes varint. Surrounding
	/// whitespace, quotes around a boolean and keyword case are expected not to change the guess,
	/// and unmatched text falls back to varchar.
	/// </summary>
	[Theory]
	[InlineData("42", CassandraBuiltInType.Int)]
	[InlineData("3000000000", CassandraBuiltInType.Bigint)]
	[InlineData("99999999999999999999", CassandraBuiltInType.Varint)]
	[InlineData("1.5", CassandraBuiltInType.Double)]
	[InlineData("NaN", CassandraBuiltInType.Double)]
	[InlineData("1,000.5", CassandraBuiltInType.Decimal)]
	[InlineData("2020-01-31", CassandraBuiltInType.Date)]
	[InlineData("10:00:00.5", CassandraBuiltInType.Time)]
	[InlineData("2020-01-31T10:00+0100", CassandraBuiltInType.Timestamp)]
	[InlineData("2020-01-31 10:00:00", CassandraBuiltInType.Timestamp)]
	[InlineData("'TRUE'", CassandraBuiltInType.Boolean)]
	[InlineData("6f1c1c2e-3f5a-4b7e-9d2a-0c1b2a3d4e5f", CassandraBuiltInType.Uuid)]
	[InlineData("0xA7", CassandraBuiltInType.Blob)]
	[InlineData("::1", CassandraBuiltInType.Inet)]
	[InlineData(" POINT (1 2)", CassandraBuiltInType.Point)]
	[InlineData("linestring(1 2, 3 4)", CassandraBuiltInType.LineString)]
	[InlineData("Polygon ((0 0, 1 0, 0 1, 0 0))", CassandraBuiltInType.Polygon)]
	[InlineData("{a: 1}", CassandraBuiltInType.Map)]
	[InlineData("{1, 2}\n", CassandraBuiltInType.Set)]
	[InlineData("[1, 2]", CassandraBuiltInType.List)]
	[InlineData("hello", CassandraBuiltInType.Varchar)]
	public void ParseValueTypeGuessesNarrowestType(string text, CassandraBuiltInType expected)
	{
		Assert.Equal(expected, FieldValueParser.ParseValueType(text));
	}

	[Fact]
	public void ParsesDatesTimesAndTimestamps()
	{
		// The -0130 suffix means minus one hour thirty, which is the -90 minutes in the expected
		// offset.
		Assert.Equal(new DateTimeOffset(2021, 3, 4, 5, 6, 7, 89, TimeSpan.FromMinutes(-90)), FieldValueParser.ParseTimestamp("2021-03-04T05:06:07.089-0130"));
		Assert.Equal(new DateTimeOffset(2021, 3, 4, 0, 0, 0, TimeSpan.Zero), FieldValueParser.ParseTimestamp("2021-03-04"));
		// A bare number counts milliseconds from the Unix epoch: 86400000 ms is exactly one day,
		// giving midnight UTC on the day after the epoch.
		Assert.Equal(new DateTimeOffset(1970, 1, 2, 0, 0, 0, TimeSpan.Zero), FieldValueParser.ParseTimestamp("86400000"));
		Assert.Equal(new DateTime(2021, 3, 4), FieldValueParser.ParseDate("2021-03-04"));
		Assert.Equal(new DateTime(1970, 1, 2), FieldValueParser.ParseDate("86400000"));
		// Only milliseconds survive, so .123456789 keeps 123 ms. The bare 1500 below also counts
		// milliseconds, giving 1.5 seconds.
		Assert.Equal(new TimeSpan(0, 1, 2, 3, 123), FieldValueParser.ParseTime("01:02:03.123456789").TimeOfDay);
		Assert.Equal(new TimeSpan(0, 0, 0, 1, 500), FieldValueParser.ParseTime("1500").TimeOfDay);
		// Negative millisecond counts are refused, and month, day and hour each need two digits.
		Assert.Throws<ParseFieldValueException>(() => FieldValueParser.ParseTimestamp("-5"));
		Assert.Throws<ParseFieldValueException>(() => FieldValueParser.ParseDate("2021-3-4"));
		Assert.Throws<ParseFieldValueException>(() => FieldValueParser.ParseTime("1:02:03"));
	}

	[Fact]
	public void ParsesNumbersBoolsAndBlobs()
	{
		Assert.Equal(double.PositiveInfinity, FieldValueParser.ParseDouble("Infinity"));
		Assert.Equal(-2.5f, FieldValueParser.ParseFloat("-2.5e0"));
		Assert.Equal(-128, FieldValueParser.ParseTinyint("-128"));
		Assert.Equal(BigInteger.Pow(10, 30), FieldValueParser.ParseVarint("1" + new string('0', 30)));
		Assert.False(FieldValueParser.ParseBool("False"));
		// Hex digits may be in any case after a lowercase 0x, and 0x alone gives an empty array.
		Assert.Equal(new byte[] { 0xA7, 0x0B }, FieldValueParser.ParseBlob("0xa70B"));
		Assert.Empty(FieldValueParser.ParseBlob("0x"));
	}

	[Theory]
	[InlineData("abc")]
	[InlineData("0X01")]
	[InlineData("0x0g")]
	public void ParseBlobRejectsBadHex(string text)
	{
		Assert.Throws<ParseFieldValueException>(() => FieldValueParser.ParseBlob(text));
	}

	[Fact]
	public void ParseErrorsAreWrappedOnlyForFormat()
	{
		// Only format errors are wrapped. The trailing x makes this one a format error, and the
		// message quotes the digits without the x. Well-formed numbers that are out of range let
		// OverflowException escape, as the last two asserts show.
		var ex = Assert.Throws<ParseFieldValueException>(() => FieldValueParser.ParseInt("12345678901234567890x"));
		Assert.StartsWith("Cannot convert '12345678901234567890' value to int.", ex.Message);
		Assert.Throws<ParseFieldValueException>(() => FieldValueParser.ParseBool("yes"));
		Assert.Throws<ParseFieldValueException>(() => FieldValueParser.ParseDouble("1,5"));
		Assert.Throws<OverflowException>(() => FieldValueParser.ParseInt("3000000000"));
		Assert.Throws<OverflowException>(() => FieldValueParser.ParseSmallint("40000"));
	}

	/// <summary>
	/// Counter takes values above int range, tinyint admits -128 but not 300, and Custom accepts
	/// any text. A February day that does not exist fails, and {} counts as a set but not as a map.
	/// </summary>
	[Theory]
	[InlineData("3000000000", CassandraBuiltInType.Counter, true)]
	[InlineData("1.5", CassandraBuiltInType.Int, false)]
	[InlineData("12:00:00", CassandraBuiltInType.Date, false)]
	[InlineData("12345-01-01", CassandraBuiltInType.Date, false)]
	[InlineData("2021-02-30", CassandraBuiltInType.Date, false)]
	[InlineData("2024-13-01 10:00:00", CassandraBuiltInType.Timestamp, false)]
	[InlineData("25:00:00", CassandraBuiltInType.Time, false)]
	[InlineData("x2021-01-01 10:00", CassandraBuiltInType.Timestamp, false)]
	[InlineData("x10:00:00", CassandraBuiltInType.Time, false)]
	[InlineData("300", CassandraBuiltInType.Tinyint, false)]
	[InlineData("-128", CassandraBuiltInType.Tinyint, true)]
	[InlineData("40000", CassandraBuiltInType.Smallint, false)]
	[InlineData("anything", CassandraBuiltInType.Custom, true)]
	[InlineData("{}", CassandraBuiltInType.Map, false)]
	[InlineData("{}", CassandraBuiltInType.Set, true)]
	[InlineData("POINT (1 2)", CassandraBuiltInType.Point, true)]
	[InlineData("POINT (1 2)", CassandraBuiltInType.Polygon, false)]
	public void CanParseValue(string text, CassandraBuiltInType type, bool expected)
	{
		Assert.Equal(expected, FieldValueParser.CanParseValue(text, type));
	}

	[Fact]
	public void CanParseValueRejectsComplexAndUnknownTypes()
	{
		// Tuple and duration throw instead of answering false.
		Assert.Throws<ParseFieldValueException>(() => FieldValueParser.CanParseValue("(1)", CassandraBuiltInType.Tuple));
		Assert.Throws<ParseFieldValueException>(() => FieldValueParser.CanParseValue("1h", CassandraBuiltInType.Duration));
	}

	[Fact]
	public void TimespanToDateTimeOffsetCountsFromTheUtcEpochInAnyTimeZone()
	{
		// The old TZ value is saved for the finally block. ClearCachedData makes TimeZoneInfo read
		// the local zone again after each change instead of keeping the cached one.
		string tz = Environment.GetEnvironmentVariable("TZ");
		Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
		TimeZoneInfo.ClearCachedData();
		try
		{
			Assert.Equal(new DateTimeOffset(1970, 1, 2, 0, 0, 0, TimeSpan.Zero), CassandraUtil.TimespanToDateTimeOffset(TimeSpan.FromDays(1)));
		}
		finally
		{
			Environment.SetEnvironmentVariable("TZ", tz);
			TimeZoneInfo.ClearCachedData();
		}
	}

	/// <summary>
	/// Runs a row value through both conversion steps, with the optional info carrying collection
	/// element types. The result is formatted for the built-in type mapped from the same code.
	/// </summary>
	private static string Cql(object value, ColumnTypeCode code, IColumnInfo info = null)
	{
		return ValueConverter.TableValueToCql(ValueConverter.RowValueToTableValue(value, code, info), CassandraBuiltInTypeHelper.FromColumnTypeCode(code));
	}

	[Fact]
	public void RowValuesBecomeCqlLiterals()
	{
		// Single quotes are doubled, and the -05:30 offset prints as -0530. 500000000 ns prints as
		// .5, blobs use uppercase hex, and 1e20 prints in exponent form.
		Assert.Equal("NULL", Cql(null, ColumnTypeCode.Int));
		Assert.Equal("'it''s'", Cql("it's", ColumnTypeCode.Varchar));
		Assert.Equal("'2021-01-02T03:04:05.006-0530'", Cql(new DateTimeOffset(2021, 1, 2, 3, 4, 5, 6, new TimeSpan(-5, -30, 0)), ColumnTypeCode.Timestamp));
		Assert.Equal("'2021-01-02'", Cql(new LocalDate(2021, 1, 2), ColumnTypeCode.Date));
		Assert.Equal("'01:02:03.5'", Cql(new LocalTime(1, 2, 3, 500000000), ColumnTypeCode.Time));
		Assert.Equal("'::1'", Cql(IPAddress.IPv6Loopback, ColumnTypeCode.Inet));
		Assert.Equal("0x01AB", Cql(new byte[] { 1, 171 }, ColumnTypeCode.Blob));
		Assert.Equal("-3", Cql((sbyte)-3, ColumnTypeCode.TinyInt));
		Assert.Equal("1E+20", Cql(1e20, ColumnTypeCode.Double));
		Assert.Equal("false", Cql(false, ColumnTypeCode.Boolean));
		Assert.Equal("12345678901234567890123", Cql(BigInteger.Parse("12345678901234567890123"), ColumnTypeCode.Varint));
		Guid guid = Guid.NewGuid();
		Assert.Equal(guid.ToString(), Cql(guid, ColumnTypeCode.Timeuuid));
		Assert.Equal("POINT (1.5 2)", Cql(new Point(1.5, 2), ColumnTypeCode.Custom));
		// Assert.Throws matches the exact type, so this expects a plain Exception and not a
		// subclass.
		Assert.Throws<Exception>(() => Cql(new object(), ColumnTypeCode.Custom));
	}

	[Fact]
	public void CollectionsAndUdtsRenderNestedLiterals()
	{
		var textList = new ListColumnInfo { ValueTypeCode = ColumnTypeCode.Text };
		Assert.Equal("['a', 'b''c']", Cql(new List<string> { "a", "b'c" }, ColumnTypeCode.List, textList));
		// SortedSet enumerates in ascending order, so items added as 2, 1 render as {1, 2}.
		Assert.Equal("{1, 2}", Cql(new SortedSet<int> { 2, 1 }, ColumnTypeCode.Set, new SetColumnInfo { KeyTypeCode = ColumnTypeCode.Int }));
		var mapInfo = new MapColumnInfo { KeyTypeCode = ColumnTypeCode.Text, ValueTypeCode = ColumnTypeCode.List, ValueTypeInfo = textList };
		Assert.Equal("{'k' : ['v']}", Cql(new SortedDictionary<string, List<string>> { { "k", new List<string> { "v" } } }, ColumnTypeCode.Map, mapInfo));
		Assert.Equal("{}", Cql(new Dictionary<string, int>(), ColumnTypeCode.Map, mapInfo));
		var udt = new UdtData
		{
			Names = { "a", "Nick" }, Values = { 1, null },
			ValueTypeCodes = { ColumnTypeCode.Int, ColumnTypeCode.Text }, ValueColumnInfos = { null, null }
		};
		// Lowercase field names stay bare, while the mixed-case one is double-quoted. With true,
		// UdtToString puts each field on its own line, indented four spaces.
		Assert.Equal("{ a : 1, \"Nick\" : NULL }", Cql(udt, ColumnTypeCode.Udt));
		Assert.Equal("{" + Environment.NewLine + "    a : 1," + Environment.NewLine + "    \"Nick\" : NULL" + Environment.NewLine + "}", ValueConverter.UdtToString(udt, true));
		var tuple = new TupleData { Values = { 1, "x" }, ValueTypeCodes = { ColumnTypeCode.Int, ColumnTypeCode.Ascii }, ValueColumnInfos = { null, null } };
		// Tuple items are joined by a comma with no space.
		Assert.Equal("(1,'x')", Cql(tuple, ColumnTypeCode.Tuple));
	}

	[Fact]
	public void ObjectToStringFormatsDriverValues()
	{
		// A DateTime on the minimum date prints only its time, and a midnight one prints only its
		// date. A DateTimeOffset always gets three millisecond digits and a +0200 style offset.
		Assert.Equal("NULL", ValueConverter.ObjectToString(DBNull.Value));
		Assert.Equal("10:20:30.007", ValueConverter.ObjectToString(new DateTime(1, 1, 1, 10, 20, 30, 7)));
		Assert.Equal("2021-05-06", ValueConverter.ObjectToString(new DateTime(2021, 5, 6)));
		Assert.Equal("2021-05-06T07:08:09.000+0200", ValueConverter.ObjectToString(new DateTimeOffset(2021, 5, 6, 7, 8, 9, TimeSpan.FromHours(2))));
		Assert.Equal("0.25", ValueConverter.ObjectToString(0.25f));
		Assert.Equal("-7", ValueConverter.ObjectToString((short)-7));
		Assert.Equal("0x", ValueConverter.ObjectToString(new byte[0]));
	}
}
