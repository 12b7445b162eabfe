/*
 * Defines a token for the two-character sequence $$ and a regex constructor that produces that
 * token whenever the sequence matches.
 */
using ALRATO.Utils.SimpleTokinizer;

namespace ALRATO.CassanrdraUtils
{
public class CodeBlockToken : Token
{
	public CodeBlockToken() : base("$$")
	{
	}
}
public class CodeBlockTokenConstructor : RegexTokenConstructor
{
	public CodeBlockTokenConstructor() : base(@"\$\$", false)
	{
	}
	protected override Token CreateToken(System.Text.RegularExpressions.Match match)
	{
		return new CodeBlockToken();
	}
}
}
