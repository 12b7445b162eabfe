/*
 * Base for constructors that recognise a token with a regular expression tied to the scan
 * position, where subclasses supply the pattern and turn each match into a token.
 */
using System;
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer
{
    public abstract class RegexTokenConstructor : TokenConstructor
    {
        readonly Regex mTokenRegex;

        protected abstract Token CreateToken(Match match);

        protected RegexTokenConstructor(string pattern, bool multiline = false)
        {
            if (pattern == null) throw new ArgumentNullException("pattern");
            var options = RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase;
            // Singleline lets . cross line breaks, while Multiline instead makes $ stop before
            // each \n, which the single-line comment patterns rely on.
            options |= multiline ? RegexOptions.Multiline : RegexOptions.Singleline;
            // \G pins the match to startAt, so text further along the input is never mistaken for
            // a token at this position.
            mTokenRegex = new Regex(@"\G" + pattern, options);
        }

        public override Token MatchToken(string input, int startAt)
        {
            var m = mTokenRegex.Match(input, startAt);
            // A failed match gives null, which tells the caller that this constructor does not
            // apply at startAt.
            return m.Success && m.Index == startAt ? CreateToken(m) : null;
        }
    }
}
