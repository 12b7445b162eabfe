using System;

namespace ALRATO.Utils.SimpleTokinizer
{
	/// <summary>
	/// Position of a token as a character index plus line and column.
	/// </summary>
	public class TokenPosition
	{
		readonly int mLine;
		readonly int mColumn;
		readonly int mIndex;

		public TokenPosition(int index, int line, int column)
		{
			mIndex = index;
			mLine = line;
			mColumn = column;
		}

		/// <summary>
		/// Formats as line and column, for example "3:7".
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}:{1}", mLine, mColumn);
		}

		public int Index { get { return mIndex; } }
		public int Line { get { return mLine; } }
		public int Column { get { return mColumn; } }
	}
}
