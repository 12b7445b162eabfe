/*
 * Token that stores the given single-line SQL comment text.
 */
namespace ALRATO.Utils.SimpleTokinizer;

public class SingleLineSqlCommentToken : Token
{
	public SingleLineSqlCommentToken(string value) : base(value)
	{
	}
}
