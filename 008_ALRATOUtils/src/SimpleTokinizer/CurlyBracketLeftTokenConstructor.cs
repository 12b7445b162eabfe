/*
 * The brace is escaped because a bare { can start a regex quantifier, and each match yields a new
 * CurlyBracketLeftToken.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class CurlyBracketLeftTokenConstructor : RegexTokenConstructor
    {
        public CurlyBracketLeftTokenConstructor() : base(@"\{")
        {
        }

        protected override Token CreateToken(Match match)
        {
            return new CurlyBracketLeftToken();
        }
    }
}
