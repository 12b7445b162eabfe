/*
 * Regex token constructor that turns a matched "@" into a new AtToken.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer;

public class AtTokenConstructor : RegexTokenConstructor
{
	public AtTokenConstructor() : base(@"@", false)
	{			
	}

	protected override Token CreateToken(Match match)
	{
		return new AtToken();
	}
}
