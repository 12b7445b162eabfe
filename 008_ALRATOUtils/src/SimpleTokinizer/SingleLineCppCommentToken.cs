/*
 * Token that keeps a comment's text exactly as passed to it.
 */
namespace ALRATO.Utils.SimpleTokinizer
{
    public class SingleLineCppCommentToken : Token
    {
        public SingleLineCppCommentToken(string value) : base(value)
        {
        }
    }
}
