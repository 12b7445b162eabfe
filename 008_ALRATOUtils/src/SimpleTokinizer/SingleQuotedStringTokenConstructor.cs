/*
 * Matches a single-quoted string in which a backslash escapes the next character, so \' does not
 * close it.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class SingleQuotedStringTokenConstructor : RegexTokenConstructor
    {
        public SingleQuotedStringTokenConstructor() : base(@"'[^'\\]*(?:\\.[^'\\]*)*'")
        {
        }

        protected override Token CreateToken(Match match)
        {
            string val = match.Value;
            // A match always holds both quotes, so this strips them and leaves escapes raw, e.g.
            // 'it\'s' gives it\'s.
            if (val.Length >= 0)
                val = val.Substring(1, val.Length - 2);
            return new SingleQuotedStringToken(match.Value, val);
        }
    }
}
