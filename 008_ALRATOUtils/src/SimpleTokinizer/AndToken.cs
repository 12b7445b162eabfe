/*
 * Token created with the fixed text "&".
 */
namespace ALRATO.Utils.SimpleTokinizer;

public class AndToken : Token
{
	public AndToken() : base("&")
	{
	}
}
