/*
 * Regex token constructor matching an escaped ")" pattern and producing a BracketRightToken.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer;

public class BracketRightTokenConstructor : RegexTokenConstructor
{
	public BracketRightTokenConstructor() : base(@"\)", false)
	{			
	}

	protected override Token CreateToken(Match match)
	{
		return new BracketRightToken();
	}
}
