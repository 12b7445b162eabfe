/*
 * Holds one script-editor completion entry: a required kind and text, both checked on
 * construction, plus settable extras.
 */
using System;

namespace ALRATO.MVPCommon.ScriptEditor
{
    public class CompletionItem
    {
        public CompletionItem(string itemKind, string text)
        {
            if (string.IsNullOrWhiteSpace(itemKind))
            {
                throw new ArgumentException("'itemKind' cannot be null or whitespace.", nameof(itemKind));
            }

            if (string.IsNullOrWhiteSpace(text))
            {
                throw new ArgumentException("'text' cannot be null or whitespace.", nameof(text));
            }

            ItemKind = itemKind;
            Text = text;
            // Starts at -1 rather than 0, so an unset offset stays distinct from an offset at
            // position zero.
            PreferredCursorOffset = -1;
        }
        public string ItemKind { get; }
        public string Text { get; }
        /// <summary>
        /// Stays null unless assigned; only ItemKind and Text are fixed at construction.
        /// </summary>
        public string ReplaceText { get; set; }
        public string Description { get; set; }
        public int Priority { get; set; }
        public int PreferredCursorOffset { get; set; }
        public bool ShowCompleteWindowWhenDone { get; set; }
    }
}
