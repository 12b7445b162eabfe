/*
 * Token created with the fixed text "@".
 */
namespace ALRATO.Utils.SimpleTokinizer;

public class AtToken : Token
{
	public AtToken() : base("@")
	{
	}
}
