/*
 * Token for a closing curly brace, its text always "}".
 */
namespace ALRATO.Utils.SimpleTokinizer
{
    public class CurlyBracketRightToken : Token
    {
        public CurlyBracketRightToken() : base("}")
        {
        }
    }
}
