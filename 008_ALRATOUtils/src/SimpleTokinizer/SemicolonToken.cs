/*
 * Token created with the fixed text ";".
 */
namespace ALRATO.Utils.SimpleTokinizer;

public class SemicolonToken : Token
{
	public SemicolonToken() : base(";")
	{
	}
}
