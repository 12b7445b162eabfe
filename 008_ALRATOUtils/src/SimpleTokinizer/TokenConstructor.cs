/*
 * Abstract recogniser that is asked for a token beginning at a given index of the input.
 */
namespace ALRATO.Utils.SimpleTokinizer
{
    public abstract class TokenConstructor
    {
        public abstract Token MatchToken(string input, int startAt);

    }
}
