/*
 * Matches -- up to the end of its line, since Multiline stops $ before the newline, e.g. "a --
 * c\nb" yields "-- c".
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class SingleLineSqlCommentTokenConstructor : RegexTokenConstructor
    {
        public SingleLineSqlCommentTokenConstructor() : base(@"--.*$", multiline: true)
        {
        }

        protected override Token CreateToken(Match match)
        {
            return new SingleLineSqlCommentToken(match.Value);
        }
    }
}
