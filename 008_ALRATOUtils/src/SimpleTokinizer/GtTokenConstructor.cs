/*
 * Matches a single > at the scan position and returns a new GtToken each time.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class GtTokenConstructor : RegexTokenConstructor
    {
        public GtTokenConstructor() : base(@">")
        {
        }

        protected override Token CreateToken(Match match)
        {
            return new GtToken();
        }
    }
}
