/*
 * The ? is escaped because it is a regex quantifier, and each match at the scan position yields a
 * new QuestionCharToken.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class QuestionCharTokenConstructor : RegexTokenConstructor
    {
        public QuestionCharTokenConstructor() : base(@"\?")
        {
        }

        protected override Token CreateToken(Match match)
        {
            return new QuestionCharToken();
        }
    }
}
