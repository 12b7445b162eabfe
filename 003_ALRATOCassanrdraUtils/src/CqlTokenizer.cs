/*
 * Builds Tokenizer2 instances for CQL command text from one shared static list of token
 * constructors. The list covers comments, quoted strings, numbers, semicolons, dots, $$ blocks and
 * words.
 */
using ALRATO.Utils.SimpleTokinizer;


namespace ALRATO.CassanrdraUtils
{
public static class CqlTokenizer
{
	public static Tokenizer2 CreateTokenizer(string commands, bool ignoreSpaceAndEolTokens = false)
	{
		return new Tokenizer2(gTokenConstructors, commands, ignoreSpaceAndEolTokens);
	}

	/// <summary>
	/// Every tokenizer this class creates shares this array, and Tokenizer2 receives the
	/// constructors in this order.
	/// </summary>
	private static readonly TokenConstructor[] gTokenConstructors =
	{
		new SingleLineCppCommentTokenConstructor(),
		new SingleLineSqlCommentTokenConstructor(),
		new MultiLineCppCommentTokenConstructor(),
		new DoubleQuotedStringTokenConstructor(),
		new SingleQuotedStringTokenConstructor(),
		new NumberTokenConstructor(),
		new SemicolonTokenConstructor(),
		new DotTokenConstructor(),
		new CodeBlockTokenConstructor(),
		new WordTokenConstructor()
	};
}
}
