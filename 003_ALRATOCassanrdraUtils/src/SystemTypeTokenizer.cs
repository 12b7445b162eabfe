/*
 * Splits a Cassandra type description into tokens. Parentheses, colons and commas each stand
 * alone, and every run of other characters becomes one CassandraTypeToken. The constructor
 * tokenizes the whole text up front and throws on any UnknownToken. NextToken then hands out token
 * texts one at a time, and Position reports where the most recently returned token starts.
 */
using System;
using ALRATO.Utils.SimpleTokinizer;

namespace ALRATO.CassanrdraUtils
{
public class CassandraTypeToken : Token
{
	public CassandraTypeToken(string type) : base(type)
	{
	}
}
public class CassandraTypeTokenConstructor : RegexTokenConstructor
{
	/// <summary>
	/// Matches runs of any characters except ( ) : and , so dots and spaces stay inside one token.
	/// </summary>
	public CassandraTypeTokenConstructor() : base("[^\\(\\)\\:\\,]+", false)
	{
	}
	protected override Token CreateToken(System.Text.RegularExpressions.Match match)
	{
		return new CassandraTypeToken(match.Value);
	}
}
public class SystemTypeTokenizer
{
	public SystemTypeTokenizer(string typeText)
	{
		var parser = new Tokenizer(new TokenConstructor[]
		{
			new ColonTokenConstructor(),
			new BracketLeftTokenConstructor(),
			new BracketRightTokenConstructor(),
			new CommaTokenConstructor(),
			new CassandraTypeTokenConstructor()
		});
		mTokens = parser.GetTokens(typeText, ignoreSpaceAndEolTokens: false);
		foreach (Token token in mTokens)
		{
			if (token is UnknownToken)
				throw CassandraTypeParserException.UnexpectedToken(token);
		}
		// -1 means no token has been handed out yet; the first NextToken moves to index 0.
		mCurrentTokenIndex = -1;
	}

	/// <summary>
	/// Returns null once every token has been read, and stays on the last token instead of
	/// advancing.
	/// </summary>
	public string NextToken()
	{
		if (mCurrentTokenIndex + 1 >= mTokens.Length)
			return null;
		return mTokens[++mCurrentTokenIndex].Text;
	}

	/// <summary>
	/// Meaningful only after NextToken has returned a token, since index -1 can't address the
	/// array.
	/// </summary>
	public TokenPosition Position => mTokens[mCurrentTokenIndex].Position;

	private Token[] mTokens;
	private int     mCurrentTokenIndex;
}

//--------------------------------------------------------------------------------------------------

public class CassandraTypeParserException : Exception
{
	public CassandraTypeParserException(string message) : base(message) {}

	public static CassandraTypeParserException UnexpectedToken(Token token)
	{
		return new CassandraTypeParserException(string.Format("Unexpected token '{0}' at position {1}.", token.Text, token.Position));
	}
}
}
