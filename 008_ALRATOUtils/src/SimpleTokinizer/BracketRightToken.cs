/*
 * Token created with the fixed text ")".
 */
namespace ALRATO.Utils.SimpleTokinizer;

public class BracketRightToken : Token
{
	public BracketRightToken() : base(")")
	{
	}
}
