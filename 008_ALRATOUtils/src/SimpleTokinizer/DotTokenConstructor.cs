/*
 * Regex token constructor matching an escaped dot and producing a DotToken.
 */
using System.Text.RegularExpressions;

namespace ALRATO.Utils.SimpleTokinizer;

public class DotTokenConstructor : RegexTokenConstructor
{
	public DotTokenConstructor() : base(@"\.", false)
	{			
	}

	protected override Token CreateToken(Match match)
	{
		return new DotToken();
	}
}
