/*
 * Token holding the full text of a slash-star comment.
 */
namespace ALRATO.Utils.SimpleTokinizer;

public class MultiLineCppCommentToken : Token
{
	public MultiLineCppCommentToken(string value) : base(value)
	{
	}
}
