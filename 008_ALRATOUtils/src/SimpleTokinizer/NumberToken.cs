/*
 * Numeric token that keeps its source text in Text and its parsed value as a double.
 */
namespace ALRATO.Utils.SimpleTokinizer
{
    public class NumberToken : Token
    {
        public NumberToken(string text, double value) : base(text)
        {
            Value = value;
        }

        public double Value { get; private set; }
    }
}
