/*
 * Matches a single < at the scan position and returns a new LtToken each time.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class LtTokenConstructor : RegexTokenConstructor
    {
        public LtTokenConstructor() : base(@"<")
        {
        }

        protected override Token CreateToken(Match match)
        {
            return new LtToken();
        }
    }
}
