/*
 * Token holding the matched line ending text, either CRLF or LF.
 */
namespace ALRATO.Utils.SimpleTokinizer;

public class EolToken : Token
{
	public EolToken(string value) : base(value)
	{
	}
}
