using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.VisualTree;
using AvaloniaEdit;
using AvaloniaEdit.CodeCompletion;
using AvaloniaEdit.Rendering;
using Avalonia.Headless.XUnit;
using ALRATO.MVP.Views;
using ALRATO.MVPCommon.ScriptEditor;
using ALRATO.Views.AvaloniaUI;
using Cassandra.AvaloniaUI;
using Xunit;

namespace UITests
{
    public class SharedControlsTests
    {
        [AvaloniaFact]
        public void XamlBackedControls_LoadWithTheirNamedParts()
        {
            TestApp.Start();
            Assert.NotNull(new NumericBox());
            Assert.NotNull(new ErrorControl().MessageLabel);
            Assert.NotNull(new WaitControl().AbortButton);
            Assert.NotNull(new WizardHeaderPanel());
            Assert.NotNull(new SSHTunnelOptionsControl());
            var script = new ScriptFromFileControl();
            Assert.NotNull(script.SaveLogToFileHint);
            Assert.NotNull(script.LogFileName);
            Assert.NotNull(new OpenDirectoryControl().Editor);
        }

        [AvaloniaFact]
        public void FileControls_RaiseTextChangedAndKeepTheFilterFromXaml()
        {
            TestApp.Start();
            var save = new ScriptFromFileControl().FindControl<SaveFileControl>("logFileBox");
            Assert.StartsWith("All Files (*.*)|*.*|Text Files", save.Filter);
            string seen = null;
            save.SubscribeTextChanged(value => seen = value);
            save.FileName = "out.log";
            Assert.Equal("out.log", seen);
            save.IsReadOnly = true;
            Assert.True(save.Editor.IsReadOnly);
            var open = new OpenFileControl();
            open.SubscribeTextChanged(value => seen = value);
            open.FileName = "in.cql";
            Assert.Equal("in.cql", seen);
            Assert.Equal("log", FileDialogHelper.FileDialogFilterFromString(save.Filter)[2].Extensions[0]);
        }

        static string[] Captions(DualList list, string name) =>
            list.FindControl<ListBox>(name).Items.Cast<object>().Select(i => (string)i.GetType().GetProperty("Caption").GetValue(i)).ToArray();

        [AvaloniaFact]
        public void DualList_MovesItemsBothWaysKeepingTheirOrder()
        {
            var list = new DualList();
            foreach (string caption in new[] { "a", "b", "c" })
                list.AddItemToLeft(caption);
            var selected = new System.Collections.Generic.List<string>();
            list.OnItemSelected += caption => selected.Add(caption);
            list.MoveToRight("c");
            list.MoveToRight("a");
            Assert.Equal(new[] { "a", "c" }, Captions(list, "rightList"));
            Assert.Equal(new[] { "c", "a" }, selected);
            Click(list.FindControl<Button>("selectOne"));
            Assert.Equal(new[] { "a", "b", "c" }, Captions(list, "rightList"));
            Assert.False(list.FindControl<Button>("selectAll").IsEnabled);
            list.MoveToLeft("b");
            Click(list.FindControl<Button>("unselectAll"));
            Assert.Equal(new[] { "a", "b", "c" }, Captions(list, "leftList"));
            Assert.Empty(Captions(list, "rightList"));
        }

        static void Click(Button button) => button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

        static (Window, LogViewControl) ShowLog()
        {
            var log = new LogViewControl();
            var window = new Window { Width = 600, Height = 300, Content = log };
            window.Show();
            return (window, log);
        }

