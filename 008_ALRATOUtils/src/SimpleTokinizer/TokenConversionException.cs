/*
 * Exception whose message names the text that failed to convert and the target type.
 */
using System;

namespace ALRATO.Utils.SimpleTokinizer;

public class TokenConversionException : Exception
{
	public TokenConversionException(string value, string type) : base("Unable to convert '" + value + "' to " + type + " type.")
	{
	}
}
