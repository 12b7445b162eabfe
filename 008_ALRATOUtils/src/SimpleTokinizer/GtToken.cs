/*
 * Token for a single greater-than sign, its text always ">".
 */
namespace ALRATO.Utils.SimpleTokinizer
{
    public class GtToken : Token
    {
        public GtToken() : base(">")
        {
        }
    }
}
