/*
 * Plain token subclass that stores only the text it is given.
 */
namespace ALRATO.Utils.SimpleTokinizer
{
    public class UnknownToken : Token
    {
        public UnknownToken(string text) : base(text)
        {

        }
    }

}
