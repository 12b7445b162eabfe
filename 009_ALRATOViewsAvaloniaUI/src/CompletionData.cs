namespace ALRATO.Views.AvaloniaUI
{
	using System;

	using Avalonia.Media;
	using Avalonia.Media.Imaging;

	using AvaloniaEdit.CodeCompletion;
	using AvaloniaEdit.Document;
	using AvaloniaEdit.Editing;

	/// <summary>
	///   Implements AvalonEdit ICompletionData interface to provide the entries in the
	///   completion drop down.
	/// </summary>
	public class CompletionData : ICompletionData
	{
        #region Internal definitions

        /// <summary>
        /// Code to show autocompletion window when done.
        /// </summary>
        public const string ShowAutocompletionWindowCode = "<<<NoSQLManager-Show-Competion-Window>>>";

        #endregion

        /// <summary>
        /// Create <see cref="CompletionData"/> object.
        /// </summary>
        /// <param name="text"> Text of the item. </param>
        public CompletionData(string text)
        {
            // Text can never be null, so GetHashCode and Equals cannot fail on it.
            Text = text ?? throw new ArgumentNullException(nameof(text));
            Description = string.Empty;
            Priority = 0;
            // -1 means the caret is left where the replacement puts it.
            PreferredCursorOffset = -1;
        }

        /// <summary>
        /// Perform the completion.
        /// </summary>
        /// <param name="textArea"> The text area where completion is found. </param>
        /// <param name="completionSegment"> Segment of the completion. </param>
        /// <param name="args"> Unused for now. </param>
        public void Complete(TextArea textArea, ISegment completionSegment, EventArgs args)
        {
            // An OnInsert handler must be attached, because it supplies both the segment and the
            // text written. Invoking the event with no handler, including after UnbindEvents,
            // throws. The completionSegment argument is not used.
            OnInsert(Text, out ISegment segment, out string text);
            textArea.Document.Replace(segment, text);
            if (PreferredCursorOffset >= 0)
            {
                int offset = PreferredCursorOffset;
                // The offset is only applied if it lies inside the edited document. For example,
                // with 10 characters, 10 puts the caret at the end, while 11 is ignored.
                if (offset >= 0 && offset <= textArea.Document.Text.Length)
                    textArea.Caret.Offset = offset;
            }
            // The marker string goes through the editor's text input path, as if it had been
            // typed.
            if (ShowCompleteWindowWhenDone)
                textArea.PerformTextInput(ShowAutocompletionWindowCode);
        }

        /// <summary>
        /// Get the equals.
        /// </summary>
        /// <param name="obj"> The object for comparison. </param>
        /// <returns>It true if text is equals, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // Equality depends only on Text, so items with the same text but different
            // description, image or priority count as duplicates in sets and dictionaries.
            return (obj is CompletionData data) && Text == data.Text;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns> Hash code. </returns>
        public override int GetHashCode()
        {
            return Text.GetHashCode();
        }

        /// <summary>
        /// Unbinds all events from OnInsert method.
        /// </summary>
        public void UnbindEvents()
        {
            OnInsert = null;
        }

        /// <summary>
        /// Gets the foreground color of the completion data which will be used in the completion list.
        /// </summary>
        public IBrush ForeColor { get; set; }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <value>The image.</value>
        public IImage Image { get; set; }

        /// <summary>
        /// Gets the text to display in the list.
        /// </summary>
        public string Text { get; }

        /// <summary>
        ///   Gets the description.
        /// </summary>
        public object Description { get; set; }

        /// <summary>
        ///   Gets the priority.
        /// </summary>
        public double Priority { get; set; }

        /// <summary>
        ///   Gets the content shown in the list, which is the text.
        /// </summary>
        public object Content => Text;

        /// <summary>
        ///   Prefered offset for cursor after insert.
        ///   Keep -1 (or any negative value) to leave unchanged (no Caret.Offset change).
        /// </summary>
        public int PreferredCursorOffset { get; set; }

        /// <summary>
        ///   If set to True the completion window is requested again after the insertion.
        /// </summary>
        public bool ShowCompleteWindowWhenDone { get; set; }

        /// <summary>
        ///   Occurs when [on insert].
        /// </summary>
        public event CompletionDataInsertion OnInsert;
	}
}
