/*
 * Holds a single-quoted literal: Text keeps the quotes as written, and Value holds the content
 * between them and may not be null.
 */
using System;

namespace ALRATO.Utils.SimpleTokinizer
{
    public class SingleQuotedStringToken : Token
    {
        public SingleQuotedStringToken(string text, string value) : base(text)
        {
            if (value == null) throw new ArgumentNullException("value");
            Value = value;
        }

        public string Value { get; private set; }
    }
}
