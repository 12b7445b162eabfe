/*
 * Matches a run of word characters (letters, digits and underscore), so "abc_1" becomes one
 * WordToken.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class WordTokenConstructor : RegexTokenConstructor
    {
        public WordTokenConstructor() : base(@"\w+")
        {
        }

        protected override Token CreateToken(Match match)
        {
            return new WordToken(match.Value);
        }
    }
}
