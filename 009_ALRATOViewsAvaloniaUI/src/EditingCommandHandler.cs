/*
 * Applies a per-line transform to each document line touched by the text area's selection or, when
 * nothing is selected, to the caret line or to the whole document, as the caller chooses. All
 * transforms run inside one document update, and the caret is scrolled into view afterwards.
 * Nothing happens when the text area or its document is null.
 */
#region Using directives

using System;
using System.Linq;

using AvaloniaEdit.Document;
using AvaloniaEdit.Editing;

#endregion

namespace ALRATO.Views.AvaloniaUI
{
    /// <summary>
    /// Provides the command handlers for standard editing commands.
    /// </summary>
    internal static class EditingCommandHandler
    {

        #region Methods

        internal static void TransformSelectedLines(Action<TextArea, DocumentLine> transformLine,
                                                  TextArea textArea,
                                                  DefaultSegmentType defaultSegmentType)
        {
            var document = textArea?.Document;
            if (document != null)
            {
                // RunUpdate groups every transform into a single document update, and the using
                // block ends that update even if a transform throws.
                using (document.RunUpdate())
                {
                    DocumentLine startLine, endLine;
                    if (textArea.Selection.IsEmpty)
                    {
                        if (defaultSegmentType == DefaultSegmentType.CurrentLine)
                        {
                            startLine = endLine = document.GetLineByNumber(textArea.Caret.Line);
                        }
                        else if (defaultSegmentType == DefaultSegmentType.WholeDocument)
                        {
                            startLine = document.Lines.First();
                            endLine = document.Lines.Last();
                        }
                        else
                        {
                            // Any other DefaultSegmentType leaves both lines null, so no line is
                            // transformed and only the caret is brought into view.
                            startLine = endLine = null;
                        }
                    }
                    else
                    {
                        ISegment segment = textArea.Selection.SurroundingSegment;
                        startLine = document.GetLineByOffset(segment.Offset);
                        endLine = document.GetLineByOffset(segment.EndOffset);
                        if (startLine != endLine && endLine.Offset == segment.EndOffset)
                            endLine = endLine.PreviousLine;
                    }

                    if (startLine != null)
                    {
                        transformLine(textArea, startLine);

                        // Walks forward by NextLine until endLine is reached, so each line is
                        // passed once, in document order.
                        while (startLine != endLine)
                        {
                            startLine = startLine.NextLine;
                            transformLine(textArea, startLine);
                        }
                    }
                }

                textArea.Caret.BringCaretToView();
            }
        }

        #endregion
    }
}
