/*
 * Matches one slash at the scan position and returns a new SlashToken, which carries no other
 * data.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class SlashTokenConstructor : RegexTokenConstructor
    {
        public SlashTokenConstructor() : base(@"/")
        {
        }

        protected override Token CreateToken(Match match)
        {
            return new SlashToken();
        }
    }
}
