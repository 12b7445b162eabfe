/*
 * Turns text into a token array using a caller-supplied set of token constructors. Each GetTokens
 * call hands the constructors, the text and the skip flag to a fresh Tokenizer2, then collects
 * NextToken results until one is null. The constructor list is kept as given and shared by every
 * call, while per-call scanning state lives only in that Tokenizer2.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class Tokenizer
    {
        private readonly IEnumerable<TokenConstructor> mTokenConstructors;

        public Tokenizer(IEnumerable<TokenConstructor> tokenConstructors)
        {
            mTokenConstructors = tokenConstructors ?? throw new ArgumentNullException(nameof(tokenConstructors));
        }

        public Token[] GetTokens(string text, bool ignoreSpaceAndEolTokens = false)
        {
            var list = new List<Token>();
            var t = new Tokenizer2(mTokenConstructors, text, ignoreSpaceAndEolTokens);
            for (var token = t.NextToken(); token != null; token = t.NextToken())
                list.Add(token);
            return list.ToArray();
        }
    }
}
