/*
 * Token created with the fixed text "(".
 */
namespace ALRATO.Utils.SimpleTokinizer;

public class BracketLeftToken : Token
{
	public BracketLeftToken() : base("(")
	{
	}
}
