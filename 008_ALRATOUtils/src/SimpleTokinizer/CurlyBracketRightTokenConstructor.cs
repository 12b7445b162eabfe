/*
 * The brace is escaped because } is regex quantifier syntax, and each match at the scan position
 * yields a new CurlyBracketRightToken.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class CurlyBracketRightTokenConstructor : RegexTokenConstructor
    {
        public CurlyBracketRightTokenConstructor() : base(@"\}")
        {
        }

        protected override Token CreateToken(Match match)
        {
            return new CurlyBracketRightToken();
        }
    }
}
