/*
 * Extension methods that find a text range next to an offset in an editor's document, either by
 * walking over characters that each match a pattern or by taking a fixed-size window clipped to
 * the document's ends; each returns a SimpleSegment of start and length.
 */
namespace ALRATO.Views.AvaloniaUI
{
	using System.Text.RegularExpressions;
	using AvaloniaEdit;
	using AvaloniaEdit.Document;

	public static class TextEditorExtension
	{
		/// <summary>
		/// Walks left while the preceding character matches the pattern, up to maxLength
		/// characters; with text 'ab.cd', offset 5 and pattern '[a-z]', it stops at the dot and
		/// returns start 3, length 2.
		/// </summary>
		public static ISegment GetFragmentBefore(this TextEditor textEditor, int offset, string autocompleteSearchPattern, int maxLength = 400)
		{
			var regex = new Regex(autocompleteSearchPattern, RegexOptions.CultureInvariant);

			var actualLength = 0;
			while (offset > 0 && actualLength < maxLength && regex.IsMatch(textEditor.Document.GetCharAt(offset - 1).ToString()))
			{
				offset--;
				actualLength++;
			}

			return new SimpleSegment(offset, actualLength);
		}

		public static ISegment GetFragmentBefore(this TextEditor textEditor, int offset, int maxLength = 400)
		{
			// Clipped at zero, so offset 100 with maxLength 400 gives start 0, length 100.
			int startOffset = offset - maxLength;
			if (startOffset < 0)
				startOffset = 0;

			return new SimpleSegment(startOffset, offset - startOffset);
		}

		public static ISegment GetFragmentAfter(this TextEditor textEditor, int offset, string autocompleteSearchPattern, int maxLength = 400)
		{
			var regex = new Regex(autocompleteSearchPattern, RegexOptions.CultureInvariant);

			var actualLength = 0;
			// Stops at the document end, at the first non-matching character, or once maxLength
			// characters have been taken.
			while (offset + actualLength < textEditor.Document.TextLength)
			{
				if (!regex.IsMatch(textEditor.Document.GetCharAt(offset + actualLength).ToString()))
					break;

				actualLength++;

				if (actualLength >= maxLength)
					break;
			}

			return new SimpleSegment(offset, actualLength);
		}

		public static ISegment GetFragmentAfter(this TextEditor textEditor, int offset, int maxLength = 400)
		{
			int startOffset = offset;

			// An offset past the end is clamped to the end, which gives an empty segment there.
			if (startOffset >= textEditor.Document.TextLength)
				startOffset = textEditor.Document.TextLength;

			int length;

			if (startOffset + maxLength <= textEditor.Document.TextLength)
				length = maxLength;
			else
				length = textEditor.Document.TextLength - startOffset;

			return new SimpleSegment(startOffset, length);
		}
	}
}
