/*
 * Matches CRLF or LF, trying CRLF first so it is taken as one token, and keeps the matched text.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer;

public class EolTokenConstructor : RegexTokenConstructor
{
	public EolTokenConstructor() : base(@"(\r\n|\n)", false)
	{			
	}

	protected override Token CreateToken(Match match)
	{
		return new EolToken(match.Value);
	}
}
