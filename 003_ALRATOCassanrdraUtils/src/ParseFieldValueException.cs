/*
 * Exception for parse failures; the value-based constructors build 'Cannot convert' messages that
 * quote at most the first 20 characters of the offending text and may append details or the inner
 * message on a new line.
 */
using System;

namespace ALRATO.CassanrdraUtils
{
	public class ParseFieldValueException : Exception
	{
		public ParseFieldValueException(string message)
			: base(message)
		{
		}

		public ParseFieldValueException(string stringValue, string dataType)
			: base("Cannot convert '" + GetMaxString(stringValue) + "' value to " + dataType + ".")
		{
		}

		/// <summary>
		/// innerException must not be null, because its Message is read while building the text.
		/// </summary>
		public ParseFieldValueException(string stringValue, string dataType, Exception innerException)
			: base("Cannot convert '" + GetMaxString(stringValue) + "' value to " + dataType + "." + System.Environment.NewLine + innerException.Message, innerException)
		{
		}

		public ParseFieldValueException(string stringValue, string dataType, string details)
			: base("Cannot convert '" + GetMaxString(stringValue) + "' value to " + dataType + "." + System.Environment.NewLine + details)
		{
		}

		private static string GetMaxString(string str)
		{
			if (str != null && str.Length >= 20)
				return str.Substring(0, 20);
			else
				return str;
		}
	}
}
