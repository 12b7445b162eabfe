/*
 * Regex token constructor matching an escaped "(" pattern and producing a BracketLeftToken.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer;

public class BracketLeftTokenConstructor : RegexTokenConstructor
{
	public BracketLeftTokenConstructor() : base(@"\(", false)
	{			
	}

	protected override Token CreateToken(Match match)
	{
		return new BracketLeftToken();
	}
}
