/*
 * Assembly-level attribute that parses a yyyy-MM-dd build date with the invariant culture;
 * malformed text throws FormatException.
 */
using System;
using System.Globalization;

namespace ALRATO.Utils;

[AttributeUsage(AttributeTargets.Assembly)]
public class AssemblyBuildDateAttribute : Attribute
{
	public AssemblyBuildDateAttribute(string value)
	{
		DateTime = DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None);
	}

	public DateTime DateTime { get; }
}
