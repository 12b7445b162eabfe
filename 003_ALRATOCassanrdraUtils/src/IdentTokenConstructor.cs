/*
 * Creates an IdentToken for each run of lower-case letters, digits, underscores or hyphens that
 * the pattern matches.
 */
using System.Text.RegularExpressions;

using SimpleTokinizer = ALRATO.Utils.SimpleTokinizer;

namespace ALRATO.CassanrdraUtils {
    public class IdentTokenConstructor : SimpleTokinizer.RegexTokenConstructor {
        public IdentTokenConstructor()
            : base(@"([_a-z0-9-]+)", false) {
        }

        protected override SimpleTokinizer.Token CreateToken(Match match) {
            return new IdentToken(match.Value);
        }
    }
}
