/*
 * Matches a slash-star comment up to the first closing star-slash, across line breaks through
 * single-line mode, and keeps the whole match as token text.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer;

public class MultiLineCppCommentTokenConstructor : RegexTokenConstructor
{
	public MultiLineCppCommentTokenConstructor() : base(@"(?s:/\*((?!\*/).)*\*/)", false)
	{			
	}

	protected override Token CreateToken(Match match)
	{
		return new MultiLineCppCommentToken(match.Value);
	}
}
