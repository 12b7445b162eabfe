/*
 * Matches one escaped ] at the scan position and returns a new SquareBracketRightToken each time.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class SquareBracketRightTokenConstructor : RegexTokenConstructor
    {
        public SquareBracketRightTokenConstructor() : base(@"\]")
        {
        }

        protected override Token CreateToken(Match match)
        {
            return new SquareBracketRightToken();
        }
    }
}
