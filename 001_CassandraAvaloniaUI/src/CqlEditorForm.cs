/*
 * Runs the CQL script editor window on top of a shared script-editor base. It adds a result area
 * with Log and Data tabs and a wait panel, keeps lists of table and UDT names that it pushes into
 * each CqlEditorControl page, and shows how far execution has got. ExecuteStarted clears the old
 * results and shows the wait panel. ExecuteCompleted hides the panel and brings the Data tab
 * forward only when the data editor holds data. Log text matching the line or command position
 * patterns becomes a hyperlink, and clicking one moves the executed script to that position,
 * converted to zero-based.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using ALRATO.DI;
using ALRATO.Utils;
using ALRATO.Views.AvaloniaUI;
using NoSQLManager.Cassandra.Views;

namespace Cassandra.AvaloniaUI
{
    public partial class CqlEditorForm : ScriptEditorFormBase, ICQLEditorView
    {
        private const string LineNumberPattern = @"(Line\s)([0-9]+)\:(([0-9]+)\:)?";
        private const int LineNumberPatternLineGroup = 2;
        private const int LineNumberPatternColumnGroup = 4;

        /// <summary>
        /// Matches text such as "// Command #3 12:5"; group 2 is the line and group 3 the column,
        /// and both are required.
        /// </summary>
        private const string CommandNumberPattern = @"(// Command\s#[0-9]+\s)([0-9]+)\:([0-9]+)";
        private const int CommandPatternLineGroup = 2;
        private const int CommandPatternColumnGroup = 3;

        /// <summary>
        /// Time of the last shown progress message, used to throttle updates.
        /// </summary>
        private DateTime mPrevExecutionProgressTime;
        /// <summary>
        /// These list objects are handed to every editor control and refilled in place, so the same
        /// instances stay in use.
        /// </summary>
        private readonly List<string> mTableNames;
        private readonly List<string> mUdtNames;

        private TabControl mResultTabControl;
        private TabItem mLogTab;
        private TabItem mDataTab;

        private WaitControl mWaitControl;
        private LogViewControl mOutput;
        private readonly DataEditorControl2 mDataEditor;

        /// <summary>
        /// Leaves every field null, so the members below depend on the other constructor having
        /// run.
        /// </summary>
        public CqlEditorForm()
        {
        }

        public CqlEditorForm(IViewControlFactory viewControlFactory, IDIContainer dIContainer) : base(viewControlFactory)
        {
            this.mTableNames = new List<string>();
            this.mUdtNames = new List<string>();

            // Must run before the next lines, which use the tab control, the tabs and the log view
            // it creates.
            this.CreateAdditionalControls();

            this.mResultTabControl.SelectedItem = this.mLogTab;
            this.mDataTab.IsVisible = false;
            this.ShowExecutingPanel(false);

            this.ScriptFromFileControl.ScriptFileNameControl.Filter = "All Files (*.*)|*.*|CQL Files (*.cql)|*.cql";

            this.mDataEditor = new DataEditorControl2(viewControlFactory, dIContainer);
            this.mDataTab.Content = this.mDataEditor;

            // Registers both patterns so that matching log text shows as links, which are handled
            // by Output_OnHyperlinkClicked.
            this.mOutput.AddHyperlinkPattern(LineNumberPattern);
            this.mOutput.AddHyperlinkPattern(CommandNumberPattern);
        }

        public IDataEditorView DataEditor => this.mDataEditor;

        public override void ExecuteStarted(string waitingMsg)
        {
            base.ExecuteStarted(waitingMsg);

            // Clears the previous run's log and data; the Data tab stays hidden until
            // ExecuteCompleted decides.
            this.mOutput.LogText = string.Empty;
            this.mDataTab.IsVisible = false;
            this.mDataEditor.SetData(null);

            this.mResultTabControl.SelectedItem = this.mLogTab;
            this.ShowExecutingPanel(true);

            // MinValue lets the first SetExecutionProgress call of this run pass the 500 ms
            // throttle.
            this.mPrevExecutionProgressTime = DateTime.MinValue;
        }

        public override void ExecuteCompleted()
        {
            base.ExecuteCompleted();

            this.ShowExecutingPanel(false);

            // Whether the run produced data decides which tab is visible and selected.
            if (this.DataEditor.HasData)
            {
                this.mDataTab.IsVisible = true;
                this.mResultTabControl.SelectedItem = this.mDataTab;
            }
            else
            {
                this.mDataTab.IsVisible = false;
                this.mResultTabControl.SelectedItem = this.mLogTab;
            }
        }

        protected override void ScrollOutput()
        {
            this.mOutput.ScrollDown();
        }

        /// <summary>
        /// Errors are appended and also bring the Log tab forward, even if the Data tab was
        /// selected.
        /// </summary>
        protected override void WriteOutputText(string text, bool isError)
        {
            if (!isError)
            {
                this.mOutput.AppendText(text);
            }
            else
            {
                this.mOutput.AppendError(text);
                this.mResultTabControl.SelectedItem = this.mLogTab;
            }
        }

        protected override ScriptEditorControlBase CreateScriptEditorControl()
        {
            // Each new page's editor gets the current name lists.
            var retval = new CqlEditorControl();
            retval.SetTableNames(this.mTableNames);
            retval.SetUdtNames(this.mUdtNames);
            return retval;
        }

        public void SetTableNames(IEnumerable<string> names)
        {
            this.mTableNames.Clear();
            this.mTableNames.AddRange(names);

            // Updates the already open pages; the cast expects every script editor to be a
            // CqlEditorControl.
            foreach (var pi in this.GetAllPages())
            {
                if (pi.HasScriptEditor)
                    ((CqlEditorControl)pi.ScriptEditor).SetTableNames(this.mTableNames);
            }
        }

        public void SetUdtNames(IEnumerable<string> names)
        {
            this.mUdtNames.Clear();
            this.mUdtNames.AddRange(names);

            foreach (var pi in this.GetAllPages())
            {
                if (pi.HasScriptEditor)
                    ((CqlEditorControl)pi.ScriptEditor).SetUdtNames(this.mUdtNames);
            }
        }

        public void SetExecutionProgress(int executingStatementIndex, int statementsCount)
        {
            // Calls within 500 ms of the last shown update are dropped; for example, with the last
            // update at 0 ms, a call at 300 ms is ignored and one at 600 ms goes through.
            if ((DateTime.Now - this.mPrevExecutionProgressTime).TotalMilliseconds < 500)
                return;

            // Off the UI thread the method re-posts itself to the dispatcher; the posted call
            // checks the throttle again, because the time is only stored on the UI thread.
            if (!Dispatcher.UIThread.CheckAccess())
            {
                Dispatcher.UIThread.InvokeAsync(
                    () => { this.SetExecutionProgress(executingStatementIndex, statementsCount); },
                    DispatcherPriority.Normal);
                return;
            }

            this.mPrevExecutionProgressTime = DateTime.Now;

            // The index is zero-based, so index 0 with a count of 5 shows "Executing statement 1
            // of 5..."; a count of 0 or less leaves out the total.
            this.mWaitControl.Message = statementsCount > 0
                ? $"Executing statement {executingStatementIndex + 1} of {statementsCount}..."
                : $"Executing statement {executingStatementIndex + 1}...";
        }

        protected override Bitmap GetGlyph()
        {
            return CassandraImageLoader.GetImage("cqleditor.png");
        }

        private void Output_OnHyperlinkClicked(LogViewControl sender, string hyperlink)
        {
            // A line of -1 means nothing to navigate to; the column defaults to 1 when no column
            // is given.
            int lineNumber = -1;
            int columnNumber = 1;

            // The Line pattern is tried first; its column is read only when the optional group 4
            // matched.
            var match = Regex.Match(hyperlink, LineNumberPattern);
            if (match.Success)
            {
                lineNumber = StringUtil.ParseIntInvariantDef(match.Groups[LineNumberPatternLineGroup].Value, -1);
                if (match.Groups[LineNumberPatternColumnGroup].Success)
                    columnNumber =
                        StringUtil.ParseIntInvariantDef(match.Groups[LineNumberPatternColumnGroup].Value, -1);
            }
            else
            {
                match = Regex.Match(hyperlink, CommandNumberPattern);
                if (match.Success)
                {
                    lineNumber = StringUtil.ParseIntInvariantDef(match.Groups[CommandPatternLineGroup].Value, -1);
                    columnNumber = StringUtil.ParseIntInvariantDef(match.Groups[CommandPatternColumnGroup].Value, 1);
                }
            }

            if (lineNumber > 0)
                this.NavigateScriptWasExecuted(lineNumber - 1, columnNumber - 1);
        }

        /// <summary>
        /// The result area under the scripts: the Log and Data tabs, and the wait panel shown in
        /// their place while a script runs.
        /// </summary>
        private void CreateAdditionalControls()
        {
            this.mOutput = new LogViewControl();
            this.mOutput.OnHyperlinkClicked += this.Output_OnHyperlinkClicked;
            this.mLogTab = new TabItem { Header = "Log", Content = this.mOutput };
            this.mDataTab = new TabItem { Header = "Data" };
            this.mResultTabControl = new TabControl { Items = { this.mLogTab, this.mDataTab } };
            this.mWaitControl = new WaitControl { Margin = new Thickness(12) };
            // The wait panel's abort button forwards the click to the base form's AbortControl.
            this.mWaitControl.AbortButton.Click += this.AbortButton_Click;
            // Both controls share ResultPanel, and ShowExecutingPanel decides which of them is
            // visible.
            this.ResultPanel.Children.Add(this.mResultTabControl);
            this.ResultPanel.Children.Add(this.mWaitControl);
        }

        /// <summary>
        /// Makes exactly one of the result tabs and the wait panel visible.
        /// </summary>
        private void ShowExecutingPanel(bool isVisible)
        {
            if (isVisible)
            {
                this.mResultTabControl.IsVisible = false;
                this.mWaitControl.IsVisible = true;
            }
            else
            {
                this.mWaitControl.IsVisible = false;
                this.mResultTabControl.IsVisible = true;
            }
        }

        private void AbortButton_Click(object sender, RoutedEventArgs e)
        {
            this.AbortControl.Click();
        }

        private delegate void SetExecutionProgressDelegate(int executingStatementIndex, int statementsCount);
    }
}
