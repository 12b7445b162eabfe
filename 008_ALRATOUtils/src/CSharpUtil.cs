/*
 * Turns arbitrary text into an identifier-like name by replacing every character that is not a
 * letter, digit or underscore with an underscore, optionally upper-casing the first character for
 * class names.
 */
using System.Text;

namespace ALRATO.Utils;

public static class CSharpUtil
{
    public static string GetLegalVariableName(string name)
    {
        string result = GetLegalName(name);
        return result;
    }
    
    public static string GetLegalClassName(string name, bool useNamingRule)
    {
        string result = GetLegalName(name);
        if (useNamingRule && result.Length != 0)
        {
            // Only the first character changes, with invariant rules; for "9lives" the leading
            // character is the inserted underscore, so nothing is upper-cased.
            result = new string(result[0], 1).ToUpperInvariant() + result.Substring(1);
        }
        return result;
    }
    
    private static string GetLegalName(string name)
    {
        StringBuilder result = new StringBuilder();
        bool first = true;
        foreach (char ch in name)
        {
            if (first)
            {
                // A leading digit gets an underscore in front and is still appended below, so "2x"
                // becomes "_2x".
                if (char.IsDigit(ch)) result.Append('_');
                first = false;
            }
            if (char.IsLetterOrDigit(ch) || ch == '_')
                result.Append(ch);
            else result.Append('_');
        }
        return result.ToString();
    }
}
