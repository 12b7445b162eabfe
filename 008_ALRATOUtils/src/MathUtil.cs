/*
 * Compares doubles within an absolute tolerance that defaults to 1e-10. The sign of the tolerance
 * is ignored, and a difference exactly equal to the tolerance counts as unequal.
 */
using System;

namespace ALRATO.Utils;

public class MathUtil
{
	public static bool DoubleAreEqual(double value1, double value2)
	{
		return DoubleAreEqual(value1, value2, 1e-10);
	}
	
	public static bool IsMinValue(double value)
	{
		return DoubleAreEqual(value, double.MinValue);
	}

	public static bool DoubleAreEqual(double value1, double value2, double tolerance)
	{
		return (Math.Abs(value1 - value2) < Math.Abs(tolerance));
	}
}
