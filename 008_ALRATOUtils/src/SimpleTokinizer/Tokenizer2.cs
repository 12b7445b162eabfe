/*
 * Splits text into tokens by trying each token constructor in order at the current offset, falling
 * back to a one-character UnknownToken when none matches. Space and line-ending constructors are
 * added after the caller's, and NextToken can skip the tokens they produce. Each token gets its
 * start offset, line and column, and the counters then advance by the token's text. At the end of
 * the text it returns null and records the end position.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer;

public class Tokenizer2
{
	private int mIndex;
	private int mCurrentLine;
	private int mCurrentColumn;
	private readonly string mText;
	private readonly bool mIgnoreSpaceAndEolTokens;
	private readonly Regex mEndOfLineRegex;
	
	private readonly List<TokenConstructor> mSupportedTokens;

	private TokenPosition mEofPosition;

	public Tokenizer2(IEnumerable<TokenConstructor> tokenConstructors, string text, bool ignoreSpaceAndEolTokens = false)
	{
		if (tokenConstructors == null) throw new ArgumentNullException(nameof(tokenConstructors));
		// The caller's constructors come first, so they take precedence over spaces and line
		// endings when more than one could match.
		mSupportedTokens = new List<TokenConstructor>(tokenConstructors)
		{
			new SpaceTokenConstructor(),
			new EolTokenConstructor()
		};		

		mText = text ?? throw new ArgumentNullException(nameof(text));
		mIgnoreSpaceAndEolTokens = ignoreSpaceAndEolTokens;
		mEndOfLineRegex = new Regex(@"\r\n|\n", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		mIndex = 0;
		mCurrentLine = 1;
		mCurrentColumn = 1;
	}

	public Token NextToken()
	{
		Token result = GetNextToken();
		while (result != null)
		{
			if (!mIgnoreSpaceAndEolTokens || (result.GetType() != typeof(SpaceToken) && result.GetType() != typeof(EolToken)))
			{
				break;
			}
			result = GetNextToken();				
		}

		return result;
	}
	
	private Token GetNextToken()
	{
		Token result = null;
		if (mText.Length > mIndex)
		{
			for (int i = 0; i < mSupportedTokens.Count && result == null; i++)
			{
				result = mSupportedTokens[i].MatchToken(mText, mIndex);
			}
			if (result == null)
			{
				result = new UnknownToken(mText.Substring(mIndex, 1));
			}
			result.Position = GetTokenPosition();
			UpdateCurrentPosition(result.Text);
			mIndex += result.Text.Length;
		}
		else
		{
			mEofPosition = GetTokenPosition();
		}
		return result;			
	}
	
	private TokenPosition GetTokenPosition()
	{
		return new TokenPosition(mIndex, mCurrentLine, mCurrentColumn);
	}

	private void UpdateCurrentPosition(string tokenText)
	{
		var matches = mEndOfLineRegex.Matches(tokenText);
		if (matches.Count != 0)
		{
			mCurrentLine += matches.Count;
			Match lastMatch = matches[matches.Count - 1];
			// The column restarts after the token's last line break: "ab\ncd" moves down one line
			// and sets the column to 5 - 3 + 1 = 3.
			mCurrentColumn = tokenText.Length - (lastMatch.Index + lastMatch.Length) + 1;
		}
		else
		{
			mCurrentColumn += tokenText.Length;
		}			
	}

	public TokenPosition EofPosition => mEofPosition;
}
