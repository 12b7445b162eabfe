/*
 * Exercises the shared controls and dialogs one at a time: file and list controls, the log and CQL
 * editors with their menus and code completion, confirmation, error, input and progress dialogs,
 * and the view-control wrappers. Controls that need layout, focus, pointer input or a clipboard
 * are hosted in a small window from Show. Dialogs are opened through the container from
 * TestApp.Start and found as the newest child of the main form's topGrid through Top and Open.
 * Clicks are simulated by raising the routed Click events directly on the controls.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using AvaloniaEdit;
using AvaloniaEdit.CodeCompletion;
using AvaloniaEdit.Rendering;
using ALRATO.MVP.ProcessModel.Model;
using ALRATO.MVP.ProcessModel.Presenter;
using ALRATO.MVP.ProcessModel.View;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVPCommon.ScriptEditor;
using ALRATO.Views.AvaloniaUI;
using ALRATO.Views.AvaloniaUI.Dialogs;
using Cassandra.AvaloniaUI;
using Xunit;

namespace UITests
{
    public class SharedControlsTests
    {
        static void Click(Button button) => button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

        /// <summary>
        /// Looks a menu item up by name inside the owner and raises its Click event, so a
        /// context-menu entry runs without the menu being opened.
        /// </summary>
        static void Click(Control owner, string menuItem) =>
            owner.FindControl<MenuItem>(menuItem).RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));

        /// <summary>
        /// Hosts the control in a shown 600 by 300 window so it gets laid out and can take focus,
        /// pointer input and clipboard access.
        /// </summary>
        static Window Show(Control control)
        {
            var window = new Window { Width = 600, Height = 300, Content = control };
            window.Show();
            return window;
        }

        // The newest dialog shown over the main window.
        static Control Top(MainForm mainForm) => mainForm.FindControl<Grid>("topGrid").Children.Last();

        /// <summary>
        /// Single throws unless exactly one control of type T in the top dialog matches. A null
        /// name matches every control of that type, so it is used only where the dialog holds one
        /// such control.
        /// </summary>
        static T Open<T>(MainForm mainForm, string name = null) where T : Control =>
            Top(mainForm).GetLogicalDescendants().OfType<T>().Single(c => name == null || c.Name == name);

        static void Press(MainForm mainForm, string name) => Click(Open<Button>(mainForm, name));

        [AvaloniaFact]
        public void XamlBackedAndFileControls_LoadAndSaveFileKeepsItsXamlFilter()
        {
            TestApp.Start();
            // Only constructs each control, so the test fails here if any constructor throws.
            _ = new Control[] { new NumericBox(), new ErrorControl(), new WaitControl(), new WizardHeaderPanel(), new SSHTunnelOptionsControl(), new OpenDirectoryControl(), new ConfirmationDialogForm(), new ErrorDialogForm() };
            var script = new ScriptFromFileControl();
            Assert.NotNull(script.SaveLogToFileHint);
            var save = script.FindControl<SaveFileControl>("logFileBox");
            // Entry 2 of the parsed save filter is the log file type, and its first extension is
            // log.
            Assert.Equal("log", FileDialogHelper.FileDialogFilterFromString(save.Filter)[2].Extensions[0]);
            string seen = null, bound = null;
            // Setting the log file name text reaches both the SubscribeTextChanged callback and
            // the FileNameProperty change notification.
            save.SubscribeTextChanged(value => seen = value);
            save.PropertyChanged += (_, e) => bound = e.Property == SaveFileControl.FileNameProperty ? (string)e.NewValue : bound;
            script.LogFileName.Text = "out.log";
            Assert.Equal("out.log", seen);
            Assert.Equal("out.log", bound);
        }

        /// <summary>
        /// The list items' type is not referenced here, so Caption is read by reflection. An item
        /// without that property makes GetProperty return null and the call throws.
        /// </summary>
        static string[] Captions(DualList list, string name) =>
            list.FindControl<ListBox>(name).Items.Select(i => (string)i.GetType().GetProperty("Caption").GetValue(i)).ToArray();

        [AvaloniaFact]
        public void DualList_MovesItemsBothWaysKeepingTheirOrder()
        {
            var list = new DualList();
            foreach (string caption in new[] { "a", "b", "c" })
                list.AddItemToLeft(caption);
            // Items keep their original order on either side, whatever order they move in: after
            // moving c and then a, the right list still shows a before c.
            list.MoveToRight("c");
            list.MoveToRight("a");
            Assert.Equal(new[] { "a", "c" }, Captions(list, "rightList"));
            // With b the only item left, selectOne moves it over, and it lands between a and c.
            Click(list.FindControl<Button>("selectOne"));
            Assert.Equal(new[] { "a", "b", "c" }, Captions(list, "rightList"));
            list.MoveToLeft("b");
            // unselectAll moves every item back, and the left list reads a, b, c again.
            Click(list.FindControl<Button>("unselectAll"));
            Assert.Equal(new[] { "a", "b", "c" }, Captions(list, "leftList"));
            Assert.Empty(Captions(list, "rightList"));
        }

        [AvaloniaFact]
        public void LogView_ColoursErrorsRaisesHyperlinkClicksAndItsMenuWorks()
        {
            var log = new LogViewControl();
            var window = Show(log);
            var editor = log.FindControl<TextEditor>("textEditor");
            Assert.Equal("Log", editor.SyntaxHighlighting.Name);
            log.AddHyperlinkPattern(@"line \d+ failed");
            log.AppendText("see line 12 failed\n");
            log.AppendError("boom");
            var textView = editor.TextArea.TextView;
            // Layout has to run before visual lines can be built and positions measured.
            window.UpdateLayout();
            var errorRun = textView.GetOrConstructVisualLine(editor.Document.GetLineByNumber(2)).Elements[0];
            Assert.Equal(Colors.Red, ((ISolidColorBrush)errorRun.TextRunProperties.ForegroundBrush).Color);
            string clicked = null;
            log.OnHyperlinkClicked += (_, link) => clicked = link;
            // GetVisualPosition gives document coordinates, so the scroll offset is subtracted and
            // the point is translated to window coordinates for the pointer. Column 7 is the n of
            // line, inside the link that starts at column 5 after "see ".
            var point = textView.GetVisualPosition(new TextViewPosition(1, 7), VisualYPosition.LineMiddle) - textView.ScrollOffset;
            window.MouseDown(textView.TranslatePoint(point, window).Value, MouseButton.Left);
            Assert.Equal("line 12 failed", clicked);
            // The error colouring splits the link, and its "failed" part opens the same link.
            clicked = null;
            // The first press is released before the second one. Column 17 is the e of failed.
            window.MouseUp(textView.TranslatePoint(point, window).Value, MouseButton.Left);
            point = textView.GetVisualPosition(new TextViewPosition(1, 17), VisualYPosition.LineMiddle) - textView.ScrollOffset;
            window.MouseDown(textView.TranslatePoint(point, window).Value, MouseButton.Left);
            Assert.Equal("line 12 failed", clicked);
            // After LogText is replaced, Select all and Copy from the menu put exactly new on the
            // clipboard.
            log.LogText = "new";
            Click(log, "miSelectAll");
            Click(log, "miCopy");
            Assert.Equal("new", window.Clipboard.GetTextAsync().Result);
            Click(log, "miFind");
            Assert.True(editor.SearchPanel.IsOpened);
        }

        [AvaloniaFact]
        public void CqlEditor_LoadsHighlightingAndItsMenuEditsChangeTheText()
        {
            var cql = new CqlEditorControl { CommentPrefix = "--", ScriptText = "select a\nfrom t" };
            Show(cql);
            Assert.Equal("CQL", cql.FindControl<TextEditor>("textEditor").SyntaxHighlighting.Name);
            cql.FindControl<TextEditor>("textEditor").TextArea.Focus();
            // Each edit command works on the selection, so the whole text is selected again before
            // every menu item.
            void Apply(params string[] items)
            {
                foreach (string item in items)
                {
                    cql.SelectAll();
                    Click(cql, item);
                }
            }
            // Traced: uppercasing gives SELECT A and FROM T, commenting adds the -- prefix to each
            // line, and indenting puts four spaces before each, giving the expected text.
            Apply("miMakeUppercase", "miCommentSelection", "miIncreaseIndent");
            Assert.Equal("    --SELECT A\n    --FROM T", cql.ScriptText);
            // The inverse commands, applied in reverse order, bring back the exact original text,
            // which is checked after the custom items are added.
            Apply("miDecreaseIndent", "miUncommentSelection", "miMakeLowercase");
            cql.AddCustomMenuItem("Save", new SimpleCommand(() => { }), null, null, true);
            // Run, added after Save, is listed first, and the entry at index 2 is a separator
            // after the two custom items.
            cql.AddCustomMenuItem("Run", new SimpleCommand(() => { }), new KeyGesture(Key.F5));
            var items = cql.FindControl<ContextMenu>("editorContextMenu").Items;
            Assert.Equal(new object[] { "Run", "Save" }, items.OfType<MenuItem>().Take(2).Select(i => i.Header));
            Assert.IsType<Separator>(items[2]);
            Assert.Equal("select a\nfrom t", cql.ScriptText);
            // The error line is set, the text is changed, queued jobs run and a render tick is
            // forced, and none of these steps may throw.
            cql.SetErrorLine("failed", 1);
            cql.ScriptText = "select a";
            Dispatcher.UIThread.RunJobs();
            AvaloniaHeadlessPlatform.ForceRenderTimerTick();
        }

        [AvaloniaFact]
        public void SelectAllMenus_SelectTheWholeTextWhileAnotherControlHasTheFocus()
        {
            var cql = new CqlEditorControl { ScriptText = "select a\nfrom t" };
            var log = new LogViewControl { LogText = "line" };
            var other = new TextBox();
            Show(new StackPanel { Children = { other, cql, log } });
            // The other TextBox holds the focus, yet Select all still selects each editor's whole
            // text: 15 characters for select a, newline and from t, and 4 for line.
            other.Focus();
            Click(cql, "miSelectAll");
            Click(log, "miSelectAll");
            Assert.Equal(15, cql.FindControl<TextEditor>("textEditor").SelectionLength);
            Assert.Equal(4, log.FindControl<TextEditor>("textEditor").SelectionLength);
        }

        [AvaloniaFact]
        public void CqlEditor_CompletionOpensOnCtrlSpaceAndTypingAndInsertsTheChosenItem()
        {
            var cql = new CqlEditorControl();
            var window = Show(cql);
            cql.FindControl<TextEditor>("textEditor").TextArea.Focus();
            window.KeyTextInput("s");
            cql.ScriptText = "";
            // The request handler offers two items and covers the text from 0 to the cursor. The
            // insert handler then replaces that span with the chosen text plus a space.
            cql.OnCompletionRequest += (ScriptEditorControlBase _, out int start, out int length, out System.Collections.Generic.ICollection<CompletionItem> items) =>
            {
                (start, length) = (0, cql.CursorIndex);
                items = new[] { new CompletionItem("keyword", "select"), new CompletionItem("table", "users") };
            };
            cql.OnCompletionInsert += (ScriptEditorControlBase _, string text, int cursor, out int start, out int length, out string insertion) =>
                (start, length, insertion) = (0, cursor, text + " ");
            // Ctrl+Space is pressed, its space text is input and the key is released, which opens
            // the completion window.
            window.KeyPress(Key.Space, RawInputModifiers.Control, PhysicalKey.Space, " ");
            window.KeyTextInput(" ");
            window.KeyRelease(Key.Space, RawInputModifiers.Control, PhysicalKey.Space, " ");
            // The open completion window is a popup outside the window's trees.
            var list = ((CompletionWindow)typeof(ScriptEditorControlBase).GetField("mCompletionWindow", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cql)).CompletionList;
            // Each item is drawn in its kind's colour: keyword in Blue, table in SteelBlue.
            Assert.Equal(new[] { "select/Blue", "users/SteelBlue" }, list.GetVisualDescendants().OfType<TextBlock>().Select(t => t.Text + "/" + t.Foreground));
            // Typing u picks users, and Enter replaces the text from 0 to the cursor, which is
            // just u, with users and a trailing space.
            window.KeyTextInput("u");
            window.KeyPress(Key.Enter, RawInputModifiers.None, PhysicalKey.Enter, "\r");
            Assert.Equal("users ", cql.ScriptText);
            cql.ScriptText = "select users";
            // Offset 7 is the u after "select "; the run of word characters from there is users, 5
            // long.
            Assert.Equal(5, cql.FindControl<TextEditor>("textEditor").GetFragmentAfter(7, @"\w").Length);
        }

        /// <summary>
        /// A concrete DialogFormBase with nothing added, so only the base class's closing rules are
        /// tested.
        /// </summary>
        private class ClosingDialog : DialogFormBase { }

        [AvaloniaFact]
        public void DialogForm_ClosedByTheUserAsksItsHandler_CloseViewDoesNot()
        {
            var dialog = new ClosingDialog();
            int asked = 0;
            // The handler counts its calls and refuses every close, so Close leaves the dialog
            // visible. CloseView closes it without asking, which keeps the count at 1.
            dialog.OnClosePressed += (out bool ok) => { asked++; ok = false; };
            dialog.Show();
            dialog.Close();
            Assert.True(dialog.IsVisible);
            dialog.CloseView();
            Assert.False(dialog.IsVisible);
            Assert.Equal(1, asked);
        }

        [AvaloniaFact]
        public async Task Dialogs_ReturnTheAnswerRefuseEmptyInputAndShowTheStackTrace()
        {
            var (container, mainForm) = TestApp.Start();
            var confirm = container.Resolve<IConfirmationDialogView>();
            // The message is shown in the dialog's only TextBox, and the awaited task yields the
            // pressed button.
            var answer = confirm.ShowYesNoCancelDialogAsync("Drop?");
            Assert.Equal("Drop?", Open<TextBox>(mainForm).Text);
            Press(mainForm, "noButton");
            Assert.Equal(ConfirmationDialogViewResult.No, await answer);
            var yes = confirm.ShowYesNoDialogAsync("Drop?");
            // The yes/no variant hides the cancel button.
            Assert.False(Open<Button>(mainForm, "cancelButton").IsVisible);
            Press(mainForm, "yesButton");
            Assert.True(await yes);
            // The synchronous call returns only once a button is pressed, so the cancel press is
            // queued on the UI dispatcher beforehand and runs while the call waits.
            Dispatcher.UIThread.Post(() => Press(mainForm, "cancelButton"));
            Assert.Equal(ConfirmationDialogViewResult.Cancel, confirm.ShowYesNoCancelDialog("Drop?"));

            var error = container.Resolve<IErrorDialogView>().ShowErrorAsync("Failed", "at X");
            // The error text is the message, a newline and the stack trace after a "Stack trace: "
            // label.
            Assert.Equal("Failed" + Environment.NewLine + "Stack trace: at X", Open<TextBox>(mainForm).Text);
            Press(mainForm, "closeButton");
            await error;

            var input = container.Resolve<IInputDialogView>();
            // A default of only a space leaves Ok disabled until real text is entered. With the
            // fourth argument true, an empty default still enables Ok, and Cancel yields null.
            var text = input.ShowAsync("Rename", "Name", " ");
            Assert.False(Open<Button>(mainForm, "buttonOk").IsEnabled);
            Open<TextBox>(mainForm).Text = "users";
            Press(mainForm, "buttonOk");
            Assert.Equal("users", await text);
            text = input.ShowAsync("Rename", "Name", "", true);
            Assert.True(Open<Button>(mainForm, "buttonOk").IsEnabled);
            Press(mainForm, "buttonCancel");
            Assert.Null(await text);
        }

        [AvaloniaFact]
        public async Task ProgressRun_ShowsWorkerMessagesKeepsErrorsStopsAndClosesOnSuccess()
        {
            var (container, mainForm) = TestApp.Start();
            // Builds a model and a progress view from the container, wires them with a presenter
            // that is not kept, and starts the action. The started task comes back through run.
            ProgressForm Run(ProgressAction action, bool closeOnSuccess, out Task run)
            {
                var model = new ProgressModel { CloseOnSuccess = closeOnSuccess };
                var view = (ProgressForm)container.Resolve<IProgressView>();
                new ProgressPresenter(model, view);
                run = model.Start(action);
                return view;
            }
            var view = Run(manager => manager.SetStatusMessage("step 1", false), true, out Task run);
            await run;
            // Each status message is appended to the log box with a newline. On success with
            // CloseOnSuccess the dialog is removed, so the top of topGrid is no longer a Border
            // wrapper.
            Assert.Equal("step 1\n", view.FindControl<TextBox>("edMessages").Text);
            Assert.IsNotType<Border>(Top(mainForm));

            view = Run(_ => throw new InvalidOperationException("bad row"), true, out run);
            var stop = view.FindControl<Button>("buStop");
            // The failure reaches the view asynchronously, so the test polls until the stop button
            // reads Close. The dialog then stays open with the error message despite
            // CloseOnSuccess.
            while ((string)stop.Content != "Close")
                await Task.Delay(10);
            Assert.Equal("bad row\n", view.FindControl<TextBox>("edMessages").Text);
            Assert.Same(view, Open<ProgressForm>(mainForm));
            Click(stop);
            await run;

            // This action runs until the manager reports Stopping. Pressing Stop disables the
            // button, the run ends, and the dialog is gone even though CloseOnSuccess is false.
            view = Run(manager => { while (!manager.Stopping) Thread.Sleep(10); }, false, out run);
            stop = view.FindControl<Button>("buStop");
            Assert.Equal("Stop", stop.Content);
            Click(stop);
            Assert.False(stop.IsEnabled);
            await run;
            Assert.IsNotType<Border>(Top(mainForm));
        }

        [AvaloniaFact]
        public void CommandViewerAndRegistrationDialog_ShowCopyAndClose()
        {
            var (container, mainForm) = TestApp.Start();
            var viewer = container.Resolve<IShowCommandView>();
            viewer.SetCommandText("select * from users");
            // The command text is shown in a read-only CQL editor inside the viewer, and the copy
            // button puts it on the clipboard unchanged.
            var editor = ((Control)viewer).GetLogicalDescendants().OfType<CqlEditorControl>().Single();
            Assert.True(editor.ReadOnly);
            Click(((Control)viewer).FindControl<Button>("copyToClipboardButton"));
            Assert.Equal("select * from users", mainForm.Clipboard.GetTextAsync().Result);

            // The last top-level menu has Enter Registration Code right after About. Cancelling
            // the registration form leaves no dialog wrapper on top of topGrid.
            var help = mainForm.FindControl<Menu>("mainMenu").Items.OfType<MenuItem>().Last().Items.OfType<MenuItem>().ToList();
            Assert.Equal("Enter Registration Code", help[help.FindIndex(i => (string)i.Header == "About") + 1].Header);
            StartTests.Click(StartTests.FindMenuItem(mainForm, "Enter Registration Code"));
            Open<EnterLicenseCodeForm>(mainForm).Cancel.Click();
            Assert.IsNotType<Border>(Top(mainForm));
        }

        [AvaloniaFact]
        public void TrialScreen_ShowsDaysLeftOnItsBarAndHidesItWithNoTrial()
        {
            var (container, _) = TestApp.Start();
            var form = container.Resolve<UnregisteredCopyForm>();
            IUnregisteredCopyView view = form;
            var bar = form.FindControl<ProgressBar>("progressBar");
            // With a 30-day trial and 12 days left, the bar's maximum is 30 and its value 18, the
            // days already used. A zero-day trial hides the bar.
            view.SetTrialDays(30, 12);
            Assert.Equal("12 day(s) left", form.FindControl<TextBlock>("daysLeft").Text);
            Assert.Equal((30.0, 18.0, true), (bar.Maximum, bar.Value, bar.IsVisible));
            view.SetTrialDays(0, 0);
            Assert.False(bar.IsVisible);
        }

        [AvaloniaFact]
        public void ViewControls_FollowTheirControlsAndBeforeClickCancels()
        {
            var (container, _) = TestApp.Start();
            var factory = container.Resolve<IViewControlFactory>();
            var button = new Button();
            var click = factory.Create(button);
            int clicks = 0;
            click.OnClick += _ => clicks++;
            Click(button);
            // A BeforeClick handler that sets cancel keeps the click from reaching OnClick, so
            // only the first of the two clicks is counted.
            click.BeforeClick += (IButtonViewControl _, ref bool cancel) => cancel = true;
            Click(button);
            Assert.Equal(1, clicks);
            var menu = factory.Create(new MenuItem());
            menu.Enabled = false;

            // A new ColorBox reads as Color.Empty, and Empty round-trips. Red is compared by ARGB
            // because System.Drawing.Color equality also compares whether a colour is a named one.
            var color = factory.Create(new ColorBox());
            Assert.Equal(System.Drawing.Color.Empty, color.Value);
            color.Value = System.Drawing.Color.Red;
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), color.Value.ToArgb());
            color.Value = System.Drawing.Color.Empty;
            Assert.Equal(System.Drawing.Color.Empty, color.Value);

            var grid = new Grid();
            // Each entry is bound to a view control. The disabled menu control hides Edit while
            // Add stays visible, and SeparatorAfter puts a Separator after Edit at index 2.
            grid.CreateContextMenu(new[] { new ContextMenuItem { Caption = "Add", Command = click }, new ContextMenuItem { Caption = "Edit", Command = menu, SeparatorAfter = true } });
            Show(grid);
            grid.ContextMenu.Open(grid);
            Assert.Equal(new[] { true, false }, grid.ContextMenu.Items.OfType<MenuItem>().Select(i => i.IsVisible));
            Assert.IsType<Separator>(grid.ContextMenu.Items[2]);
        }
    }
}
