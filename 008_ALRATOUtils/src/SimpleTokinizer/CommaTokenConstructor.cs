/*
 * Matches one comma at the scan position and returns a new CommaToken, which carries no other
 * data.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class CommaTokenConstructor : RegexTokenConstructor
    {
        public CommaTokenConstructor() : base(@",")
        {
        }

        protected override Token CreateToken(Match match)
        {
            return new CommaToken();
        }
    }
}
