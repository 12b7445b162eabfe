/*
 * Exception raised by the hex conversion helpers in BytesUtil when text cannot be converted.
 */
using System;

namespace ALRATO.Utils;

public class DataConversionException : Exception
{
	public DataConversionException(string msg) : base(msg)
	{
	}
}
