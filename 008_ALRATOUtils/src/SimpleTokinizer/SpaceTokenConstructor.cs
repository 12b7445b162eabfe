/*
 * Matches a run of spaces, tabs and form feeds, and leaves line breaks out of that run.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class SpaceTokenConstructor : RegexTokenConstructor
    {
        public SpaceTokenConstructor() : base(@"[ \t\f]+")
        {
        }

        protected override Token CreateToken(Match match)
        {
            return new SpaceToken(match.Value);
        }
    }
}
