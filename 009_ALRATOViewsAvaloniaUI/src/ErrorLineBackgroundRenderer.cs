/*
 * Highlights lines that have errors by painting a pale red band across the full width of the text
 * view behind each one. Callers add errors by zero-based line index or clear them all. Each change
 * invalidates the text area, so Draw runs again and matches the stored list against the current
 * document.
 */
using System.Collections.Generic;
using System.Linq;

using Avalonia;
using Avalonia.Media;

using AvaloniaEdit;
using AvaloniaEdit.Document;
using AvaloniaEdit.Rendering;

namespace ALRATO.Views.AvaloniaUI
{
    internal class ErrorLineBackgroundRenderer : IBackgroundRenderer
    {
        private readonly TextEditor mTextEditor;
        private readonly SolidColorBrush mBrush;
        private readonly List<ErrorInfo> mErrors;

        internal ErrorLineBackgroundRenderer(TextEditor textEditor)
        {
            mTextEditor = textEditor;
            mBrush = new SolidColorBrush(Color.FromRgb(0xfd, 0xec, 0xec));
            mErrors = new List<ErrorInfo>();
        }

        internal void AddError(int lineIndex,
                               string errorMessage)
        {
            // An existing entry for the same line is replaced, so the list holds one entry per
            // line and the latest message wins.
            int idx = mErrors.FindIndex(e => e.LineIndex == lineIndex);
            if (idx != -1)
                mErrors[idx] = new ErrorInfo(lineIndex, errorMessage);
            else
                mErrors.Add(new ErrorInfo(lineIndex, errorMessage));
            mTextEditor.TextArea.InvalidateVisual();
        }

        internal void Clear()
        {
            mErrors.Clear();
            mTextEditor.TextArea.InvalidateVisual();
        }

        public void Draw(TextView textView, DrawingContext drawingContext)
        {
            // Visual lines must be built before geometry can be asked for them.
            textView.EnsureVisualLines();
            foreach (ErrorInfo error in mErrors)
            {
                // A line that the text no longer has, after an edit made it shorter, is not drawn.
                if (error.LineIndex >= mTextEditor.Document.LineCount)
                    continue;
                DocumentLine line = mTextEditor.Document.GetLineByNumber(error.LineIndex + 1);
                Rect rect = BackgroundGeometryBuilder.GetRectsForSegment(textView, line).FirstOrDefault();
                // A default rect means no geometry was found for the line, for example when it is
                // scrolled out of view, so nothing is drawn for it.
                if (rect != default)
                {
                    // Only the first rect's position and height are kept, and the width is the
                    // whole view, so the band spans the line whatever its text length.
                    drawingContext.DrawRectangle(mBrush, null, new Rect(rect.X, rect.Y, textView.Bounds.Width, rect.Height));
                }
            }
        }

        public KnownLayer Layer => KnownLayer.Background;

        internal class ErrorInfo
        {
            internal ErrorInfo(int lineIndex, string message)
            {
                LineIndex = lineIndex;
                Message = message;
            }

            internal int LineIndex { get; private set; }
            internal string Message { get; private set; }
        }
    }
}
