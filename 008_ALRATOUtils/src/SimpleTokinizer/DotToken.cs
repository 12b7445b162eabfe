/*
 * Token created with the fixed text ".".
 */
namespace ALRATO.Utils.SimpleTokinizer;

public class DotToken : Token
{
	public DotToken() : base(".")
	{
	}
}
