/*
 * Hosts the script editor as a set of tabs, plus a result area, a status line with a running timer
 * and a favorites menu, and exposes them to a presenter through IScriptEditorViewBase. The
 * presenter drives it with calls such as AddTab, SetActiveTabId, ExecuteStarted, AppendResult and
 * ExecuteCompleted. The form reports user actions back through its events. Each TabItem in
 * mDataModel.ScriptTabs carries its ScriptEditorFormPageInfo in Tag, and every page lookup goes
 * through that link. mLockControl is raised around changes the presenter makes, so that those
 * changes do not echo back as change events. Output and timing calls may arrive from other threads
 * and are queued onto the UI thread; subclasses supply the concrete editor control and the output
 * rendering through virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ALRATO.MVP.Views;
using Image = Avalonia.Controls.Image;
using Rectangle = System.Drawing.RectangleF;
using System.Timers;
using ALRATO.MVP.Views.ViewControl;
using Avalonia;
using Avalonia.Markup.Xaml;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Interactivity;
using System.Linq;
using ALRATO.MVPCommon.ScriptEditor;
using Avalonia.Threading;
using Avalonia.Data;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Diagnostics;
using System.Collections.ObjectModel;
using ALRATO.Utils;

namespace ALRATO.Views.AvaloniaUI
{
    public partial class ScriptEditorFormBase : ChildFormBase, IScriptEditorViewBase
    {
        /// <summary>
        /// Loads only the XAML; no controls are looked up and no view controls, key bindings or
        /// timer are created, so the members that depend on them are unset.
        /// </summary>
        public ScriptEditorFormBase()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Finds the named XAML controls, wraps each button in a view control from the factory,
        /// builds the execute-from-file content, registers the key shortcuts and prepares the
        /// timer; a null factory throws before any of this.
        /// </summary>
        public ScriptEditorFormBase(IViewControlFactory viewControlFactory)
        {
            if (viewControlFactory == null) throw new ArgumentNullException("viewControlFactory");

            InitializeComponent();

            // The data model becomes the DataContext, so XAML bindings see its ScriptTabs and
            // FavoriteList collections.
            mDataModel = new ScriptEditorDataModel();
            DataContext = mDataModel;

            ResultPanel = this.FindControlEx<Panel>("resultPanel");
            StatusPanel = this.FindControlEx<Panel>("statusPanel");
            // Stays hidden until ExecuteStarted shows it.
            StatusPanel.IsVisible = false;

            mScriptsTabControl = this.FindControlEx<TabControl>("tcScripts");
            mExecTime = this.FindControlEx<TextBlock>("lExecTime");
            mExecTime.Text = string.Empty;
            ExecuteControl = viewControlFactory.Create(this.FindControlEx<Button>("bExecuteAllScripts"));
            ExecuteSelectedControl = viewControlFactory.Create(this.FindControlEx<Button>("bExecuteSelected"));
            ExecuteUnderCursorControl = viewControlFactory.Create(this.FindControlEx<Button>("bExecuteUnderCursor"));
            AbortControl = viewControlFactory.Create(this.FindControlEx<Button>("bAbort"));
            ExecuteFromFileControl = viewControlFactory.Create(this.FindControlEx<Button>("bExecuteFromFile"));
            SaveScriptControl = viewControlFactory.Create(this.FindControlEx<Button>("bSaveScript"));
            SaveScriptAsControl = viewControlFactory.Create(this.FindControlEx<Button>("bSaveScriptAs"));
            LoadScriptControl = viewControlFactory.Create(this.FindControlEx<Button>("bOpenScript"));
            AddScriptControl = viewControlFactory.Create(this.FindControlEx<Button>("bAddScript"));
            RemoveActiveScriptControl = viewControlFactory.Create(this.FindControlEx<Button>("bRemoveScript"));
            ShowOptionsControl = viewControlFactory.Create(this.FindControlEx<Button>("bOptions"));
            AddFavoriteControl = viewControlFactory.Create(this.FindControlEx<Button>("bAddFavorite"));
            RemoveFavoriteControl = viewControlFactory.Create(this.FindControlEx<Button>("bRemoveFavorite"));

            // A single instance is created here and reused as tab content by
            // ShowExecuteFromFileTab; its inner fields are wrapped now so the presenter can read
            // them before that tab is ever shown.
            ScriptFromFileControl = new ScriptFromFileControl()
            {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Thickness(12)
            };
            ScriptFileNameControl = viewControlFactory.Create(ScriptFromFileControl.ScriptFileName);
            LogToFileControl = viewControlFactory.Create(ScriptFromFileControl.SaveLogToFile);
            LogFileNameControl = viewControlFactory.Create(ScriptFromFileControl.LogFileName, ScriptFromFileControl.LogFileNameLabel);
            ExecFromFileAbortOnErrorControl = viewControlFactory.Create(ScriptFromFileControl.AbortOnError);
            SaveLogToFileHint = viewControlFactory.CreateLabel(ScriptFromFileControl.SaveLogToFileHint);

            // Key Bindings:
            KeyBindings.Add(new KeyBinding() { Command = ExecuteControl as System.Windows.Input.ICommand, Gesture = new KeyGesture(Key.F5) });
            // The cast uses "as", so a view control that does not implement ICommand leaves
            // Command null and the key does nothing.
            KeyBindings.Add(new KeyBinding() { Command = ExecuteUnderCursorControl as System.Windows.Input.ICommand, Gesture = new KeyGesture(Key.F6) });
            KeyBindings.Add(new KeyBinding() { Command = ExecuteSelectedControl as System.Windows.Input.ICommand, Gesture = new KeyGesture(Key.F9) });
            KeyBindings.Add(new KeyBinding() { Command = SaveScriptControl as System.Windows.Input.ICommand, Gesture = new KeyGesture(Key.S, KeyModifiers.Control) });
            KeyBindings.Add(new KeyBinding() { Command = LoadScriptControl as System.Windows.Input.ICommand, Gesture = new KeyGesture(Key.O, KeyModifiers.Control) });

            // Ticks every 500 ms and repeats. Elapsed is raised off the UI thread, which is why
            // TimerEvent goes through SetExecuteTime's dispatcher check.
            mTimerExecTimeCounter = new Timer(500);
            mTimerExecTimeCounter.AutoReset = true;
            mTimerExecTimeCounter.Elapsed += TimerEvent;
        }

        public override void SetActiveWindow(bool isActive)
        {
            base.SetActiveWindow(isActive);
            // The script takes the focus once it is shown: a tab just added or selected is laid
            // out only after this call.
            if (isActive)
                Dispatcher.UIThread.Post(() => ActiveScript?.SetFocus(), DispatcherPriority.Loaded);
        }

        // IScriptEditorView:

        public virtual void ExecuteStarted(string waitingMsg)
        {
            // mExecutingScript remembers the editor that started the run, so later error lines go
            // to it even if the user switches tabs meanwhile. Error marks are cleared in every
            // tab, not only the active one.
            mExecuting = true;
            mExecTime.Text = "Executing...";
            // Resetting this makes the first auto-scroll wait until more than one second of output
            // has passed.
            mLastOutputTime = DateTime.Now;
            mExecutionStartTime = DateTime.Now;
            mTimerExecTimeCounter.Enabled = true;
            StatusPanel.IsVisible = true;
            mExecutingScript = ActiveScript;
            foreach (var pageInfo in GetAllPages())
                if (pageInfo.HasScriptEditor)
                    pageInfo.ScriptEditor.ClearErrorLines();
        }

        /// <summary>
        /// Stops the running counter; the final time is left to the presenter's SetExecuteTime
        /// call. mExecutingScript is kept, so error lines reported afterwards still reach that
        /// editor.
        /// </summary>
        public virtual void ExecuteCompleted()
        {
            mExecuting = false;
            mTimerExecTimeCounter.Enabled = false;
            StatusPanel.IsVisible = false;
        }

        /// <summary>
        /// Callable from any thread; off the UI thread the write is queued at Background priority
        /// and not awaited, so the caller does not block.
        /// </summary>
        public void AppendResult(string result)
        {
            if (!Dispatcher.UIThread.CheckAccess())
                Dispatcher.UIThread.InvokeAsync(() =>
                {
                    WriteOutput(result, false);
                }, DispatcherPriority.Background);
            else
                WriteOutput(result, false);
        }

        public void AppendError(string error)
        {
            if (!Dispatcher.UIThread.CheckAccess())
                Dispatcher.UIThread.InvokeAsync(() =>
                {
                    WriteOutput(error, true);
                }, DispatcherPriority.Background);
            else
                WriteOutput(error, true);
        }

        /// <summary>
        /// Scrolling is throttled to at most once per second. Example: outputs at 0.3 s, 0.8 s and
        /// 1.2 s after start scroll only at 1.2 s, so the newest lines can stay out of view until a
        /// later write.
        /// </summary>
        private void WriteOutput(string text, bool isError)
        {
            WriteOutputText(text, isError);
            DateTime now = DateTime.Now;
            if (now.Subtract(mLastOutputTime).TotalSeconds > 1)
            {
                ScrollOutput();
                mLastOutputTime = now;
            }
        }

        /// <summary>
        /// Hook for subclasses; the base writes nothing.
        /// </summary>
        protected virtual void WriteOutputText(string text, bool isError)
        {
        }

        /// <summary>
        /// Hook for subclasses; the base does not scroll.
        /// </summary>
        protected virtual void ScrollOutput()
        {
        }

        public void SetErrorLine(string error, int lineIndex)
        {
            if (!Dispatcher.UIThread.CheckAccess())
                Dispatcher.UIThread.InvokeAsync(() =>
                {
                    DoSetErrorLine(error, lineIndex);
                }, DispatcherPriority.Background);
            else
                DoSetErrorLine(error, lineIndex);
        }

        /// <summary>
        /// Acts only if the editor that started the run is still in an open tab, since its tab may
        /// have been closed during execution. Marks the line, moves the caret to column 0 of it and
        /// focuses the editor.
        /// </summary>
        private void DoSetErrorLine(string error, int lineIndex)
        {
            if (mExecutingScript != null && GetAllPages().Any(pageInfo => pageInfo.ScriptEditor == mExecutingScript))
            {
                mExecutingScript.SetErrorLine(error, lineIndex);
                mExecutingScript.Navigate(lineIndex, 0);
                mExecutingScript.SetFocus();
            }
        }

        public void SetExecuteTime(TimeSpan time)
        {
            SetExecuteTime(time, true);
        }

        /// <summary>
        /// The presenter's call (withCaption true) always writes, for example "Execution time:
        /// 1.2s" for 1.23 s. Timer ticks (false) write a bare "1.2s" and only while mExecuting is
        /// true. That flag is re-read on the UI thread, so a tick queued just before
        /// ExecuteCompleted cannot overwrite the final caption. "N1" follows the current culture,
        /// for example "1,234.5s".
        /// </summary>
        private void SetExecuteTime(TimeSpan time, bool withCaption)
        {
            if (!Dispatcher.UIThread.CheckAccess())
                Dispatcher.UIThread.InvokeAsync(() =>
                {
                    SetExecuteTime(time, withCaption);
                }, DispatcherPriority.Background);
            else if (withCaption || mExecuting)
            {
                string Text = String.Format("{0:N1}s", time.TotalSeconds);
                mExecTime.Text = withCaption ? "Execution time: " + Text : Text;
            }
        }

        /// <summary>
        /// Locked so that setting the initial text and adding the tab do not raise
        /// ScriptValueChanged or ActiveScriptChanged.
        /// </summary>
        public void AddTab(int id, string text, string caption, bool isFavorite)
        {
            mLockControl++;
            try
            {
                var scriptEditor = CreateScriptEditorControl(text);

                ScriptEditorFormPageInfo pageInfo = CreateScriptPage(id, caption, scriptEditor, isFavorite);
                // Set after CreateScriptPage because that method also builds the execute-from-file
                // page, whose editor stays null.
                pageInfo.ScriptEditor = scriptEditor;

                mDataModel.ScriptTabs.Add(pageInfo.Page);
            }
            finally
            {
                mLockControl--;
            }
        }

        /// <summary>
        /// A tab whose Tag is its page info; the header holds the favorite mark, the short caption
        /// and a close button.
        /// </summary>
        private ScriptEditorFormPageInfo CreateScriptPage(int id, string caption, Control content, bool isFavorite)
        {
            var headerPanel = new StackPanel { Orientation = Orientation.Horizontal };
            var pageText = new TextBlock { Text = GetShortCaption(caption, true), VerticalAlignment = VerticalAlignment.Center };
            // Its Click handler finds the page by comparing the sender with each page's
            // PageCloseButton.
            var closeButton = new Button { Content = "\u2715", Padding = new Thickness(2, 0), Margin = new Thickness(4, 0, 0, 0) };
            closeButton.Click += ScriptClose_Click;
            Image pageIcon = isFavorite
                ? new Image { Source = ResourceLoader.LoadAvaloniaBitmap("CqlEditor/favorite.png"), Stretch = Stretch.None }
                : null;
            if (pageIcon != null)
                headerPanel.Children.Add(pageIcon);
            headerPanel.Children.Add(pageText);
            headerPanel.Children.Add(closeButton);
            var page = new TabItem { Header = headerPanel, Content = content };
            ToolTip.SetTip(page, caption);
            // The page info and the TabItem point at each other through the constructor and Tag,
            // and GetAllPages relies on this link.
            var pageInfo = new ScriptEditorFormPageInfo(id, page, headerPanel, pageIcon, pageText, closeButton);
            page.Tag = pageInfo;
            return pageInfo;
        }

        /// <summary>
        /// The id stored in Tag is what FavoriteButton_Click and RemoveFavorite read back as an
        /// int.
        /// </summary>
        public void AddFavorite(int id, string caption, string text)
        {
            var favoriteItem = new MenuItem { Header = GetShortCaption(caption, false), Tag = id };
            favoriteItem.Click += FavoriteButton_Click;
            mDataModel.FavoriteList.Add(favoriteItem);
        }

        /// <summary>
        /// The tab is not removed here; only ScriptRemoved is raised with the page id, and removal
        /// is left to whoever handles it.
        /// </summary>
        private void ScriptClose_Click(object sender, RoutedEventArgs e)
        {
            ScriptEditorFormPageInfo pageInfo = GetAllPages().FirstOrDefault(page => (object)page.PageCloseButton == sender);

            ScriptRemoved?.Invoke(pageInfo.PageId);
        }

        /// <summary>
        /// Tab headers use a limit of 15 and favorite menu items a limit of 40; tab tooltips keep
        /// the full caption.
        /// </summary>
        private static string GetShortCaption(string caption, bool veryShort)
        {
            return StringUtil.TruncDotString(caption, veryShort ? 15 : 40);
        }

        #region ScriptEditorControl

        /// <summary>
        /// Subclasses must return the concrete editor; the base returns null, which the overload
        /// below would dereference.
        /// </summary>
        protected virtual ScriptEditorControlBase CreateScriptEditorControl()
        {
            return null;
        }

        /// <summary>
        /// Applies the text, hooks five editor events (RemoveTab unhooks the same five), applies
        /// any stored font and adds the shared context-menu commands.
        /// </summary>
        private ScriptEditorControlBase CreateScriptEditorControl(string scriptText)
        {
            ScriptEditorControlBase scriptEditor = CreateScriptEditorControl();
            scriptEditor.ScriptText = scriptText;

            scriptEditor.OnScriptChanged += ScriptValueChangedProc;
            scriptEditor.SelectedTextChanged += ScriptSelectedTextChanged;
            scriptEditor.OnCursorPositionChanged += ScriptCursorPositionChanged;
            scriptEditor.OnCompletionRequest += ScriptCompletionRequest;
            scriptEditor.OnCompletionInsert += ScriptCompletionInsert;

            // The font is applied only after SetEditorFont has stored a name and a positive size,
            // so new tabs match the existing ones.
            if (!string.IsNullOrEmpty(mEditorFontName) && mEditorFontSize > 0)
                scriptEditor.SetFont(mEditorFontName, mEditorFontSize);

            #region add toolstript to editor control

            // These menu entries reuse the toolbar's view controls, so both trigger the same
            // presenter actions.
            scriptEditor.AddCustomMenuItem("Load File...", LoadScriptControl, new KeyGesture(Key.O, KeyModifiers.Control), ResourceLoader.LoadAvaloniaBitmap("CqlEditor/open_file.png"), true);
            scriptEditor.AddCustomMenuItem("Save File As...", SaveScriptAsControl, null, ResourceLoader.LoadAvaloniaBitmap("CqlEditor/save_file_as.png"), false);
            scriptEditor.AddCustomMenuItem("Save File...", SaveScriptControl, new KeyGesture(Key.S, KeyModifiers.Control), ResourceLoader.LoadAvaloniaBitmap("CqlEditor/save_file.png"), false);
            scriptEditor.AddCustomMenuItem("Execute Selected", ExecuteSelectedControl, new KeyGesture(Key.F9), ResourceLoader.LoadAvaloniaBitmap("CqlEditor/ExecuteSelected.png"), true);
            scriptEditor.AddCustomMenuItem("Execute Statement under Cursor", ExecuteUnderCursorControl, new KeyGesture(Key.F6), ResourceLoader.LoadAvaloniaBitmap("CqlEditor/ExecuteUnderCursor.png"), false);
            scriptEditor.AddCustomMenuItem("Execute whole Script", ExecuteControl, new KeyGesture(Key.F5), ResourceLoader.LoadAvaloniaBitmap("CqlEditor/ExecuteAll.png"), false);

            #endregion

            return scriptEditor;
        }

        /// <summary>
        /// Forwards to OnCompletionInsert with no null check, so a host must subscribe before the
        /// editor requests an insertion.
        /// </summary>
        private void ScriptCompletionInsert(ScriptEditorControlBase sender, string completionText, int cursorOffset, out int fragmentStart, out int fragmentLength, out string insertionText)
        {
            OnCompletionInsert(completionText, cursorOffset, out fragmentStart, out fragmentLength, out insertionText);
        }

        private void ScriptCompletionRequest(ScriptEditorControlBase sender, out int fragemtStart, out int fragmentLength, out ICollection<CompletionItem> completionList)
        {
            // With no host listening there are no items, so typing opens no list.
            fragemtStart = fragmentLength = 0;
            completionList = null;
            if (OnCompletionRequest != null)
                OnCompletionRequest(out fragemtStart, out fragmentLength, out completionList);
        }

        /// <summary>
        /// While mLockControl is above zero the change came from the form itself, so only user
        /// edits reach the presenter.
        /// </summary>
        private void ScriptValueChangedProc(ScriptEditorControlBase sender)
        {
            if (mLockControl == 0)
                ScriptValueChanged?.Invoke(sender.ScriptText);
        }

        /// <summary>
        /// Events from editors in background tabs are ignored.
        /// </summary>
        private void ScriptSelectedTextChanged(ScriptEditorControlBase sender, string selectedText)
        {
            if (sender == ActiveScript)
                SelectedTextChanged?.Invoke(selectedText, sender.SelectionStartLineIndex);
        }

        private void ScriptCursorPositionChanged(ScriptEditorControlBase sender)
        {
            if (sender == ActiveScript)
                CursorIndexChanged?.Invoke(sender.CursorIndex);
        }

        #endregion

        #region Tabs

        /// <summary>
        /// Expects the id of an open page. The icon is touched only when the favorite state
        /// actually changes, and it is inserted at index 0 so it sits before the caption, as in
        /// CreateScriptPage.
        /// </summary>
        public void EditTab(int id, string newCaption, bool isFavorite)
        {
            ScriptEditorFormPageInfo pageInfo = FindPageInfo(id);
            pageInfo.PageText.Text = GetShortCaption(newCaption, true);
            ToolTip.SetTip(pageInfo.Page, newCaption);
            if (isFavorite != (pageInfo.PageIcon != null))
            {
                if (isFavorite)
                {
                    pageInfo.PageIcon = new Image()
                    {
                        Source = ResourceLoader.LoadAvaloniaBitmap("CqlEditor/favorite.png"),
                        Stretch = Stretch.None
                    };
                    pageInfo.HeaderPanel.Children.Insert(0, pageInfo.PageIcon);
                }
                else
                {
                    pageInfo.HeaderPanel.Children.Remove(pageInfo.PageIcon);
                    pageInfo.PageIcon = null;
                }
            }
        }

        /// <summary>
        /// Returns null when no page has the id, or the first match if ids repeat.
        /// </summary>
        private ScriptEditorFormPageInfo FindPageInfo(int pageId)
        {
            return GetAllPages().FirstOrDefault(pageInfo => pageInfo.PageId == pageId);
        }

        /// <summary>
        /// If no item carries the id, Remove gets null and nothing changes.
        /// </summary>
        public void RemoveFavorite(int id)
        {
            MenuItem favoriteItem = mDataModel.FavoriteList.FirstOrDefault(m => (int)m.Tag == id);
            mDataModel.FavoriteList.Remove(favoriteItem);
        }

        /// <summary>
        /// Unhooks the editor, lets the subclass release it, and clears Content so the control has
        /// no parent. This detaching is what allows the shared ScriptFromFileControl to become the
        /// content of a new tab later. The lock hides the selection change caused by the removal.
        /// </summary>
        public void RemoveTab(int id)
        {
            mLockControl++;

            try
            {
                ScriptEditorFormPageInfo pageInfo = FindPageInfo(id);

                if (pageInfo.HasScriptEditor)
                {
                    pageInfo.ScriptEditor.OnScriptChanged -= ScriptValueChangedProc;
                    pageInfo.ScriptEditor.SelectedTextChanged -= ScriptSelectedTextChanged;
                    pageInfo.ScriptEditor.OnCursorPositionChanged -= ScriptCursorPositionChanged;
                    pageInfo.ScriptEditor.OnCompletionRequest -= ScriptCompletionRequest;
                    pageInfo.ScriptEditor.OnCompletionInsert -= ScriptCompletionInsert;

                    RemoveScriptEditorControl(pageInfo.ScriptEditor);
                }

                pageInfo.PageCloseButton.Click -= ScriptClose_Click;

                pageInfo.Page.Content = null;

                mDataModel.ScriptTabs.Remove(pageInfo.Page);
            }
            finally
            {
                mLockControl--;
            }
        }

        /// <summary>
        /// Hook for subclasses to release an editor; the base does nothing.
        /// </summary>
        protected virtual void RemoveScriptEditorControl(ScriptEditorControlBase scriptEditorControl)
        {
        }

        /// <summary>
        /// Needs a selected tab with an editor. Unchanged text is skipped, and the lock stops the
        /// presenter's own update from coming back as ScriptValueChanged.
        /// </summary>
        public void SetActiveScript(string text)
        {
            if (ActiveScript.ScriptText == text)
                return;

            mLockControl++;

            try
            {
                ActiveScript.ScriptText = text;
            }
            finally
            {
                mLockControl--;
            }
        }

        /// <summary>
        /// The selection is made under the lock, so Script_TabChanged stays silent. The new
        /// editor's selection and cursor are then raised explicitly, so the presenter's state
        /// follows the new tab.
        /// </summary>
        public void SetActiveTabId(int id)
        {
            mLockControl++;

            try
            {
                ScriptEditorFormPageInfo pageInfo = FindPageInfo(id);
                mScriptsTabControl.SelectedItem = pageInfo.Page;

                if (pageInfo.HasScriptEditor)
                {
                    pageInfo.ScriptEditor.SetFocus();
                    SelectedTextChanged?.Invoke(pageInfo.ScriptEditor.SelectedText, pageInfo.ScriptEditor.SelectionStartLineIndex);
                    CursorIndexChanged?.Invoke(pageInfo.ScriptEditor.CursorIndex);
                }
            }
            finally
            {
                mLockControl--;
            }
        }

        #endregion

        #region Font Size

        /// <summary>
        /// Stored so that editors created later by AddTab get the same font.
        /// </summary>
        public void SetEditorFont(string fontName, int fontSize)
        {
            foreach (var scriptEditorFormPageInfo in GetAllPages())
                if (scriptEditorFormPageInfo.HasScriptEditor)
                    scriptEditorFormPageInfo.ScriptEditor.SetFont(fontName, fontSize);

            mEditorFontName = fontName;
            mEditorFontSize = fontSize;
        }

        #endregion

        #region ExecuteFile from button
        /// <summary>
        /// Creates the page only if the id is not open yet, and does not select it.
        /// </summary>
        public void ShowExecuteFromFileTab(int id)
        {
            ScriptEditorFormPageInfo pageInfo = FindPageInfo(id);
            if (pageInfo == null)
            {
                mLockControl++;

                try
                {
                    pageInfo = CreateScriptPage(id, "Execute from File", ScriptFromFileControl, false);
                    mDataModel.ScriptTabs.Add(pageInfo.Page);
                }
                finally
                {
                    mLockControl--;
                }
            }
        }
        #endregion

        /// <summary>
        /// For subclasses: brings the tab of the last executed editor forward and moves its caret,
        /// if that editor is still in an open tab.
        /// </summary>
        protected void NavigateScriptWasExecuted(int line, int column)
        {
            if (mExecutingScript == null)
                return;

            ScriptEditorFormPageInfo pageInfo = GetAllPages().FirstOrDefault(p => (object)p.ScriptEditor == (object)mExecutingScript);
            if (pageInfo != null && pageInfo.HasScriptEditor)
            {
                mScriptsTabControl.SelectedItem = pageInfo.Page;
                pageInfo.ScriptEditor.Navigate(line, column);
                pageInfo.ScriptEditor.SetFocus();
            }
        }

        /// <summary>
        /// Reports the newly selected page's id unless the change was made under the lock or nobody
        /// listens.
        /// </summary>
        private void Script_TabChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((mLockControl == 0) && (ActiveScriptChanged != null))
            {
                var hot = mScriptsTabControl.SelectedItem as TabItem;
                var id = (hot.Tag as ScriptEditorFormPageInfo).PageId;

                ActiveScriptChanged(id);
            }
        }

        /// <summary>
        /// Opens the XAML menu "favoriteScriptsMenu" anchored at the clicked control.
        /// </summary>
        private void FavoriteScripts_Click(object sender, RoutedEventArgs e)
        {
            var contextMenu = this.FindControlEx<ContextMenu>("favoriteScriptsMenu");
            contextMenu.Open(sender as Control);
        }

        private void FavoriteButton_Click(object sender, RoutedEventArgs e)
        {
            var menu = sender as MenuItem;
            int id = (int)menu.Tag;
            FavoriteTabOpened(id);
        }

        /// <summary>
        /// Lazy projection in tab order, re-evaluated on each enumeration, so it always reflects
        /// the current tabs.
        /// </summary>
        protected IEnumerable<ScriptEditorFormPageInfo> GetAllPages()
        {
            return mDataModel.ScriptTabs.Select(page => page.Tag as ScriptEditorFormPageInfo);
        }

        #region IScriptEditorView Members

        public IButtonViewControl ExecuteControl { get; }
        public IButtonViewControl ExecuteSelectedControl { get; }
        public IButtonViewControl ExecuteUnderCursorControl { get; }
        public IButtonViewControl AbortControl { get; }
        public IButtonViewControl ExecuteFromFileControl { get; }
        public IButtonViewControl LoadScriptControl { get; }
        public IButtonViewControl SaveScriptControl { get; }
        public IButtonViewControl SaveScriptAsControl { get; }
        public IButtonViewControl AddScriptControl { get; }
        public IButtonViewControl RemoveActiveScriptControl { get; }
        public IButtonViewControl AddFavoriteControl { get; }
        public IButtonViewControl RemoveFavoriteControl { get; }
        public IButtonViewControl ShowOptionsControl { get; }
        public ITextViewControl ScriptFileNameControl { get; }
        public ICheckViewControl LogToFileControl { get; }
        public ITextViewControl LogFileNameControl { get; }
        public ICheckViewControl ExecFromFileAbortOnErrorControl { get; }
        public ILabelViewControl SaveLogToFileHint { get; }

        /// <summary>
        /// The getter reads ResultPanel's rendered height; the setter fixes row index 2 of
        /// "gridDataScript" to that many pixels and ignores values of zero or less.
        /// </summary>
        public int EditorHeight
        {
            get => (int)ResultPanel.Bounds.Height;
            set
            {
                if (value > 0)
                {
                    Grid g = this.FindControlEx<Grid>("gridDataScript");
                    var r = new GridLength((double)value, GridUnitType.Pixel);
                    g.RowDefinitions[2].Height = r;
                }
            }
        }

        #endregion

        protected ScriptFromFileControl ScriptFromFileControl { get; }
        protected Avalonia.Controls.Panel ResultPanel { get; }
        protected Avalonia.Controls.Panel StatusPanel { get; }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        /// <summary>
        /// Null when no tab is selected or the selected page has no editor, such as the
        /// execute-from-file page.
        /// </summary>
        private ScriptEditorControlBase ActiveScript =>
            ((mScriptsTabControl.SelectedItem as TabItem)?.Tag as ScriptEditorFormPageInfo)?.ScriptEditor;

        #region IScriptEditorView Members

        public event ScriptEditorViewScriptValueChangedDelegate ScriptValueChanged;
        public event ScriptEditorViewActiveScriptChangedDelegate ActiveScriptChanged;
        public event ScriptEditorViewScriptRemovedDelegate ScriptRemoved;
        public event ScriptEditorViewSelectedTextChangedDelegate SelectedTextChanged;
        public event ScriptEditorViewCursorIndexDelegate CursorIndexChanged;
        public event ScriptEditorViewOpenFavoriteTabDelegate FavoriteTabOpened;

        public event ScriptEditorViewCompletionRequest OnCompletionRequest;
        public event ScriptEditorViewCompletionInsertion OnCompletionInsert;

        #endregion

        #region Private Properties. Fields.

        /// <summary>
        /// Set by ExecuteStarted and cleared by ExecuteCompleted; timer ticks only write the time
        /// while it is true.
        /// </summary>
        bool mExecuting = false;
        ScriptEditorControlBase mExecutingScript = null;

        DateTime mLastOutputTime;
        DateTime mExecutionStartTime;

        /// <summary>
        /// A counter rather than a flag, raised and lowered in try/finally, so overlapping locked
        /// sections and exceptions leave it balanced; change events are raised only at zero.
        /// </summary>
        int mLockControl = 0;

        readonly Timer mTimerExecTimeCounter;

        readonly ScriptEditorDataModel mDataModel;
        readonly TabControl mScriptsTabControl;
        readonly TextBlock mExecTime;

        string mEditorFontName;
        int mEditorFontSize;
        #endregion

        /// <summary>
        /// Runs on the timer's thread. Example: 2.34 s after ExecuteStarted this queues "2.3s"
        /// without the caption.
        /// </summary>
        private void TimerEvent(object sender, ElapsedEventArgs e)
        {
            if (mExecuting)
                SetExecuteTime(DateTime.Now - mExecutionStartTime, false);
        }
    }

    /// <summary>
    /// Serves as the form's DataContext; XAML binds to the two collections, and the three Execute
    /// methods have empty bodies.
    /// </summary>
    class ScriptEditorDataModel
    {
        public ObservableCollection<MenuItem> FavoriteList { get; } = new ObservableCollection<MenuItem>();

        public ObservableCollection<TabItem> ScriptTabs { get; } = new ObservableCollection<TabItem>();

        public void ExecuteAll()
        {
        }

        public void ExecuteSelected()
        {
        }

        public void ExecuteUnderCursor()
        {
        }
    }

    /// <summary>
    /// Links one TabItem to its header parts and optional editor, and is stored in that TabItem's
    /// Tag.
    /// </summary>
    public class ScriptEditorFormPageInfo
    {
        /// <summary>
        /// False for the execute-from-file page, which CreateScriptPage builds without an editor.
        /// </summary>
        public bool HasScriptEditor => ScriptEditor != null;
        public ScriptEditorControlBase ScriptEditor { get; set; }

        public int PageId { get; }
        public StackPanel HeaderPanel { get; }
        public TabItem Page { get; }
        public Image PageIcon { get; set; }
        public TextBlock PageText { get; set; }
        public Button PageCloseButton { get; }

        internal ScriptEditorFormPageInfo(int pageId, TabItem page, StackPanel headerPanel, Image pageImage, TextBlock pageText, Button pageCloseButton)
        {
            this.Page = page;
            this.PageId = pageId;
            this.HeaderPanel = headerPanel;
            this.PageIcon = pageImage;
            this.PageText = pageText;
            this.PageCloseButton = pageCloseButton;
        }
    }
}
