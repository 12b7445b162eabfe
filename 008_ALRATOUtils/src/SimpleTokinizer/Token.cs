/*
 * Base token holding its matched text and a Position that stays null until something assigns it.
 */
namespace ALRATO.Utils.SimpleTokinizer
{
	public class Token
	{
		readonly string mText;
		TokenPosition mPosition;

		public Token(string text)
		{
			mText = text;
		}

		public string Text { get { return mText; } }

		public TokenPosition Position { get { return mPosition; } set { mPosition = value; } }
	}
}
