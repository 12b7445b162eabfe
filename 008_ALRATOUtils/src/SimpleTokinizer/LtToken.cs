/*
 * Token for a single less-than sign, its text always "<".
 */
namespace ALRATO.Utils.SimpleTokinizer
{
    public class LtToken : Token
    {
        public LtToken() : base("<")
        {
        }
    }
}
