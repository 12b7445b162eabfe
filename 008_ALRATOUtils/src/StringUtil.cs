/*
 * General string helpers: counting and splitting lines, quoting with doubled quote characters,
 * formatting sizes, rates and durations, detecting a file's encoding from its byte order mark, and
 * converting numbers with the invariant culture. QuoteString underlies the single- and
 * double-quote variants, and DequoteString reverses it for CsvReader.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace ALRATO.Utils;

public class StringUtil
{
	public const string NewLine = "\n";
	public const string LF = "\n";
	
	/// <summary>
	/// Counts LF characters and adds one, so "a\nb" gives 2 and a trailing LF adds an empty line;
	/// only the empty string gives 0.
	/// </summary>
	public static int GetTextLinesCount(string text)
	{
		if (text == string.Empty) return 0;	
		int count = 0;
		int pos = 0;		
		while (pos != -1)
		{
			pos = text.IndexOf(LF, pos, StringComparison.InvariantCulture);
			if (pos != -1)
			{
				count++;
				pos++;
			}
		}
		return count + 1;
	}
	
	public static string ReplaceCrLfWithSpaces(string text)
	{
		// CRLF is replaced first so it becomes one space, not two.
		return text.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
	}
	
	public static string RemoveCrLfSpaceTabs(string text)
	{
		return text.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace(" ", "");
	}

	/// <summary>
	/// Doubles each quote character and wraps the result, e.g. it's with a single quote gives
	/// 'it''s'.
	/// </summary>
	public static string QuoteString(string str, char quoteChar)
	{
		StringBuilder result = new StringBuilder();
		foreach (char ch in str)
		{
			if (ch == quoteChar) result.Append(new string(quoteChar, 2));
			else result.Append(ch);
		}
		return quoteChar + result.ToString() + quoteChar;
	}
	
	public static string QuoteStringSingle(string str)
	{
		return QuoteString(str, '\'');
	}
	
	public static string QuoteStringDouble(string str)
	{
		return QuoteString(str, '\"');
	}
	
	public static string RemoveTrailingSlash(string str)
	{
		return str.TrimEnd('\\', '/');
	}
	
	public static string RemoveTrailingCrLf(string str)
	{
		return str.TrimEnd('\r', '\n');
	}
	
	/// <summary>
	/// Strips only text of two or more characters that begins and ends with the quote, then
	/// collapses doubled quotes, e.g. 'it''s' gives it's.
	/// </summary>
	public static string DequoteString(string str, char quoteChar)
	{
		const int MinLength = 2;
		
		string result = str;
		if (result.Length > MinLength - 1 && result[0] == quoteChar && result[result.Length - 1] == quoteChar)
		{
			result = result.Remove(0, 1);
			if (result.Length != 0) result = result.Remove(result.Length - 1, 1);
			result = result.Replace(new string(quoteChar, MinLength), new string(quoteChar, 1));		
		}
		return result;
	}

	/// <summary>
	/// Uses units of 1000 with up to two decimals: 999 gives "999", 1500 gives "1.5KB", 2500000000
	/// gives "2.5GB".
	/// </summary>
	public static string SizeToStr(long sizeInBytes)
	{
		string suffix = "{0}";
		double num = sizeInBytes;

		if (sizeInBytes >= 1000)
		{
			if (sizeInBytes < 1000 * 1000)
			{
				suffix = "{0:0.##}KB";
				num = sizeInBytes / 1000.0;
			}
			else if (sizeInBytes < 1000 * 1000 * 1000)
			{
				suffix = "{0:0.##}MB";
				num = sizeInBytes / 1000000.0;
			}
			else
			{
				suffix = "{0:0.##}GB";
				num = sizeInBytes / 1000000000.0;
			}
		}

		return String.Format(CultureInfo.InvariantCulture, suffix, num);
	}
	
	/// <summary>
	/// Below 1000 the raw count gets a "b/s" suffix; MB/s is the largest unit, e.g. 2500000 gives
	/// "2.5MB/s".
	/// </summary>
	public static string BytesPerSecondToStr(long sizeInBytes)
	{
		string suffix = "{0}b/s";
		double num = sizeInBytes;

		if (sizeInBytes >= 1000)
		{
			if (sizeInBytes < 1000 * 1000)
			{
				suffix = "{0:0.##}KB/s";
				num = sizeInBytes / 1000.0;
			}
			else
			{
				suffix = "{0:0.##}MB/s";
				num = sizeInBytes / 1000000.0;
			}
		}

		return String.Format(CultureInfo.InvariantCulture, suffix, num);
    }

	/// <summary>
	/// Once a larger unit appears, each smaller unit down to minutes is printed even when zero, so
	/// 1 day 5 seconds gives "1 days 0 hours 0 min 5 s"; seconds are then whole and left out when
	/// they round to zero.
	/// </summary>
	public static string TimeSpanToStr(TimeSpan timeSpan)
	{
		StringBuilder result = new StringBuilder();
		
		bool areDays = timeSpan.Days > 0;
		if (areDays) result.Append($"{timeSpan.Days} days");

		bool areHours = timeSpan.Hours > 0;
		if (areHours || areDays)
		{
			if (result.Length != 0) result.Append(" ");
			result.Append($"{timeSpan.Hours} hours");
		}
		
		bool areMins = timeSpan.Minutes > 0;
		if (areMins || areHours || areDays)
		{
			if (result.Length != 0) result.Append(" ");
			result.Append($"{timeSpan.Minutes} min");
		}
		
		int ms = timeSpan.Seconds * 1000 + timeSpan.Milliseconds;
		if (areMins || areHours || areDays)
		{
			int timeSpanSec = (int)Math.Round(ms / 1000.0);
			if (timeSpanSec != 0)
			{
				if (result.Length != 0) result.Append(" ");
				result.Append($"{timeSpanSec} s");
			}
		}
		else
		{
			// Under a minute, values over one second show one decimal (1500 ms gives "1.5 s") and
			// others three (250 ms gives "0.250 s"), using the current culture's separator.
			if (result.Length != 0) result.Append(" ");
			if (ms > 1000) result.Append($"{Math.Round(ms / 1000.0, 1):0.0} s");
			else result.Append($"{Math.Round(ms / 1000.0, 3):0.000} s");
		}
		
		return result.ToString();
	}
	
	public static string TicksToStr(long ticks)
	{
		return TimeSpanToStr(new TimeSpan(ticks));
	}
	
	public static string MillisecondsToStr(long milliseconds)
	{
		return TicksToStr(milliseconds * TimeSpan.TicksPerMillisecond);
	}
	
	/// <summary>
	/// Reads up to four bytes and matches known byte order marks; the UTF-32 little-endian check
	/// comes before the UTF-16 one because both begin FF FE. Anything unrecognized falls back to
	/// ASCII.
	/// </summary>
	public static Encoding GetFileEncodingByBom(string fileName)
	{
		byte[] buffer = new byte[4];
		using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
		{
			fs.Read(buffer, 0, 4);
			fs.Close();
		}

		if (buffer[0] == 0x2b && buffer[1] == 0x2f && buffer[2] == 0x76)
			return Encoding.UTF7;
		if (buffer[0] == 0xef && buffer[1] == 0xbb && buffer[2] == 0xbf)
			return Encoding.UTF8;
		if (buffer[0] == 0xff && buffer[1] == 0xfe && buffer[2] == 0 && buffer[3] == 0)
			return Encoding.UTF32;
		if (buffer[0] == 0xff && buffer[1] == 0xfe)
			return Encoding.Unicode;
		if (buffer[0] == 0xfe && buffer[1] == 0xff)
			return Encoding.BigEndianUnicode;
		if (buffer[0] == 0 && buffer[1] == 0 && buffer[2] == 0xfe && buffer[3] == 0xff)
			return new UTF32Encoding(true, true);
		return Encoding.ASCII;
	}

	public static string CapitalizeFirstLetter(string value)
	{
		if (value.Length < 1) return value;
		return value.Substring(0, 1).ToUpperInvariant() + value.Substring(1);
	}
	
	/// <summary>
	/// Upper-cases the first character and every character after whitespace, so "big world" gives
	/// "Big World".
	/// </summary>
	public static string CapitalizeFirstLetters(string value)
	{
		StringBuilder result = new StringBuilder();
		bool first = true;
		foreach (char ch in value)
		{
			if (first) result.Append(new string(ch, 1).ToUpperInvariant());
			else result.Append(ch);
			first = char.IsWhiteSpace(ch);
		}
		return result.ToString();
	}

	public static string TrimEndCrLf(string value)
	{
		return value.TrimEnd('\r', '\n');
	}

	public static string[] SplitByLines(string value)
	{
		// Empty entries are kept, so "a\n" splits into "a" and an empty string.
		return value.Split(new[] {"\r\n", "\r", "\n"}, StringSplitOptions.None);
	}

	/// <summary>
	/// Every line, including empty ones, gets the indent; lines are rejoined with the environment's
	/// line break.
	/// </summary>
	public static string IndentText(string text, int indentChars)
	{
		StringBuilder result = new StringBuilder();
		string indent = new string(' ', indentChars);
		var lines = SplitByLines(text);
		for (int i = 0; i < lines.Length; i++)
		{
			result.Append(indent + lines[i]);
			if (i != lines.Length - 1) result.AppendLine();
		}

		return result.ToString();
	}

	/// <summary>
	/// Line breaks become spaces before measuring; longer text keeps length minus three characters
	/// plus "...".
	/// </summary>
	public static string TruncDotString(string value, int length)
	{
		string result = ReplaceCrLfWithSpaces(value);
		if (result.Length > length) return result.Substring(0, length - 3) + "...";
		return result;
	}

	public static string IntToStrInvariant(int value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}
	
	public static string LongToStrInvariant(long value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}
	
	public static string DoubleToStrInvariant(double value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Null, empty, non-integer or out-of-range text returns the default.
	/// </summary>
	public static int ParseIntInvariantDef(string str, int defaultValue)
	{
		System.Int32 value;
		if (!Int32.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
		{
			return defaultValue;
		}
		return value;
	}
	
	public static int ParseIntInvariant(string str)
	{
		return Int32.Parse(str, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}
	
	public static string Reverse(string s)
	{
	    char[] charArray = s.ToCharArray();
	    Array.Reverse(charArray );
	    return new string( charArray );
	}
}
