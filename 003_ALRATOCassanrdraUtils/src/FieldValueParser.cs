/*
 * Parses CQL literal text into .NET values, with one TryParse/Parse pair per type. TryParse
 * methods report failure with false, while Parse methods raise ParseFieldValueException, wrapping
 * the FormatException when the framework parser throws one. Numbers use the invariant culture, so
 * the decimal separator is '.'. Date, time and timestamp values accept either a millisecond count
 * or a regex-matched text form. ParseValueType guesses a type by trying these parsers in a fixed
 * order, CanParseValue checks text against a given type, and collections and shapes are recognised
 * only by their outer delimiters or keyword, never parsed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Numerics;
using System.Text.RegularExpressions;

namespace ALRATO.CassanrdraUtils
{
	public static class FieldValueParser
	{
		/// <summary>
		/// Unix epoch in UTC; the numeric forms of timestamp and date count milliseconds from it.
		/// </summary>
		private static DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static bool TryParseDouble(string str, out double value)
		{
			// 'NaN' and 'Infinity' are matched in any letter case before the culture parse;
			// NumberStyles.Float allows a leading sign, decimal point and exponent but no
			// thousands separators.
			switch (str.ToLowerInvariant())
			{
				case "nan":
					value = double.NaN;
					return true;
				case "infinity":
					value = double.PositiveInfinity;
					return true;
				default:
					return double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
			}
		}

		public static double ParseDouble(string str)
		{
			double result;
			if (TryParseDouble(str, out result))
				return result;
			throw new ParseFieldValueException(str, "double");
		}

		public static bool TryParseFloat(string str, out float value)
		{
			switch (str.ToLowerInvariant())
			{
				case "nan":
					value = float.NaN;
					return true;
				case "infinity":
					value = float.PositiveInfinity;
					return true;
				default:
					return float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
			}
		}

		public static float ParseFloat(string str)
		{
			float result;
			if (TryParseFloat(str, out result))
				return result;
			throw new ParseFieldValueException(str, "float");
		}

		public static bool TryParseDecimal(string str, out decimal value)
		{
			// NumberStyles.Any also accepts thousands separators, currency symbols and
			// parentheses, so '1,000' parses here as 1000 though the double parser rejects it.
			return decimal.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
		}

		public static decimal ParseDecimal(string str)
		{
			// Only FormatException is wrapped; an out-of-range value raises OverflowException
			// unchanged and a null string ArgumentNullException, and the same holds for the other
			// Parse methods built on framework Parse calls.
			try
			{
				return decimal.Parse(str, NumberStyles.Any, CultureInfo.InvariantCulture);
			}
			catch (FormatException ex)
			{
				throw new ParseFieldValueException(str, "decimal", ex);
			}
		}

		/// <summary>
		/// NumberStyles.Integer allows surrounding whitespace and a leading sign but no decimal
		/// point, so '1.0' fails.
		/// </summary>
		public static bool TryParseInt(string str, out int value)
		{
			return int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		}

		public static int ParseInt(string value)
		{
			try
			{
				return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
			}
			catch (FormatException ex)
			{
				throw new ParseFieldValueException(value, "int", ex);
			}
		}

		/// <summary>
		/// smallint maps to 16-bit short, so '40000' raises OverflowException rather than the
		/// wrapped exception.
		/// </summary>
		public static short ParseSmallint(string value)
		{
			try
			{
				return short.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
			}
			catch (FormatException ex)
			{
				throw new ParseFieldValueException(value, "smallint", ex);
			}
		}

		/// <summary>
		/// tinyint maps to signed 8-bit sbyte, so the range is -128 to 127 and '128' overflows.
		/// </summary>
		public static sbyte ParseTinyint(string value)
		{
			try
			{
				return sbyte.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
			}
			catch (FormatException ex)
			{
				throw new ParseFieldValueException(value, "tinyint", ex);
			}
		}

		public static bool TryParseVarint(string str, out BigInteger value)
		{
			return BigInteger.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		}

		public static BigInteger ParseVarint(string value)
		{
			try
			{
				return BigInteger.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
			}
			catch (FormatException ex)
			{
				throw new ParseFieldValueException(value, "varint", ex);
			}
		}

		public static bool TryParseInt64(string str, out long value)
		{
			return long.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		}

		public static long ParseInt64(string value)
		{
			try
			{
				return long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
			}
			catch (FormatException ex)
			{
				throw new ParseFieldValueException(value, "bigint", ex);
			}
		}

		public static bool TryParseBool(string str, out bool value)
		{
			// Accepts true and false in any letter case, bare or wrapped in single quotes, such as
			// TRUE or 'false' with its quotes.
			switch (str.ToLowerInvariant())
			{
				case "true":
				case "'true'":
					value = true;
					return true;
				case "false":
				case "'false'":
					value = false;
					return true;
				default:
					value = false;
					return false;
			}
		}

		public static bool ParseBool(string str)
		{
			bool result;
			if (TryParseBool(str, out result))
				return result;
			throw new ParseFieldValueException(str, "boolean");
		}

		public static bool TryParseUuid(string str, out Guid value)
		{
			// Guid.TryParse accepts the usual GUID layouts, with or without hyphens and braces.
			return Guid.TryParse(str, out value);
		}

		public static Guid ParseUuid(string value)
		{
			try
			{
				return Guid.Parse(value);
			}
			catch (FormatException ex)
			{
				throw new ParseFieldValueException(value, "uuid", ex);
			}
		}

		/// <summary>
		/// Accepts any GUID text, exactly as TryParseUuid does.
		/// </summary>
		public static bool TryParseTimeuuid(string str, out Guid value)
		{
			return Guid.TryParse(str, out value);
		}

		public static Guid ParseTimeuuid(string value)
		{
			try
			{
				return Guid.Parse(value);
			}
			catch (FormatException ex)
			{
				throw new ParseFieldValueException(value, "timeuuid", ex);
			}
		}

		public static bool TryParseBlob(string str, out byte[] value)
		{
			Exception error;
			return TryParseBlob(str, out value, out error);
		}

		/// <summary>
		/// Throws the ParseFieldValueException built by the private overload, which names the odd
		/// digit count or the failing character and its index.
		/// </summary>
		public static byte[] ParseBlob(string str)
		{
			byte[] result;
			Exception error;
			if (TryParseBlob(str, out result, out error))
				return result;
			throw error;
		}

		/// <summary>
		/// Reads two hex digits per byte after an optional lowercase '0x' prefix. Example: '0x1f'
		/// starts at index 2, allocates (4 - 2) &gt;&gt; 1 = 1 byte, then stores (1 &lt;&lt; 4) +
		/// 15 = 31.
		/// </summary>
		private static bool TryParseBlob(string str, out byte[] value, out Exception error)
		{
			value = null;
			error = null;

			int index = 0;
			if (str.StartsWith("0x"))
				index = 2;

			// Rejecting an odd digit count up front keeps the second str[index] read inside the
			// loop from running past the end of the string.
			if ((str.Length - index) % 2 == 1)
			{
				error = new ParseFieldValueException(str, "blob", "The hex string cannot have an odd number of digits.");
				return false;
			}

			value = new byte[(str.Length - index) >> 1];
			int i = 0;
			for (; index < str.Length; ++index)
			{
				int num;
				if (!TryGetHexVal(str[index], out num))
				{
					error = new ParseFieldValueException(str, "blob", $"Unexpected character '{str[index]}' at index {index}.");
					return false;
				}
				// High nibble first; the second digit of the pair is added below.
				value[i] = (byte)(num << 4);
				++index;
				if (!TryGetHexVal(str[index], out num))
				{
					error = new ParseFieldValueException(str, "blob", $"Unexpected character '{str[index]}' at index {index}.");
					return false;
				}
				value[i] += (byte)num;
				++i;
			}

			return true;
		}

		/// <summary>
		/// Accepts only '0'-'9', 'A'-'F' and 'a'-'f' by character code and maps them to 0-15: '7'
		/// (55) - 48 = 7, 'F' (70) - 55 = 15, 'a' (97) - 87 = 10.
		/// </summary>
		private static bool TryGetHexVal(char hexChar, out int value)
		{
			int num = hexChar;
			if ((num < 48 || num > 57) && (num < 65 || num > 70) && (num < 97 || num > 102))
			{
				value = 0;
				return false;
			}
			value = num - (num < 58 ? 48 : (num < 97 ? 55 : 87));
			return true;
		}

		/// <summary>
		/// Text without any '-' is taken as milliseconds since the epoch at offset zero, so '1000'
		/// gives 1970-01-01 00:00:01 +00:00. Anything else must match gTimespanRegex: a date,
		/// optionally followed by 'T' or a space and HH:mm, with optional :ss, .fff and a
		/// four-digit +hhmm or -hhmm offset.
		/// </summary>
		public static bool TryParseTimestamp(string str, out DateTimeOffset value)
		{
			value = DateTimeOffset.MinValue;

			if (str.IndexOf("-") == -1)
			{
				long num;
				if (!long.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out num))
					return false;

				DateTime utcDate = Epoch.AddMilliseconds(num);
				value = new DateTimeOffset(utcDate, TimeSpan.Zero);
				return true;
			}

			Match match = gTimespanRegex.Match(str);
			if (!match.Success)
				return false;

			// Group numbers follow the nested parentheses of gTimespanRegex: 5 and 6 hold hour and
			// minute, 8 seconds, 10 milliseconds, 12 the offset sign and 13 its digits.
			// GetGroupAsInt turns any absent part into 0, so '2020-01-02' yields midnight at
			// offset zero.
			int year = GetGroupAsInt(match.Groups[1]);
			int month = GetGroupAsInt(match.Groups[2]);
			int day = GetGroupAsInt(match.Groups[3]);
			int hour = GetGroupAsInt(match.Groups[5]);
			int minute = GetGroupAsInt(match.Groups[6]);
			int second = GetGroupAsInt(match.Groups[8]);
			int millisecond = GetGroupAsInt(match.Groups[10]);
			int timeZone = GetGroupAsInt(match.Groups[13]);

			// Offset digits are hhmm: '+0530' gives 530 / 100 * 60 + 530 % 100 = 330 minutes, and
			// '-0130' gives -90.
			int offsetMinutes = timeZone / 100 * 60 + timeZone % 100;
			if (match.Groups[12].Value == "-")
				offsetMinutes *= -1;

			// Impossible calendar values such as month 13 or February 30 make the constructor
			// throw, which is reported as a failed parse.
			try
			{
				DateTime localDate = new DateTime(year, month, day, hour, minute, second, millisecond);
				value = new DateTimeOffset(localDate, TimeSpan.FromMinutes(offsetMinutes));
			}
			catch (ArgumentOutOfRangeException)
			{
				return false;
			}
			return true;
		}

		public static DateTimeOffset ParseTimestamp(string str)
		{
			DateTimeOffset value;
			if (!TryParseTimestamp(str, out value))
				throw new ParseFieldValueException(str, "timestamp");
			return value;
		}

		/// <summary>
		/// NumberStyles.None admits digits only, which the regex groups already guarantee.
		/// </summary>
		private static int GetGroupAsInt(Group group)
		{
			if (!group.Success)
				return 0;
			return int.Parse(group.Value, NumberStyles.None, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Same two forms as timestamp with a date-only pattern; the numeric form yields a UTC
		/// DateTime, so '86400000' is 1970-01-02 UTC, while the text form yields one of unspecified
		/// kind.
		/// </summary>
		public static bool TryParseDate(string str, out DateTime value)
		{
			value = DateTime.MinValue;

			if (str.IndexOf("-") == -1)
			{
				long num;
				if (!long.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out num))
					return false;

				value = Epoch.AddMilliseconds(num);
				return true;
			}

			// Only yyyy-MM-dd is accepted; a trailing time part makes the match fail.
			Match match = gDateRegex.Match(str);
			if (!match.Success)
				return false;

			int year = GetGroupAsInt(match.Groups[1]);
			int month = GetGroupAsInt(match.Groups[2]);
			int day = GetGroupAsInt(match.Groups[3]);
			try
			{
				value = new DateTime(year, month, day);
			}
			catch (ArgumentOutOfRangeException)
			{
				return false;
			}
			return true;
		}

		public static DateTime ParseDate(string str)
		{
			DateTime value;
			if (!TryParseDate(str, out value))
				throw new ParseFieldValueException(str, "date");
			return value;
		}

		public static bool TryParseTime(string str, out DateTime value)
		{
			value = DateTime.MinValue;

			// Without ':' the text is a millisecond count added to DateTime.MinValue, so '3600000'
			// yields 01:00:00 on 0001-01-01; the text form lands on that same day.
			if (str.IndexOf(":") == -1)
			{
				long num;
				if (!long.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out num))
					return false;

				value = DateTime.MinValue.AddMilliseconds(num);
				return true;
			}

			Match match = gTimeRegex.Match(str);
			if (!match.Success)
				return false;

			int hour = GetGroupAsInt(match.Groups[1]);
			int minute = GetGroupAsInt(match.Groups[2]);
			int second = GetGroupAsInt(match.Groups[3]);
			// Fraction digits are right-padded or cut to three to get milliseconds: '.5' becomes
			// 500 and '.123456789' becomes 123; if the fraction group repeats, its last capture is
			// used.
			string fraction = match.Groups[5].Success ? match.Groups[5].Value : string.Empty;
			int msec = fraction.Length == 0 ? 0 : int.Parse(fraction.PadRight(3, '0').Substring(0, 3), NumberStyles.None, CultureInfo.InvariantCulture);
			// The regex accepts any two digits per field, so ranges are checked here and
			// '24:00:00' fails.
			if (hour > 23 || minute > 59 || second > 59)
				return false;
			value = DateTime.MinValue.Add(new TimeSpan(0, hour, minute, second, msec));
			return true;
		}

		public static DateTime ParseTime(string str)
		{
			DateTime value;
			if (!TryParseTime(str, out value))
				throw new ParseFieldValueException(str, "time");
			return value;
		}

		/// <summary>
		/// IPAddress.TryParse accepts both IPv4 and IPv6 text.
		/// </summary>
		public static bool TryParseInet(string str, out IPAddress value)
		{
			return IPAddress.TryParse(str, out value);
		}

		public static IPAddress ParseInet(string value)
		{
			try
			{
				return IPAddress.Parse(value);
			}
			catch (FormatException ex)
			{
				throw new ParseFieldValueException(value, "inet", ex);
			}
		}

		/// <summary>
		/// Map and set are told apart only by a ':' inside the braces; surrounding spaces, tabs and
		/// line breaks are ignored.
		/// </summary>
		private static bool IsMap(string value)
		{
			var trimmedValue = value.Trim(new[] { ' ', '\r', '\n', '\t' });
			return trimmedValue.StartsWith("{") && trimmedValue.EndsWith("}") && trimmedValue.IndexOf(":") != -1;
		}

		private static bool IsSet(string value)
		{
			var trimmedValue = value.Trim(new[] { ' ', '\r', '\n', '\t' });
			return trimmedValue.StartsWith("{") && trimmedValue.EndsWith("}");
		}

		private static bool IsList(string value)
		{
			var trimmedValue = value.Trim(new[] { ' ', '\r', '\n', '\t' });
			return trimmedValue.StartsWith("[") && trimmedValue.EndsWith("]");
		}

		/// <summary>
		/// A shape needs only its keyword, in any letter case, followed by parentheses; the
		/// coordinates are not checked.
		/// </summary>
		private static bool IsPoint(string value)
		{
			var trimmedValue = value.Trim(new[] { ' ', '\r', '\n', '\t' });
			return gPointRegex.IsMatch(trimmedValue);
		}

		private static bool IsLineString(string value)
		{
			var trimmedValue = value.Trim(new[] { ' ', '\r', '\n', '\t' });
			return gLineStringRegex.IsMatch(trimmedValue);
		}

		private static bool IsPolygon(string value)
		{
			var trimmedValue = value.Trim(new[] { ' ', '\r', '\n', '\t' });
			return gPolygonRegex.IsMatch(trimmedValue);
		}

		/// <summary>
		/// Returns the first type whose parser accepts the text, so order decides overlaps: '42' is
		/// Int, '3000000000' Bigint, a longer integer Varint, '1.5' Double, '1,000' Decimal,
		/// '2020-01-02' Date rather than Timestamp, '{1, 2}' Set and '{1: 2}' Map. Hex-looking text
		/// such as 'abcd' becomes Blob, while hex made only of digits has already matched an
		/// integer type. Anything left unmatched is Varchar.
		/// </summary>
		public static CassandraBuiltInType ParseValueType(string value)
		{
			int intVal;
			if (TryParseInt(value, out intVal))
				return CassandraBuiltInType.Int;

			long longVal;
			if (TryParseInt64(value, out longVal))
				return CassandraBuiltInType.Bigint;

			BigInteger varintVal;
			if (TryParseVarint(value, out varintVal))
				return CassandraBuiltInType.Varint;

			double doubleVal;
			if (TryParseDouble(value, out doubleVal))
				return CassandraBuiltInType.Double;

			decimal decimalVal;
			if (TryParseDecimal(value, out decimalVal))
				return CassandraBuiltInType.Decimal;

			DateTime dateVal;
			if (TryParseDate(value, out dateVal))
				return CassandraBuiltInType.Date;

			DateTime timeVal;
			if (TryParseTime(value, out timeVal))
				return CassandraBuiltInType.Time;

			DateTimeOffset tsVal;
			if (TryParseTimestamp(value, out tsVal))
				return CassandraBuiltInType.Timestamp;

			bool boolVal;
			if (TryParseBool(value, out boolVal))
				return CassandraBuiltInType.Boolean;

			Guid guidVal;
			if (TryParseUuid(value, out guidVal))
				return CassandraBuiltInType.Uuid;

			if (TryParseTimeuuid(value, out guidVal))
				return CassandraBuiltInType.Timeuuid;

			byte[] blobVal;
			if (TryParseBlob(value, out blobVal))
				return CassandraBuiltInType.Blob;

			IPAddress ipAddressVal;
			if (TryParseInet(value, out ipAddressVal))
				return CassandraBuiltInType.Inet;

			if (IsPoint(value))
				return CassandraBuiltInType.Point;

			if (IsLineString(value))
				return CassandraBuiltInType.LineString;

			if (IsPolygon(value))
				return CassandraBuiltInType.Polygon;

			if (IsMap(value))
				return CassandraBuiltInType.Map;

			if (IsSet(value))
				return CassandraBuiltInType.Set;

			if (IsList(value))
				return CassandraBuiltInType.List;

			return CassandraBuiltInType.Varchar;
		}

		/// <summary>
		/// Counter shares the bigint check; Ascii, Text, Varchar and Custom accept any string;
		/// UserType and Tuple throw, as does any type with no case here, such as Duration.
		/// </summary>
		public static bool CanParseValue(string str, CassandraBuiltInType builtInType)
		{
			switch (builtInType)
			{
				case CassandraBuiltInType.Bigint:
				case CassandraBuiltInType.Counter:
					long longVal;
					return TryParseInt64(str, out longVal);

				case CassandraBuiltInType.Blob:
					byte[] blobVal;
					return TryParseBlob(str, out blobVal);

				case CassandraBuiltInType.Boolean:
					bool boolVal;
					return TryParseBool(str, out boolVal);

				case CassandraBuiltInType.Decimal:
					decimal decimalVal;
					return TryParseDecimal(str, out decimalVal);

				case CassandraBuiltInType.Double:
					double doubleVal;
					return TryParseDouble(str, out doubleVal);

				case CassandraBuiltInType.Float:
					float floatVal;
					return TryParseFloat(str, out floatVal);

				case CassandraBuiltInType.Int:
					int intVal;
					return TryParseInt(str, out intVal);

				case CassandraBuiltInType.Smallint:
					return short.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out _);

				case CassandraBuiltInType.Tinyint:
					return sbyte.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out _);

				case CassandraBuiltInType.Varint:
					BigInteger varintVal;
					return TryParseVarint(str, out varintVal);

				case CassandraBuiltInType.Uuid:
					Guid guidVal;
					return TryParseUuid(str, out guidVal);

				case CassandraBuiltInType.Ascii:
				case CassandraBuiltInType.Text:
				case CassandraBuiltInType.Varchar:
				case CassandraBuiltInType.Custom:
					return true;

				case CassandraBuiltInType.Timestamp:
					DateTimeOffset tsVal;
					return TryParseTimestamp(str, out tsVal);

				case CassandraBuiltInType.Date:
					DateTime dateVal;
					return TryParseDate(str, out dateVal);

				case CassandraBuiltInType.Time:
					DateTime timeVal;
					return TryParseTime(str, out timeVal);

				case CassandraBuiltInType.Timeuuid:
					Guid guidVal2;
					return TryParseTimeuuid(str, out guidVal2);

				case CassandraBuiltInType.Inet:
					IPAddress ipAddressVal;
					return TryParseInet(str, out ipAddressVal);

				case CassandraBuiltInType.List:
					return IsList(str);

				case CassandraBuiltInType.Map:
					return IsMap(str);

				case CassandraBuiltInType.Set:
					return IsSet(str);

				case CassandraBuiltInType.Point:
					return IsPoint(str);

				case CassandraBuiltInType.LineString:
					return IsLineString(str);

				case CassandraBuiltInType.Polygon:
					return IsPolygon(str);

				case CassandraBuiltInType.UserType:
				case CassandraBuiltInType.Tuple:
					throw new ParseFieldValueException("Complex types are not supported.");

				default:
					throw new ParseFieldValueException("Unknown type '" + CassandraBuiltInTypeHelper.ToString(builtInType) + "'");
			}
		}

		#region Regex

		/// <summary>
		/// Exactly four year digits, three millisecond digits and four offset digits are required,
		/// and both anchors make the whole string match.
		/// </summary>
		private static Regex gTimespanRegex = new Regex(
			@"^(\d{4})-(\d\d)-(\d\d)([T ](\d\d):(\d\d)(:(\d\d)(\.(\d{3}))?)?(([+-])(\d{4}))?)?$",
			RegexOptions.CultureInvariant | RegexOptions.Compiled);
		private static Regex gDateRegex = new Regex(
			@"^(\d{4})-(\d\d)-(\d\d)$",
			RegexOptions.CultureInvariant | RegexOptions.Compiled);
		private static Regex gTimeRegex = new Regex(
			@"^(\d\d):(\d\d):(\d\d)(\.(\d{1,9}))*$", // ms can contains more then 3 digits. We can ignore last
			RegexOptions.CultureInvariant | RegexOptions.Compiled);
		private static Regex gPointRegex = new Regex(
			@"^point\s*\(.*\)$",
			RegexOptions.CultureInvariant | RegexOptions.Compiled | RegexOptions.IgnoreCase);
		private static Regex gLineStringRegex = new Regex(
			@"^linestring\s*\(.*\)$",
			RegexOptions.CultureInvariant | RegexOptions.Compiled | RegexOptions.IgnoreCase);
		private static Regex gPolygonRegex = new Regex(
			@"^polygon\s*\(.*\)$",
			RegexOptions.CultureInvariant | RegexOptions.Compiled | RegexOptions.IgnoreCase);

		#endregion
	}
}
