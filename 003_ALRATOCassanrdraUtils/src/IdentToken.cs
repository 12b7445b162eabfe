/*
 * A token for identifiers that carries only the matched text.
 */
using SimpleTokinizer = ALRATO.Utils.SimpleTokinizer;

namespace ALRATO.CassanrdraUtils {
    public class IdentToken : SimpleTokinizer.Token {
        public IdentToken(string text) : base(text) { }
    }
}
