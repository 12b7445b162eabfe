/*
 * Token whose text is the matched word itself, with no extra value.
 */
namespace ALRATO.Utils.SimpleTokinizer
{
    public class WordToken : Token
    {
        public WordToken(string value) : base(value)
        {
        }
    }
}
