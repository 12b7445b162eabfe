/*
 * Matches // up to the end of its line, since Multiline stops $ before the newline, e.g. "x //
 * note\ny" yields "// note".
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class SingleLineCppCommentTokenConstructor : RegexTokenConstructor
    {
        public SingleLineCppCommentTokenConstructor() : base(@"//.*$", multiline: true)
        {
        }

        protected override Token CreateToken(Match match)
        {
            return new SingleLineCppCommentToken(match.Value);
        }
    }
}
