/*
 * A log viewer built on an AvaloniaEdit TextEditor, with a highlighting definition loaded once per
 * process from an embedded resource. Text is appended as plain text or as error text. Each error
 * append records its document offsets in a colorizer that paints those ranges red whenever lines
 * are drawn. Replacing the whole text drops those ranges. Regex link patterns go to a link element
 * generator, and its clicks are re-raised from this control with itself as sender. The
 * context-menu handlers copy, select all and run the Find command on the text area.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.TextFormatting;
using AvaloniaEdit;
using AvaloniaEdit.Document;
using AvaloniaEdit.Highlighting;
using AvaloniaEdit.Highlighting.Xshd;
using AvaloniaEdit.Rendering;

namespace ALRATO.Views.AvaloniaUI
{
    public class LogViewControl : UserControl
    {
        #region Members
        private readonly TextEditor mTextBox;
        private readonly TextOffsetColorizer mErrorColorizer;
        private readonly CustomLinkElementGenerator mLinkElementGenerator;

        private readonly MenuItem miCopy;
        private readonly MenuItem miSelectAll;
        private readonly MenuItem miFind;
        #endregion

        #region Constructors
        static LogViewControl()
        {
            IHighlightingDefinition customHighlighting;
            // Runs once per type, before the first instance; the definition is registered under
            // the name "Log" so each instance's constructor can look it up.
            using (Stream s = typeof(LogViewControl).Assembly.GetManifestResourceStream("FS.Views.AvaloniaUI.UserControls.LogViewer.log.xshd"))
            {
                using (XmlTextReader reader = new XmlTextReader(s))
                {
                    customHighlighting = HighlightingLoader.Load(reader, HighlightingManager.Instance);
                }
            }
            HighlightingManager.Instance.RegisterHighlighting("Log", new[] { ".txt" }, customHighlighting);
        }

        public LogViewControl()
        {
            InitializeComponent();

            mTextBox = this.FindControlEx<TextEditor>("textEditor");
            mTextBox.SyntaxHighlighting = HighlightingManager.Instance.GetDefinition("Log");
            mErrorColorizer = new TextOffsetColorizer(mTextBox, Colors.Red);
            // As a line transformer, the colorizer gets to recolor each line as the view renders
            // it.
            mTextBox.TextArea.TextView.LineTransformers.Add(mErrorColorizer);

            mLinkElementGenerator = new CustomLinkElementGenerator();
            mTextBox.TextArea.TextView.ElementGenerators.Add(mLinkElementGenerator);
            mLinkElementGenerator.OnHyperlinkClicked += (link) => 
            {
                // Re-raised with this control as sender, so listeners need not know about the
                // inner generator.
                OnHyperlinkClicked?.Invoke(this, link);
            };

            miCopy = this.FindControlEx<MenuItem>("miCopy");
            miSelectAll = this.FindControlEx<MenuItem>("miSelectAll");
            miFind = this.FindControlEx<MenuItem>("miFind");
        }
        #endregion

        #region Overrides
        private void InitializeComponent() => AvaloniaXamlLoader.Load(this);
        #endregion

        #region Methods
        public void AppendText(string text)
        {
            mTextBox.AppendText(text);
        }
        public void AppendError(string text)
        {
            // The length is read before appending, so it is the offset where the new text starts;
            // e.g. 10 existing characters and "fail\n" give a range from 10 of length 5.
            int offset = mTextBox.Text.Length;
            mTextBox.AppendText(text);
            mErrorColorizer.AddRange(offset, text.Length);
        }

        public void AppendImportant(string text)
        {
            mTextBox.AppendText(text);
        }

        public void Navigate(int lineIndex)
        {
            mTextBox.ScrollTo(lineIndex + 1, 1);
        }

        public void ScrollUp()
        {
            mTextBox.ScrollToHome();
        }

        public void ScrollDown()
        {
            mTextBox.ScrollToEnd();
        }
        public void SetFocus()
        {
            // The editor is focused last, so it ends up with keyboard focus when both can take it.
            if (Focusable)
                Focus();
            if (mTextBox.Focusable)
                mTextBox.Focus();
        }
        #endregion

        #region Properties
        public string LogText
        {
            get
            {
                return mTextBox.Text;
            }
            set
            {
                // The comparison skips assigning identical text, which would otherwise drop the
                // error coloring.
                if (mTextBox.Text != value)
                {
                    mTextBox.Text = value;
                    // The stored error offsets describe the old text, so they are discarded with
                    // it.
                    mErrorColorizer.Clear();
                }
            }
        }
        public void AddHyperlinkPattern(string stylePattern)
        {
            mLinkElementGenerator.AddHyperlinkPattern(stylePattern);
        }
        private void MenuBeforePopup(object sender, CancelEventArgs e)
        {
            // Copy is enabled only while some text is selected.
            miCopy.IsEnabled = mTextBox.SelectedText != String.Empty;
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            mTextBox.Copy();
        }

        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Selects from offset 0 through the document's full length.
            mTextBox.Select(0, mTextBox.Document.TextLength);
        }

        private void Find_Click(object sender, RoutedEventArgs e)
        {
            // The text area is passed as the command target, so the editor's own find handling
            // receives the command.
            ApplicationCommands.Find.Execute(null, mTextBox.TextArea);
        }

        #endregion

        #region Properties
        public bool ReadOnly
        {
            get
            {
                return mTextBox.IsReadOnly;
            }
            set
            {
                mTextBox.IsReadOnly = value;
            }
        }
        #endregion 

        #region Events
        public event LogViewControlHyperlinkClickHandler OnHyperlinkClicked;
        #endregion
    }
    internal class TextOffsetColorizer : DocumentColorizingTransformer
    {
        /// <summary>
        /// Kept so that each range change can invalidate the text area and force a redraw.
        /// </summary>
        private readonly TextEditor mTextEditor;
        private readonly SolidColorBrush mBrush;
        /// <summary>
        /// Ranges in document offsets, in the order added; overlaps are allowed and each range is
        /// painted separately.
        /// </summary>
        private readonly List<TextRange> mColorizedRanges;

        #region Constructors
        internal TextOffsetColorizer(TextEditor textEditor, Color textColor)
        {
            // A null editor is rejected at once because each range change redraws through it.
            mTextEditor = textEditor ?? throw new ArgumentNullException(nameof(textEditor));
            mBrush = new SolidColorBrush(textColor);
            mColorizedRanges = new List<TextRange>();

        }
        #endregion 

        #region Members
        internal void AddRange(int start, int length)
        {
            mColorizedRanges.Add(new TextRange(start, length));
            mTextEditor.TextArea.InvalidateVisual();
        }

        internal void Clear()
        {
            mColorizedRanges.Clear();
            mTextEditor.TextArea.InvalidateVisual();
        }
        #endregion 

        #region Overrides
        /// <summary>
        /// Processes a single line inside the <see cref="DocumentColorizingTransformer.ColorizeLine" /> method.
        /// </summary>
        /// <param name="line">Line to process</param>
        protected override void ColorizeLine(DocumentLine line)
        {
            // Empty lines have nothing to color.
            if (line.Length == 0)
                return;

            foreach(TextRange range in mColorizedRanges)
            {
                // Ranges that end before this line or start after it are skipped.
                if (line.EndOffset < range.Start || line.Offset > range.End)
                    continue;

                // Clamps the range to the line: for a line from 10 to 20 and a range from 15 to
                // 30, characters 15 to 20 are colored.
                int start = line.Offset > range.Start ? line.Offset : range.Start;
                int end = range.End > line.EndOffset ? line.EndOffset : range.End;

                ChangeLinePart(start, end, element => element.TextRunProperties.SetForegroundBrush(mBrush));
            }
        }
        #endregion
    }
}
