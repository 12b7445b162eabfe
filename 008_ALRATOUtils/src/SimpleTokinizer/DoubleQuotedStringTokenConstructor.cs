/*
 * Matches a double-quoted string in which a backslash escapes the next character, so \" does not
 * close it.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class DoubleQuotedStringTokenConstructor : RegexTokenConstructor
    {
        public DoubleQuotedStringTokenConstructor() : base(@"""[^""\\]*(?:\\.[^""\\]*)*""")
        {
        }

        protected override Token CreateToken(Match match)
        {
            string val = match.Value;
            // A match always holds both quotes, so this strips them and leaves escapes raw, e.g.
            // "a\"b" gives a\"b.
            if (val.Length >= 0)
                val = val.Substring(1, val.Length - 2);
            return new DoubleQuotedStringToken(match.Value, val);
        }
    }
}
