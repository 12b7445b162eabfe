/*
 * Matches a single colon exactly at the scan position and returns a new ColonToken each time.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class ColonTokenConstructor : RegexTokenConstructor
    {
        public ColonTokenConstructor() : base(@":")
        {
        }

        protected override Token CreateToken(Match match)
        {
            return new ColonToken();
        }
    }
}
