/*
 * Regex token constructor that turns a matched "&" into a new AndToken.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer;

public class AndTokenConstructor : RegexTokenConstructor
{
	public AndTokenConstructor() : base(@"&", false)
	{			
	}

	protected override Token CreateToken(Match match)
	{
		return new AndToken();
	}
}
