/*
 * Matches one = at the scan position and returns a new EqualToken, which carries no other data.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class EqualTokenConstructor : RegexTokenConstructor
    {
        public EqualTokenConstructor() : base(@"=")
        {
        }

        protected override Token CreateToken(Match match)
        {
            return new EqualToken();
        }
    }
}
