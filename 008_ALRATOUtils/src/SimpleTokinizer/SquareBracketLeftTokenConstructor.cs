/*
 * The bracket is escaped because a bare [ opens a regex character class, and each match yields a
 * new SquareBracketLeftToken.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class SquareBracketLeftTokenConstructor : RegexTokenConstructor
    {
        public SquareBracketLeftTokenConstructor() : base(@"\[")
        {
        }

        protected override Token CreateToken(Match match)
        {
            return new SquareBracketLeftToken();
        }
    }
}
