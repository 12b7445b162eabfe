/*
 * Reports whether a DateTime has a non-zero hour, minute, second or millisecond.
 */
using System;

namespace ALRATO.Utils;

public static class DateUtil
{
	public static bool HasTimePart(DateTime value)
	{
		return value.Hour != 0 || value.Minute != 0 || value.Second != 0 || value.Millisecond != 0;
	}
}
