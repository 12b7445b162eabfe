/*
 * Turns text matched by caller-supplied regular expressions into clickable link elements inside an
 * AvaloniaEdit text view. The generator scans a visual line from a start offset and reports where
 * the next match begins. It builds a link element only at that exact offset. Each link element
 * paints itself as a link, shows a hand cursor and raises its own click event, which the generator
 * forwards to its own subscribers. Pieces split from an element keep the same handlers and Control
 * setting.
 */
using System;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Media.TextFormatting;
using Avalonia.Interactivity;
using Avalonia.Threading;
using AvaloniaEdit.Rendering;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace ALRATO.Views.AvaloniaUI
{
    internal class CustomLinkElementGenerator : VisualLineElementGenerator
    {
        private readonly List<Regex> mLinkRegexList;
        /// <summary>
        /// Copied into each link element built after it is set; elements already built keep the
        /// value they had.
        /// </summary>
        internal bool RequireControlModifierForClick { get; set; } = false;
        internal CustomLinkElementGenerator()
        {
            mLinkRegexList = new List<Regex>();
        }
        /// <summary>
        /// Patterns are tried in the order added, so an earlier pattern takes priority when several
        /// could match.
        /// </summary>
        internal void AddHyperlinkPattern(string stylePattern)
        {
            mLinkRegexList.Add(new Regex(stylePattern, RegexOptions.Compiled));
        }
        /// <summary>
        /// Gets the first offset >= startOffset where the generator wants to construct
        /// an element.
        /// Return -1 to signal no interest.
        /// </summary>
        public override int GetFirstInterestedOffset(int startOffset)
        {
            int matchOffset;
            GetMatch(startOffset, out matchOffset);
            return matchOffset;
        }
        /// <summary>
        /// Constructs an element at the specified offset.
        /// May return null if no element should be constructed.
        /// </summary>
        public override VisualLineElement ConstructElement(int offset)
        {
            int matchOffset;
            // An element is built only when a match starts exactly at the requested offset;
            // returning null leaves plain text at that position.
            Match match = GetMatch(offset, out matchOffset);
            if (match != null && match.Success && matchOffset == offset)
                return ConstructElementFromMatch(match);
            else
                return null;
        }
        private VisualLineElement ConstructElementFromMatch(Match m)
        {
            CustomLinkVisualLineText result = new CustomLinkVisualLineText(m.Value, CurrentContext.VisualLine, m.Length)
            {
                RequireControlModifierForClick = RequireControlModifierForClick
            };
            // Relays the element's click to the generator's subscribers, so listeners attach once
            // to the generator rather than to each element.
            result.OnHyperlinkClicked += (link) => 
            {
                OnHyperlinkClicked?.Invoke(link);
            };
            return result;
        }
        Match GetMatch(int startOffset, out int matchOffset)
        {
            // The search runs from startOffset to the end of the visual line's last document line,
            // so a match can't reach past that line.
            int endOffset = CurrentContext.VisualLine.LastDocumentLine.EndOffset;
            var relevantText = CurrentContext.GetText(startOffset, endOffset - startOffset);
            foreach(Regex m in mLinkRegexList)
            {
                // The first pattern with any match decides, even if a later pattern would match
                // earlier in the text.
                Match match = m.Match(relevantText.Text, relevantText.Offset, relevantText.Count);
                if (match.Success)
                {
                    // match.Index counts within relevantText.Text, so subtracting the segment's
                    // Offset and adding startOffset gives a document offset; e.g. startOffset 100,
                    // segment Offset 40 and Index 45 give 105.
                    matchOffset = match.Index - relevantText.Offset + startOffset;
                    return match;
                }
            }
            // -1 tells the text view this generator wants nothing from startOffset on.
            matchOffset = -1;
            return null;
        }
        #region Events
        internal event CustomLinkClickHandler OnHyperlinkClicked;
        #endregion
    }
    internal class CustomLinkVisualLineText : VisualLineText
    {
        #region Members
        private readonly string mLinkText;
        #endregion 

        #region Properties
        internal bool RequireControlModifierForClick { get; set; } = false;
        #endregion 

        #region Constructors
        internal CustomLinkVisualLineText(string linkText, VisualLine parentVisualLine, int length) : base(parentVisualLine, length)
        {
            mLinkText = linkText;
        }
        #endregion 

        #region Overrides
        public override Avalonia.Media.TextFormatting.TextRun CreateTextRun(int startVisualColumn, ITextRunConstructionContext context)
        {
            // The link colors are set on this element's run properties before the base builds the
            // run, so they reach the drawn text.
            TextRunProperties.SetForegroundBrush(Brushes.Blue);
            TextRunProperties.SetBackgroundBrush(context.TextView.LinkTextBackgroundBrush);
            return base.CreateTextRun(startVisualColumn, context);
        }
        #endregion 

        #region Overrides
        protected virtual bool IsLinkClickable(KeyModifiers modifiers)
        {
            // Empty link text is never clickable; otherwise Control must be held only when
            // RequireControlModifierForClick is set.
            if (string.IsNullOrEmpty(mLinkText))
                return false;

            if (RequireControlModifierForClick)
                return modifiers.HasFlag(KeyModifiers.Control);
            else
                return true;
        }
        protected override void OnQueryCursor(PointerEventArgs e)
        {
            if (IsLinkClickable(e.KeyModifiers))
            {
                // Only the source's cursor changes; the query is marked handled even when the
                // source is not an InputElement.
                if (e.Source is InputElement) ((InputElement)e.Source).Cursor = new Cursor(StandardCursorType.Hand);
                e.Handled = true;
            }
        }
        protected override void OnPointerPressed(PointerPressedEventArgs e)
        {
            // Acts only on a left press that nothing has handled yet, on a clickable link with at
            // least one subscriber, and then marks the press handled.
            if (e.GetCurrentPoint(null).Properties.IsLeftButtonPressed && !e.Handled && IsLinkClickable(e.KeyModifiers) && OnHyperlinkClicked != null)
            {
                OnHyperlinkClicked(mLinkText);
                e.Handled = true;
            }
        }

        protected override VisualLineText CreateInstance(int length)
        {
            // Used when the element is split into pieces of the given length; each piece carries
            // the full link text, the Control setting and the same click handlers, so clicking any
            // part reports the whole link.
            return new CustomLinkVisualLineText(mLinkText, ParentVisualLine, length)
            {
                RequireControlModifierForClick = RequireControlModifierForClick,
                OnHyperlinkClicked = OnHyperlinkClicked
            };
        }
        #endregion

        #region Events
        internal event CustomLinkClickHandler OnHyperlinkClicked;
        #endregion
    }
}
