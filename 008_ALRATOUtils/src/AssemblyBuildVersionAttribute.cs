/*
 * Assembly-level attribute holding a Version built from major, minor and build, with the revision
 * fixed at zero.
 */
using System;

namespace ALRATO.Utils;

[AttributeUsage(AttributeTargets.Assembly)]
public class AssemblyBuildVersionAttribute : Attribute
{
	public AssemblyBuildVersionAttribute(int major, int minor, int build)
	{
		Version = new Version(major, minor, build, 0);
	}

	public Version Version { get; }
}
