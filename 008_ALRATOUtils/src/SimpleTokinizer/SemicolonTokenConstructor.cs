/*
 * Regex token constructor that turns a matched ";" into a new SemicolonToken.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer;

public class SemicolonTokenConstructor : RegexTokenConstructor
{
	public SemicolonTokenConstructor() : base(@";", false)
	{			
	}

	protected override Token CreateToken(Match match)
	{
		return new SemicolonToken();
	}
}
