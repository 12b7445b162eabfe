/*
 * Whitespace token whose text is kept exactly as passed in.
 */
namespace ALRATO.Utils.SimpleTokinizer
{
    public class SpaceToken : Token
    {
        public SpaceToken(string text) : base(text)
        {
        }
    }
}
