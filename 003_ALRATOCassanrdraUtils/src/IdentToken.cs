using ALRATO.Utils;

namespace ALRATO.CassanrdraUtils {
    /// <summary>
    /// Token produced by IdentTokenConstructor for each identifier match.
    /// </summary>
    public class IdentToken : SimpleTokinizer.Token {
        public IdentToken(string text) : base(text) { }
    }
}
