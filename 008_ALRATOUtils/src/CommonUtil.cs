/*
 * Parses and formats dotted version strings. ParseVersion takes one dot-separated number at a time
 * through GetNumber, which shortens the string it is given. GetVersionStr leaves out zero build
 * and revision parts at the end.
 */
using System;

namespace ALRATO.Utils;

public static class CommonUtil
{
    public static Version ParseVersion(string versionStr)
    {
        int major = GetNumber(ref versionStr);
        int minor = GetNumber(ref versionStr);
        int build = GetNumber(ref versionStr);
        // A part that is missing or cannot be parsed becomes 0, so "1.2" parses as 1.2.0.0.
        int revision = GetNumber(ref versionStr);
        return new Version(major, minor, build, revision);
    }

    public static string GetVersionStr(Version version)
    {
        string result = $"{version.Major}.{version.Minor}";

        if (version.Build > 0 || version.Revision > 0)			
        {
	        result += $".{version.Build}";
        }

        if (version.Revision > 0)
        {
	        result += $".{version.Revision}";
        }

        return result;
    }

    private static int GetNumber(ref string str)
    {
        // On failure the string is left unchanged and 0 is returned, so every later part also
        // reads as 0.
        int pos = str.IndexOf(".", StringComparison.InvariantCulture);
        string num = (pos == -1) ? str : str.Substring(0, pos);
        if (!Int32.TryParse(num, out int value)) return 0;
        str = str.Remove(0, Math.Min(str.Length, num.Length + 1));
        return value;
    }
}
