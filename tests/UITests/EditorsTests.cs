/*
 * Headless UI tests for the editor screens. The data editor tests first register a stub that
 * answers yes/no prompts and records error messages. They then resolve the view from the container
 * that TestApp.Start returns, load a two-row data set keyed on id, and drive the grid and card
 * view through named controls and routed clicks. The other tests open each editor from the main
 * menu, where it becomes the selected tab of mainTabControl. They call its view interface directly
 * while watching events, text, colours and child controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Interactivity;
using ALRATO.CassanrdraUtils.Data;
using ALRATO.DI;
using ALRATO.MVP.Views;
using ALRATO.Views.AvaloniaUI;
using Cassandra;
using NoSQLManager.Cassandra.Views;
using Xunit;

namespace UITests
{
    public class EditorsTests
    {
        private class Answers : IConfirmationDialogView, IErrorDialogView
        {
            /// <summary>
            /// Yes is returned by both yes/no prompt methods, so a test can refuse a confirmation
            /// by setting it to false.
            /// </summary>
            public bool Yes = true;
            public List<string> Errors = new List<string>();
            public Task<bool> ShowYesNoDialogAsync(string message) => Task.FromResult(Yes);
            public Task<ConfirmationDialogViewResult> ShowYesNoCancelDialogAsync(string message) => null;
            public ConfirmationDialogViewResult ShowYesNoCancelDialog(string message) => default;
            public bool ShowYesNoDialog(string message) => Yes;
            public void ShowError(string message, string stackTrace) { }
            /// <summary>
            /// Only the async error method records messages, and the delete test checks that list.
            /// </summary>
            public Task ShowErrorAsync(string message, string stackTrace)
            {
                Errors.Add(message);
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Grid items expose their cell values through a Values array property, which is read here
        /// by reflection.
        /// </summary>
        private static object[] Values(object row) => (object[])row.GetType().GetProperty("Values").GetValue(row);

        /// <summary>
        /// Menu items and buttons raise different routed click events, so the event is chosen from
        /// the control's type.
        /// </summary>
        private static void Click(Control c) =>
            c.RaiseEvent(new RoutedEventArgs(c is MenuItem ? MenuItem.ClickEvent : Button.ClickEvent));

        private static void Click(Control parent, string name) => Click(parent.FindControl<Control>(name));

        private static CassandraDataSet DataSet()
        {
            // Four columns of different kinds, with id as the key column. The second row leaves
            // every non-key column null, so tests can check how nulls are shown and copied.
            var columns = new[]
            {
                new CqlColumn { Name = "id", TypeCode = ColumnTypeCode.Int },
                new CqlColumn { Name = "name", TypeCode = ColumnTypeCode.Text },
                new CqlColumn { Name = "data", TypeCode = ColumnTypeCode.Blob },
                new CqlColumn { Name = "price", TypeCode = ColumnTypeCode.Decimal },
            };
            var dataSet = new CassandraDataSet(new[] { "id" }, new string[0]);
            dataSet.LoadData(new RowSet(columns, new[]
            {
                new Row(1, "a", new byte[] { 1, 2 }, 1.5m),
                new Row(2, null, null, null),
            }), CancellationToken.None);
            return dataSet;
        }

        /// <summary>
        /// The data editor as the start resolves it, holding the data set, in a shown window.
        /// </summary>
        private static (IDataEditorView View, UserControl Control, Answers Answers) DataEditor()
        {
            var (container, _) = TestApp.Start();
            var answers = new Answers();
            // Both interfaces are registered before Resolve so that the data editor gets the stub.
            container.RegisterInstance<IConfirmationDialogView>(answers);
            container.RegisterInstance<IErrorDialogView>(answers);
            var view = container.Resolve<IDataEditorView>();
            // The view is shown in a window before data is set. RunJobs then runs the queued UI
            // work before the tests inspect controls.
            new Window { Content = view }.Show();
            view.SetData(DataSet());
            Avalonia.Threading.Dispatcher.UIThread.RunJobs();
            return (view, (UserControl)view, answers);
        }

        [AvaloniaFact]
        public void DataEditor_ShowsRowsInGridAndCardWithKeyLocked()
        {
            var (view, control, _) = DataEditor();
            var grid = control.FindControl<DataGrid>("dataEditorDataGrid");
            // The status line counts the loaded rows, and the grid headers follow column order.
            Assert.Equal("Rows queried: 2", control.FindControl<TextBlock>("dataEditorFetchedRows").Text);
            Assert.Equal(new object[] { "id", "name", "data", "price" }, grid.Columns.Select(c => c.Header));
            Assert.Equal(2, grid.ItemsSource.Cast<object>().Count());

            control.FindControl<ToggleButton>("dataEditorCardView").IsChecked = true;
            var card = control.FindControl<Grid>("dataEditorCardGrid");
            // In card view, the editors are the children in grid column 2, in column order. The
            // key column's editor is disabled, and the blob shows as 0x0102 in a TextBox inside a
            // DockPanel.
            var editors = card.Children.Where(c => Grid.GetColumn(c) == 2).ToList();
            Assert.False(editors[0].IsEnabled);
            Assert.Equal("a", ((TextBox)editors[1]).Text);
            Assert.Equal("0x0102", ((DockPanel)editors[2]).Children.OfType<TextBox>().Single().Text);

            // Next moves to the second row, whose null name is flagged by the second check box. On
            // the last row, Next is disabled.
            Click(control, "dataEditorNext");
            Assert.Equal(1, grid.SelectedIndex);
            Assert.True(card.Children.OfType<CheckBox>().ElementAt(1).IsChecked);
            Assert.False(control.FindControl<Button>("dataEditorNext").IsEnabled);

            // With editing off, the remove-row menu item is hidden. Clearing the data empties the
            // grid and disables adding rows.
            view.AllowEdit = false;
            grid.SelectedIndex = 0;
            Assert.False(control.FindControl<MenuItem>("removeSelectedRow").IsVisible);
            view.SetData(null);
            Assert.Null(grid.ItemsSource);
            Assert.False(control.FindControl<Button>("dataEditorAddRow").IsEnabled);
        }

        [AvaloniaFact]
        public void DataEditor_ApplyRaisesRowUpdatingWithEditedValuesAndCancelRestores()
        {
            var (view, control, _) = DataEditor();
            object[] updated = null;
            bool? isNew = null;
            view.RowUpdating += (columns, values, newRow) => { updated = values; isNew = newRow; return true; };
            var state = control.FindControl<TextBlock>("rowState");
            // Editing a card field marks the row Changed and disables navigation until the edit is
            // applied or cancelled.
            Click(control, "editRowButton");
            var card = control.FindControl<Grid>("dataEditorCardGrid");
            var name = card.Children.OfType<TextBox>().First();
            name.Text = "changed";
            Assert.Equal("Changed", state.Text);
            Assert.False(control.FindControl<Button>("dataEditorNext").IsEnabled);

            // Apply passes every value in column order with the new-row flag false. Because the
            // handler returns true, the grid row then shows the new name.
            Click(control, "dataEditorApplyChanges");
            Assert.Equal(new object[] { 1, "changed", new byte[] { 1, 2 }, 1.5m }, updated);
            Assert.False(isNew);
            var grid = control.FindControl<DataGrid>("dataEditorDataGrid");
            Assert.Equal("changed", Values(grid.SelectedItem)[1]);

            name.Text = "again";
            // Cancel reverts to the last applied text, not the loaded one, and clears the state
            // line.
            Click(control, "dataEditorCancelChanges");
            Assert.Equal("changed", name.Text);
            Assert.Equal(string.Empty, state.Text);
            // Moving away and back rebuilds the card, where the decimal shows as 1.5.
            Click(control, "dataEditorNext");
            Click(control, "dataEditorPrev");
            Assert.Equal("1.5", card.Children.OfType<TextBox>().Last().Text);

            Click(control, "dataEditorAddRow");
            Assert.Equal("New row", state.Text);
            // A new row unlocks the key editor. The NumericUpDown holds decimal 3, yet the values
            // passed on hold int 3 for the int column, and the untouched columns arrive as
            // DBNull.Value.
            var id = card.Children.OfType<NumericUpDown>().Single();
            Assert.True(id.IsEnabled);
            id.Value = 3;
            Click(control, "dataEditorApplyChanges");
            Assert.Equal(new object[] { 3, DBNull.Value, DBNull.Value, DBNull.Value }, updated);
            Assert.True(isNew);
            Assert.Equal(3, Values(grid.SelectedItem)[0]);
        }

        [AvaloniaFact]
        public void DataEditor_DeletesOnlyAfterConfirmationAndReportsHandlerErrors()
        {
            var (view, control, answers) = DataEditor();
            var deleted = new List<object[]>();
            // The handler refuses the row with id 2 by throwing.
            view.RowDeleting += (columns, values) =>
            {
                if (values[0] is 2) throw new InvalidOperationException("refused");
                deleted.Add(values);
            };
            var grid = control.FindControl<DataGrid>("dataEditorDataGrid");
            // Refusing the confirmation deletes nothing.
            answers.Yes = false;
            Click(control, "dataEditorDeleteRow");
            Assert.Empty(deleted);

            answers.Yes = true;
            grid.SelectAll();
            // With both rows selected and the prompt confirmed, row 1 is deleted. The thrown
            // message reaches the error dialog, and row 2 stays in the grid.
            Click(control, "dataEditorDeleteRow");
            Assert.Equal(1, Assert.Single(deleted)[0]);
            Assert.Equal(new[] { "refused" }, answers.Errors);
            Assert.Equal(2, Values(Assert.Single(grid.ItemsSource.Cast<object>()))[0]);
        }

        [AvaloniaFact]
        public void DataEditor_CopiesRowAsCqlValuesAndPastesItAsNewRow()
        {
            var (view, control, _) = DataEditor();
            var pasted = new List<object[]>();
            view.RowUpdating += (columns, values, newRow) => { pasted.Add(values); return newRow; };
            view.SetHasTable(true);
            var grid = control.FindControl<DataGrid>("dataEditorDataGrid");
            grid.SelectAll();
            // Copy with header writes a tab-separated header line and then one line per row. Each
            // value is a CQL literal: text is quoted, blobs are hex and nulls are NULL.
            Click(control, "copyRowWithHeader");
            var clipboard = TopLevel.GetTopLevel(FormBase.gMainWindow).Clipboard;
            Assert.Equal("id\tname\tdata\tprice" + Environment.NewLine + "1\t'a'\t0x0102\t1.5" + Environment.NewLine + "2\tNULL\tNULL\tNULL",
                clipboard.GetTextAsync().Result);

            // Paste parses those lines back as rows. The handler returns its newRow flag, so both
            // pasted rows must arrive as new for the grid to grow from 2 to 4 rows. NULL is read
            // back as DBNull.Value.
            Click(control, "pasteRow");
            Assert.Equal(2, pasted.Count);
            Assert.Equal(new object[] { 2, DBNull.Value, DBNull.Value, DBNull.Value }, pasted[1]);
            Assert.Equal(4, grid.ItemsSource.Cast<object>().Count());
        }

        /// <summary>
        /// Opens an editor through its menu item and expects it as the content of the main tab that
        /// is now selected.
        /// </summary>
        private static T Open<T>(MainForm mainForm, string caption)
        {
            StartTests.Click(StartTests.FindMenuItem(mainForm, caption));
            Avalonia.Threading.Dispatcher.UIThread.RunJobs();
            var tab = (TabItem)mainForm.FindControl<TabControl>("mainTabControl").SelectedItem;
            return Assert.IsAssignableFrom<T>(tab.Content);
        }

        [AvaloniaFact]
        public void CqlEditor_TabsFavouritesExecuteKeysAndLogLinks()
        {
            var (_, mainForm) = TestApp.Start();
            var view = Open<ICQLEditorView>(mainForm, "CQL Editor");
            var form = (Control)view;
            // Text typed before any AddTab goes to the script tab the editor opens with, which is
            // listed first as Script 1.
            mainForm.KeyTextInput("x");
            var events = new List<string>();
            view.ScriptRemoved += id => events.Add("removed " + id);
            view.FavoriteTabOpened += id => events.Add("favorite " + id);
            view.SelectedTextChanged += (text, line) => events.Add("selected " + text);
            view.ExecuteControl.OnClick += _ => events.Add("all");
            view.ExecuteUnderCursorControl.OnClick += _ => events.Add("cursor");
            view.ExecuteSelectedControl.OnClick += _ => events.Add("selection");
            view.AddTab(1, "select 1;\nselect a from t;", "A caption longer than fifteen", false);
            view.AddTab(2, string.Empty, "fav", true);
            var tabs = form.FindControl<TabControl>("tcScripts");
            var pages = tabs.Items.Cast<TabItem>().Select(t => (ScriptEditorFormPageInfo)t.Tag).ToList();
            // A caption longer than fifteen characters is cut to its first 12 characters plus an
            // ellipsis. Only the favourite tab has an icon.
            Assert.Equal(new[] { "Script 1", "A caption lo...", "fav" }, pages.Select(p => p.PageText.Text));
            Assert.Equal(new[] { false, false, true }, pages.Select(p => p.PageIcon != null));
            Assert.Equal("x", pages[0].ScriptEditor.ScriptText);

            view.AddFavorite(7, "saved", "select 7;");
            Click(form, "bFavoriteScripts");
            var favorites = form.FindControl<ContextMenu>("favoriteScriptsMenu");
            // Choosing the single favourite raises FavoriteTabOpened with its id, 7.
            Click(Assert.Single(favorites.Items.OfType<MenuItem>()));
            favorites.Close();
            // The close button only raises ScriptRemoved. The tab stays until RemoveTab is called,
            // which leaves two tabs.
            Click(pages[2].PageCloseButton);
            view.RemoveTab(2);
            Assert.Equal(2, tabs.ItemCount);

            view.SetActiveTabId(1);
            Avalonia.Threading.Dispatcher.UIThread.RunJobs();
            var editor = pages[1].ScriptEditor.FindControl<AvaloniaEdit.TextEditor>("textEditor");
            // Offset 10 is the start of the second line, because 'select 1;' plus the newline is
            // 10 characters, so the selection is the word select. F5, F6 and F9 then run all,
            // under cursor and selection.
            editor.Select(10, 6);
            editor.TextArea.Focus();
            foreach (var key in new[] { Key.F5, Key.F6, Key.F9 })
                mainForm.KeyPress(key, RawInputModifiers.None, PhysicalKey.None, null);
            Assert.Equal(new[] { "favorite 7", "removed 2", "selected ", "selected select", "all", "cursor", "selection" },
                events);
            // Typing replaces the selection, so the second line becomes "s a from t;".
            mainForm.KeyTextInput("s");
            Assert.Equal("select 1;\ns a from t;", pages[1].ScriptEditor.ScriptText);

            view.ExecuteStarted(string.Empty);
            Assert.True(form.FindControl<Panel>("statusPanel").IsVisible);
            view.SetExecuteTime(TimeSpan.FromSeconds(1.5));
            // The time uses the current culture's N1 format, so the expected text is built the
            // same way.
            Assert.Equal($"Execution time: {1.5:N1}s", form.FindControl<TextBlock>("lExecTime").Text);
            view.DataEditor.SetData(DataSet());
            view.ExecuteCompleted();
            var results = form.FindControl<Panel>("resultPanel").Children.OfType<TabControl>().Single();
            // After completion with data, the second result tab is shown and selected.
            Assert.True(((TabItem)results.Items[1]).IsVisible && results.SelectedIndex == 1);
            var log = form.FindControl<Panel>("resultPanel").GetLogicalDescendants().OfType<LogViewControl>().First();
            // The log control's hyperlink handler sits in a non-public field named like the event.
            // It is read by reflection and invoked as a link click would invoke it.
            var linkClicked = (LogViewControlHyperlinkClickHandler)typeof(LogViewControl)
                .GetField(nameof(LogViewControl.OnHyperlinkClicked), BindingFlags.Instance | BindingFlags.NonPublic).GetValue(log);
            linkClicked(log, "Line 2:8:");
            Assert.Equal((1, 7), (pages[1].ScriptEditor.CursorLineIndex, pages[1].ScriptEditor.CursorColIndex));

            // These last calls carry no assertions and only have to complete without throwing.
            view.ShowExecuteFromFileTab(3);
            view.SetActiveTabId(3);
            view.ExecuteStarted(string.Empty);
            view.SetErrorLine("failed", 0);
            view.ExecuteCompleted();
        }

        [AvaloniaFact]
        public void CqlEditor_ShowsTableAndUdtNamesInTheirColours()
        {
            var (_, mainForm) = TestApp.Start();
            var view = Open<ICQLEditorView>(mainForm, "CQL Editor");
            // In "select addr from Users;", offset 8 falls in addr, offset 12 in from and offset
            // 18 in Users. The table name is registered in lowercase, so Users matches regardless
            // of case. Table and UDT names share the expected RGB colour, while the keyword's
            // colour differs.
            view.AddTab(1, "select addr from Users;", "t", false);
            view.SetTableNames(new[] { "users" });
            view.SetUdtNames(new[] { "addr" });
            Avalonia.Threading.Dispatcher.UIThread.RunJobs();
            var page = ((Control)view).FindControl<TabControl>("tcScripts").Items.Cast<TabItem>()
                .Select(t => (ScriptEditorFormPageInfo)t.Tag).Last();
            var textView = page.ScriptEditor.FindControl<AvaloniaEdit.TextEditor>("textEditor").TextArea.TextView;
            var line = textView.GetOrConstructVisualLine(textView.Document.GetLineByNumber(1));
            string BrushAt(int offset) => line.Elements.First(e => e.RelativeTextOffset <= offset && offset < e.RelativeTextOffset + e.DocumentLength)
                .TextRunProperties.ForegroundBrush.ToString();
            Assert.Equal(Avalonia.Media.Color.FromRgb(70, 130, 180).ToString(), BrushAt(18));
            Assert.Equal(BrushAt(18), BrushAt(8));
            Assert.NotEqual(BrushAt(18), BrushAt(12));
        }

        [AvaloniaFact]
        public void EditorsMenu_OpensEachEditorAsTabThatCloses()
        {
            var (_, mainForm) = TestApp.Start();
            var roots = mainForm.FindControl<Menu>("mainMenu").Items.OfType<MenuItem>().Select(i => i.Header).ToList();
            // Editors must come before Help, and the toolbar must have a button whose tooltip is
            // CQL Editor.
            Assert.True(roots.IndexOf("Editors") >= 0 && roots.IndexOf("Editors") < roots.IndexOf("Help"));
            Assert.Contains(mainForm.FindControl<StackPanel>("toolbarPanel").Children.OfType<Button>(),
                b => ToolTip.GetTip(b) as string == "CQL Editor");
            var tabs = mainForm.FindControl<TabControl>("mainTabControl");
            int before = tabs.ItemCount;
            Open<ICQLEditorView>(mainForm, "CQL Editor");
            Open<IUdfEditorView>(mainForm, "UDF Editor");
            Open<IAggregateEditorView>(mainForm, "Aggregate Editor");
            Open<IUserTypeEditorView>(mainForm, "User Type Editor");
            Open<IViewEditorView>(mainForm, "View Editor");
            // Five editors add five tabs, and CloseAllWindow closes every tab, including any tab
            // open before.
            Assert.Equal(before + 5, tabs.ItemCount);
            mainForm.CloseAllWindow.Click();
            Assert.Equal(0, tabs.ItemCount);
        }

        [AvaloniaFact]
        public void UserTypeEditor_AddsChangesAndRemovesFieldsAndReportsOnlyUserSelection()
        {
            var (_, mainForm) = TestApp.Start();
            var view = Open<IUserTypeEditorView>(mainForm, "User Type Editor");
            var selected = new List<string>();
            // Setting Fields and calling AddField, ChangeField and SetSelectedField raise no
            // selection event. ChangeField replaces field a in place, so it stays before b.
            view.OnSelectedFieldChanged += name => selected.Add(name);
            view.Fields = new[] { new UserTypeEditorViewField("a", "int") };
            view.AddField(new UserTypeEditorViewField("b", "text"));
            view.ChangeField(new UserTypeEditorViewField("c", "blob"), "a");
            view.SetSelectedField("b");
            Assert.Empty(selected);
            var grid = ((Control)view).FindControl<DataGrid>("columnsGrid");
            Assert.Equal(new[] { "c blob", "b text" }, view.Fields.Select(f => f.Name + " " + f.DataType));
            // Only selection changes made in the grid are reported, and clearing the selection
            // reports null.
            grid.SelectedIndex = 0;
            grid.SelectedItem = null;
            Assert.Equal(new[] { "c", null }, selected);
            view.RemoveField("c");
            Assert.Equal("b", Assert.Single(view.Fields).Name);
        }

        [AvaloniaFact]
        public void ViewEditor_DataTabShowsWaitThenDataEditorOrError()
        {
            var (_, mainForm) = TestApp.Start();
            var view = Open<IViewEditorView>(mainForm, "View Editor");
            var panel = ((Control)view).FindControl<Panel>("dataEditorPanel");
            int aborts = 0;
            view.AbortDataLoadingControl.OnClick += _ => aborts++;
            // Loading shows a lone WaitControl whose abort button raises the view's abort click.
            // An empty message from EndLoadData shows the data editor, and any other message shows
            // an ErrorControl with that text.
            view.StartLoadData();
            Click(Assert.IsType<WaitControl>(Assert.Single(panel.Children)).AbortButton);
            Assert.Equal(1, aborts);
            view.EndLoadData(string.Empty);
            Assert.Same(view.DataEditor, Assert.Single(panel.Children));
            view.EndLoadData("timed out");
            Assert.Equal("timed out", Assert.IsType<ErrorControl>(Assert.Single(panel.Children)).Message);
        }
    }
}