        [AvaloniaFact]
        public void LogView_ColoursAppendedErrorsAndRaisesHyperlinkClicks()
        {
            var (window, log) = ShowLog();
            var editor = log.FindControl<TextEditor>("textEditor");
            Assert.Equal("Log", editor.SyntaxHighlighting.Name);
            log.AddHyperlinkPattern(@"line \d+");
            log.AppendText("see line 12\n");
            log.AppendError("boom");
            Assert.Equal("see line 12\nboom", log.LogText);
            var textView = editor.TextArea.TextView;
            window.UpdateLayout();
            textView.EnsureVisualLines();
            var errorRun = textView.GetOrConstructVisualLine(editor.Document.GetLineByNumber(2)).Elements[0];
            Assert.Equal(Colors.Red, ((ISolidColorBrush)errorRun.TextRunProperties.ForegroundBrush).Color);
            string clicked = null;
            log.OnHyperlinkClicked += (_, link) => clicked = link;
            var point = textView.GetVisualPosition(new TextViewPosition(1, 7), VisualYPosition.LineMiddle) - textView.ScrollOffset;
            var inWindow = textView.TranslatePoint(point, window).Value;
            window.MouseDown(inWindow, MouseButton.Left);
            window.MouseUp(inWindow, MouseButton.Left);
            Assert.Equal("line 12", clicked);
            log.LogText = "new";
            Click(log, "miSelectAll");
            Click(log, "miCopy");
            Assert.Equal("new", window.Clipboard.GetTextAsync().Result);
            Click(log, "miFind");
            Assert.True(editor.SearchPanel.IsOpened);
        }

        static void Click(Control owner, string menuItem) =>
            owner.FindControl<MenuItem>(menuItem).RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));

        [AvaloniaFact]
        public void CqlEditor_LoadsHighlightingAndItsMenuEditsChangeTheText()
        {
            var cql = new CqlEditorControl { CommentPrefix = "--" };
            new Window { Content = cql }.Show();
            cql.FindControl<TextEditor>("textEditor").TextArea.Focus();
            Assert.Equal("CQL", cql.FindControl<TextEditor>("textEditor").SyntaxHighlighting.Name);
            cql.ScriptText = "select a\nfrom t";
            foreach (string item in new[] { "miMakeUppercase", "miCommentSelection", "miIncreaseIndent" })
            {
                cql.SelectAll();
                Click(cql, item);
            }
            Assert.Equal("    --SELECT A\n    --FROM T", cql.ScriptText);
            foreach (string item in new[] { "miDecreaseIndent", "miUncommentSelection", "miMakeLowercase" })
            {
                cql.SelectAll();
                Click(cql, item);
            }
            Assert.Equal("select a\nfrom t", cql.ScriptText);
        }

        [AvaloniaFact]
        public void CqlEditor_CompletionOpensOnTypingAndInsertsTheChosenItem()
        {
            var cql = new CqlEditorControl();
            var window = new Window { Width = 600, Height = 300, Content = cql };
            window.Show();
            cql.OnCompletionRequest += (ScriptEditorControlBase _, out int start, out int length, out System.Collections.Generic.ICollection<CompletionItem> items) =>
            {
                start = 0;
                length = cql.CursorIndex;
                items = new[] { new CompletionItem("keyword", "select"), new CompletionItem("table", "users") };
            };
            cql.OnCompletionInsert += (ScriptEditorControlBase _, string text, int cursor, out int start, out int length, out string insertion) =>
            {
                start = 0;
                length = cursor;
                insertion = text + " ";
            };
            var editor = cql.FindControl<TextEditor>("textEditor");
            editor.TextArea.Focus();
            window.KeyPress(Key.Space, RawInputModifiers.Control, PhysicalKey.Space, " ");
            window.KeyTextInput(" ");
            window.KeyRelease(Key.Space, RawInputModifiers.Control, PhysicalKey.Space, " ");
            // The open completion window is a popup outside the window's trees.
            var list = ((CompletionWindow)typeof(ScriptEditorControlBase).GetField("mCompletionWindow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cql)).CompletionList;
            Assert.Equal(new[] { "select/Blue", "users/SteelBlue" }, list.GetVisualDescendants().OfType<TextBlock>().Select(t => t.Text + "/" + t.Foreground));
            Assert.Equal("", cql.ScriptText);
            window.KeyTextInput("u");
            window.KeyPress(Key.Enter, RawInputModifiers.None, PhysicalKey.Enter, "\r");
            Assert.Equal("users ", cql.ScriptText);
        }
    }
}
