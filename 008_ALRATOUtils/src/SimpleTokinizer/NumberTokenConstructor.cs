/*
 * Reads an optionally signed decimal number with no exponent, e.g. "12.34" or "-.5", into a
 * NumberToken holding both text and value.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class NumberTokenConstructor : RegexTokenConstructor
    {
        public NumberTokenConstructor() : base(@"([-\+]?([0-9]*\.[0-9]+|[0-9]+))")
        {
        }

        protected override Token CreateToken(Match match)
        {
            double value;
            // Invariant culture fixes "." as the decimal point in any locale, so "-.5" gives -0.5.
            double.TryParse(match.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
            return new NumberToken(match.Value, value);
        }
    }
}
