/*
 * Wraps an AvaloniaEdit text editor as a script editing control that raises its own events for
 * text, selection, caret, completion requests and completion insertion, and draws error-line
 * backgrounds through one shared renderer. The constructor loads the XAML, looks up the editor and
 * context-menu items by name and wires the editor's events, so each field lookup must match a
 * named element in the markup. Context-menu items take their enabled state from the editor's
 * command state, both when the menu opens and when one of the registered key gestures fires.
 * Completion is driven by the host: typed letters, Ctrl+Space or a fixed marker text ask it for
 * items through OnCompletionRequest, and a chosen item asks it through OnCompletionInsert for the
 * text and the range to replace.
 */
namespace ALRATO.Views.AvaloniaUI
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Input;
	using AvaloniaEdit;
	using AvaloniaEdit.CodeCompletion;
	using AvaloniaEdit.Document;
	using AvaloniaEdit.Editing;
	using AvaloniaEdit.Rendering;
	using Avalonia;
	using Avalonia.Controls;
	using Avalonia.Controls.Templates;
	using Avalonia.Input;
	using Avalonia.Interactivity;
	using Avalonia.Layout;
	using Avalonia.Markup.Xaml;
	using Avalonia.Media;
	using Avalonia.Media.Imaging;
	using Avalonia.Platform;
	using Avalonia.Styling;
	using ALRATO.MVP;
	using ALRATO.MVP.Views;
	using ALRATO.MVPCommon.ScriptEditor;
	using ALRATO.MVPCommon;

	public class ScriptEditorControlBase : UserControl
	{
		public event ScriptEditorControlNotifyEvent OnScriptChanged;
		public event ScriptEditorControlSelectedTextChanged SelectedTextChanged;
		public event ScriptEditorControlNotifyEvent OnCursorPositionChanged;
		public event ScriptEditorControlCompletionRequest OnCompletionRequest;
		public event ScriptEditorControlCompletionInsertion OnCompletionInsert;


		/// <summary>
		/// Holds the error lines by line index; it is added to the text view's background renderers
		/// once, so SetErrorLine and ClearErrorLines only change its contents and invalidate the
		/// background layer.
		/// </summary>
		private readonly ErrorLineBackgroundRenderer mErrorLinesRenderer;
		/// <summary>
		/// Non-null only while a completion window is open; ShowCompletionWindow refuses to open a
		/// second one, and CompletionWindow_Closed resets this to null.
		/// </summary>
		private CompletionWindow mCompletionWindow;
		/// <summary>
		/// Set on KeyDown when Space is pressed with Control held and cleared on every KeyUp, so
		/// TextArea_TextEntering can tell a Ctrl+Space space from a plain one.
		/// </summary>
		private bool mCtrlSpaceKeyCombinationPressed;
		/// <summary>
		/// The last text typed, kept so that a space right after a comma also opens completion; it
		/// starts empty.
		/// </summary>
		private string mPrevTextEntered;
		protected readonly TextEditor mTextBox;

		#region ContextMenu
		private readonly ContextMenu mEditorContextMenu;
		private readonly MenuItem miCopy;
		private readonly MenuItem miCut;
		private readonly MenuItem miPaste;
		private readonly MenuItem miSelectAll;

		private readonly Separator mSepUndoRedo;
		private readonly MenuItem miUndo;
		private readonly MenuItem miRedo;

		private readonly Separator mSepFind;
		private readonly MenuItem miFind;
		private readonly MenuItem miFindAndReplace;

		private readonly Separator mSepAdvanced;
		private readonly MenuItem miAdvanced;
		private readonly MenuItem miMakeUppercase;
		private readonly MenuItem miMakeLowercase;
		private readonly MenuItem miCommentSelection;
		private readonly MenuItem miUncommentSelection;
		private readonly MenuItem miIncreaseIndent;
		private readonly MenuItem miDecreaseIndent;
		#endregion

		/// <summary>
		/// Inserted at the start of each selected line by CommentSelection_Click and searched for
		/// by UncommentSelection_Click; a derived editor can set another prefix.
		/// </summary>
		public string CommentPrefix { get; set; } = "//";

		public ScriptEditorControlBase()
			: base()
		{
			InitializeComponent();

			#region Initialize control's properties
			mTextBox = this.FindControlEx<TextEditor>("textEditor");
			mTextBox.TextChanged += TextBox_TextChanged;
			mTextBox.TextArea.SelectionChanged += TextArea_SelectionChanged;
			mTextBox.TextArea.Caret.PositionChanged += TextArea_CaretPositionChanged;
			mTextBox.TextArea.KeyDown += TextArea_KeyDown;
			mTextBox.TextArea.TextEntering += TextArea_TextEntering;
			mTextBox.TextArea.TextEntered += TextArea_TextEntered;
			mTextBox.TextArea.KeyUp += TextArea_KeyUp;
			#endregion
			#region Initialize error lines renderer
			mErrorLinesRenderer = new ErrorLineBackgroundRenderer(mTextBox);
			mTextBox.TextArea.TextView.BackgroundRenderers.Add(mErrorLinesRenderer);
			#endregion
			#region Initialize context menu
			mEditorContextMenu = this.FindControlEx<ContextMenu>("editorContextMenu");

			miCopy = this.FindControlEx<MenuItem>("miCopy");
			miCut = this.FindControlEx<MenuItem>("miCut");
			miPaste = this.FindControlEx<MenuItem>("miPaste");
			miSelectAll = this.FindControlEx<MenuItem>("miSelectAll");

			mSepUndoRedo = this.FindControlEx<Separator>("sepUndoRedo");
			miUndo = this.FindControlEx<MenuItem>("miUndo");
			miRedo = this.FindControlEx<MenuItem>("miRedo");

			mSepFind = this.FindControlEx<Separator>("sepFind");
			miFind = this.FindControlEx<MenuItem>("miFind");
			miFindAndReplace = this.FindControlEx<MenuItem>("miFindAndReplace");

			mSepAdvanced = this.FindControlEx<Separator>("sepAdvanced");
			miAdvanced = this.FindControlEx<MenuItem>("miAdvanced");
			miMakeUppercase = this.FindControlEx<MenuItem>("miMakeUppercase");
			miMakeLowercase = this.FindControlEx<MenuItem>("miMakeLowercase");
			miCommentSelection = this.FindControlEx<MenuItem>("miCommentSelection");
			miUncommentSelection = this.FindControlEx<MenuItem>("miUncommentSelection");
			miIncreaseIndent = this.FindControlEx<MenuItem>("miIncreaseIndent");
			miDecreaseIndent = this.FindControlEx<MenuItem>("miDecreaseIndent");
			#endregion
			#region Register additional keybindings

			// Binds each advanced item's own InputGesture on the control, so these shortcuts work
			// without opening the menu; each gesture is read at this point, so it must already be
			// set by the markup.
			AddKeyGesture(miMakeUppercase, MakeUppercase_Click);
			AddKeyGesture(miMakeLowercase, MakeLowercase_Click);
			AddKeyGesture(miCommentSelection, CommentSelection_Click);
			AddKeyGesture(miUncommentSelection, UncommentSelection_Click);
			AddKeyGesture(miIncreaseIndent, IncreaseIndent_Click);
			AddKeyGesture(miDecreaseIndent, DecreaseIndent_Click);

			#endregion

			mPrevTextEntered = string.Empty;
		}

		public void AppendText(string text)
		{
			mTextBox.AppendText(text);
		}

		public void Navigate(int lineIndex, int columnIndex)
		{
			mTextBox.TextArea.Caret.Location = new TextLocation(lineIndex + 1, columnIndex + 1);
		}

		public string ScriptText
		{
			get => mTextBox.Text;
			set
			{
				// Assigning only on a real change keeps an identical string from replacing the
				// document text and raising TextChanged, and with it OnScriptChanged.
				if (mTextBox.Text != value)
					mTextBox.Text = value;
			}
		}

		public bool ReadOnly
		{
			get => mTextBox.IsReadOnly;
			// Goes through the virtual TextBoxSetReadOnly so that menu visibility follows the flag
			// and a derived class can extend what changes with it.
			set => TextBoxSetReadOnly(value);
		}

		public string SelectedText => mTextBox.SelectedText;

		/// <summary>
		/// Converts the selection start offset to a zero-based line index, the same index base that
		/// Navigate and SetErrorLine use.
		/// </summary>
		public int SelectionStartLineIndex => mTextBox.Document.GetLocation(mTextBox.SelectionStart).Line - 1;

		/// <summary>
		/// One indent level made of spaces; with IndentationSize 4 this is four spaces, the unit
		/// that IncreaseIndent_Click inserts and DecreaseIndent_Click removes.
		/// </summary>
		public string IndentationString => new string(' ', mTextBox.Options.IndentationSize);

		public int CursorIndex => mTextBox.CaretOffset;

		public int CursorLineIndex => mTextBox.Document.GetLocation(mTextBox.CaretOffset).Line - 1;

		public int CursorColIndex => mTextBox.Document.GetLocation(mTextBox.CaretOffset).Column - 1;

		public void ScrollUp()
		{
			mTextBox.ScrollToHome();
		}

		public void ScrollDown()
		{
			mTextBox.ScrollToEnd();
		}

		/// <summary>
		/// Focuses the control and then its inner text area, each only if it accepts focus, so
		/// keyboard input lands in the editor itself.
		/// </summary>
		public void SetFocus()
		{
			if (Focusable)
				Focus();

			if (mTextBox.TextArea.Focusable)
				mTextBox.TextArea.Focus();
		}

		public void ClearErrorLines()
		{
			mErrorLinesRenderer.Clear();
			// Invalidating the background layer makes the text view redraw, so cleared or newly
			// added error highlights show at once.
			mTextBox.TextArea.TextView.InvalidateLayer(KnownLayer.Background);
		}

		public virtual void UpdateSyntax()
		{
			mTextBox.TextArea.TextView.Redraw();
		}

		public void SetErrorLine(string errorMessage, int lineIndex)
		{
			mErrorLinesRenderer.AddError(lineIndex, errorMessage);
			mTextBox.TextArea.TextView.InvalidateLayer(KnownLayer.Background);
		}

		public void SelectAll()
		{
			mTextBox.Select(0, mTextBox.Document.TextLength);
		}

		public void SetFont(string fontName, int fontSize)
		{
			mTextBox.FontFamily = new FontFamily(fontName);
			mTextBox.FontSize = fontSize;
		}

		public void AddCustomMenuItem(string caption, ICommand command, KeyGesture keyGesture, IImage image = null, bool addSeparator = false)
		{
			var menuItem = new MenuItem() { Command = command };
			menuItem.Header = caption;
			menuItem.InputGesture = keyGesture;
			// The enabled state is read only once here; EditorContextMenu_Opened evaluates it
			// again each time the menu opens.
			menuItem.IsEnabled = command.CanExecute(null);
			if (image != null)
				menuItem.Icon = new Image() { Source = image };

			// The gesture also becomes a key binding on the control, so the command runs from the
			// keyboard and not only from the menu.
			if(keyGesture != null)
				this.KeyBindings.Add(new KeyBinding() { Command = command, Gesture = keyGesture });

			// The items are inserted in place, so the menu can take any number of them.
			if (addSeparator)
				mEditorContextMenu.Items.Insert(0, new Separator() { Classes = { "menu" } });
			mEditorContextMenu.Items.Insert(0, menuItem);
		}

		#region ContextMenuEvents
		/// <summary>
		/// Refreshes the built-in items first; then each item that carries a Command, such as those
		/// added by AddCustomMenuItem, is shown and enabled only when that command can execute with
		/// a null parameter.
		/// </summary>
		private void EditorContextMenu_Opened(object sender, RoutedEventArgs e)
		{
			EnableContextMenuButtons();

			foreach (var item in (sender as ContextMenu).Items)
			{
				if ((item is MenuItem menuItem) && menuItem.Command != null)
				{
					var visible = menuItem.Command.CanExecute(null);
					menuItem.IsEnabled = visible;
					menuItem.IsVisible = visible;
				}
			}
		}

		/// <summary>
		/// Hides the items that change text when read-only; Copy, Paste, Select All and Find stay
		/// visible, and Paste is disabled instead by EnableContextMenuButtons.
		/// </summary>
		protected virtual void TextBoxSetReadOnly(bool readOnly)
		{
			mTextBox.IsReadOnly = readOnly;

			miFindAndReplace.IsVisible = !readOnly;

			mSepUndoRedo.IsVisible = !readOnly;
			miCut.IsVisible = !readOnly;
			miUndo.IsVisible = !readOnly;
			miRedo.IsVisible = !readOnly;

			mSepAdvanced.IsVisible = !readOnly;
			miAdvanced.IsVisible = !readOnly;
		}
		#endregion

		private void InitializeComponent()
		{
			AvaloniaXamlLoader.Load(this);
		}

		private void TextArea_SelectionChanged(object sender, EventArgs e)
		{
			SelectedTextChanged?.Invoke(this, mTextBox.SelectedText);
		}

		private void TextArea_CaretPositionChanged(object sender, EventArgs e)
		{
			OnCursorPositionChanged?.Invoke(this);
		}

		private void TextBox_TextChanged(object sender, EventArgs e)
		{
			OnScriptChanged?.Invoke(this);
		}

		#region ContextMenuClick
		/// <summary>
		/// Recomputes each built-in item's enabled state from the editor's command routing; editing
		/// items also need the control not to be read-only, and case conversion also needs a
		/// non-empty selection.
		/// </summary>
		private void EnableContextMenuButtons()
		{
			miCopy.IsEnabled = ApplicationCommands.Copy.CanExecute(null, mTextBox.TextArea);
			miCut.IsEnabled = !ReadOnly && ApplicationCommands.Cut.CanExecute(null, mTextBox.TextArea);
			miPaste.IsEnabled = !ReadOnly && ApplicationCommands.Paste.CanExecute(null, mTextBox.TextArea);

			miUndo.IsEnabled = !ReadOnly && mTextBox.CanUndo;
			miRedo.IsEnabled = !ReadOnly && mTextBox.CanRedo;

			miFind.IsEnabled = ApplicationCommands.Find.CanExecute(null, mTextBox.TextArea);;
			miFindAndReplace.IsEnabled = !ReadOnly && ApplicationCommands.Replace.CanExecute(null, mTextBox.TextArea);

			miMakeUppercase.IsEnabled = !ReadOnly && !mTextBox.TextArea.Selection.IsEmpty && AvaloniaEditCommands.ConvertToUppercase.CanExecute(null, mTextBox.TextArea);
			miMakeLowercase.IsEnabled = !ReadOnly && !mTextBox.TextArea.Selection.IsEmpty && AvaloniaEditCommands.ConvertToLowercase.CanExecute(null, mTextBox.TextArea);
			miCommentSelection.IsEnabled = !ReadOnly;
			miUncommentSelection.IsEnabled = !ReadOnly;
			miIncreaseIndent.IsEnabled = !ReadOnly;
			miDecreaseIndent.IsEnabled = !ReadOnly;
		}

		private void Copy_Click(object sender, RoutedEventArgs e)
		{
			mTextBox.Copy();
		}

		private void Cut_Click(object sender, RoutedEventArgs e)
		{
			mTextBox.Cut();
		}

		private void Paste_Click(object sender, RoutedEventArgs e)
		{
			mTextBox.Paste();
		}

		private void SelectAll_Click(object sender, RoutedEventArgs e)
		{
			SelectAll();
		}

		private void Undo_Click(object sender, RoutedEventArgs e)
		{
			mTextBox.Undo();
		}

		private void Redo_Click(object sender, RoutedEventArgs e)
		{
			mTextBox.Redo();
		}

		private void Find_Click(object sender, RoutedEventArgs e)
		{
			if (ApplicationCommands.Find.CanExecute(null, mTextBox.TextArea))
				ApplicationCommands.Find.Execute(null, mTextBox.TextArea);
		}

		private void FindAndReplace_Click(object sender, RoutedEventArgs e)
		{
			if (ApplicationCommands.Replace.CanExecute(null, mTextBox.TextArea))
				ApplicationCommands.Replace.Execute(null, mTextBox.TextArea);
		}

		private void MakeUppercase_Click(object sender, RoutedEventArgs e)
		{
			AvaloniaEditCommands.ConvertToUppercase.Execute(null, mTextBox.TextArea);
		}

		private void MakeLowercase_Click(object sender, RoutedEventArgs e)
		{
			AvaloniaEditCommands.ConvertToLowercase.Execute(null, mTextBox.TextArea);
		}

		private void CommentSelection_Click(object sender, RoutedEventArgs e)
		{
			// TransformSelectedLines calls the delegate for each line the selection touches, or
			// for the caret line when nothing is selected; the prefix goes at the line start,
			// before any indentation.
			EditingCommandHandler.TransformSelectedLines(delegate(TextArea textArea, DocumentLine documentLine)
			{
				var document = textArea.Document;
				document.Insert(documentLine.Offset, CommentPrefix);
			}, mTextBox.TextArea, DefaultSegmentType.CurrentLine);
		}

		private void UncommentSelection_Click(object sender, RoutedEventArgs e)
		{
			EditingCommandHandler.TransformSelectedLines(delegate(TextArea textArea, DocumentLine documentLine)
			{
				var document = textArea.Document;
				string text = document.GetText(documentLine);
				// Only the first occurrence counts, and only when everything before it is
				// whitespace; for example, '    // x' loses the prefix found at index 4, while 'x
				// // y' is left unchanged.
				var index = text.IndexOf(CommentPrefix);
				if (index == -1)
					return;

				for (int i = 0; i < index; i++)
				{
					if (!char.IsWhiteSpace(text[i]))
						return;
				}

				// Removes only the prefix and keeps the leading whitespace, so '  //a' becomes '
				// a'.
				document.Remove(documentLine.Offset + index, CommentPrefix.Length);
			}, mTextBox.TextArea, DefaultSegmentType.CurrentLine);
		}
		
		private void IncreaseIndent_Click(object sender, RoutedEventArgs e)
		{
			EditingCommandHandler.TransformSelectedLines(delegate(TextArea textArea, DocumentLine documentLine)
			{
				var document = textArea.Document;
				document.Insert(documentLine.Offset, IndentationString);
			}, mTextBox.TextArea, DefaultSegmentType.CurrentLine);
		}

		private void DecreaseIndent_Click(object sender, RoutedEventArgs e)
		{
			EditingCommandHandler.TransformSelectedLines(delegate(TextArea textArea, DocumentLine documentLine)
			{
				var document = textArea.Document;
				string text = document.GetText(documentLine);
				string str = IndentationString;

				// Removes one indent level of spaces if the line starts with it, otherwise a
				// single leading tab; a line starting with neither, or with fewer spaces than one
				// level, is left unchanged. With IndentationSize 4, a line of six spaces then x
				// keeps two spaces.
				if (!text.StartsWith(str))
				{
					str = new string('\t', 1);

					if (!text.StartsWith(str))
						return;
				}

				document.Remove(documentLine.Offset, str.Length);
			}, mTextBox.TextArea, DefaultSegmentType.CurrentLine);
		}

		private void GoTo_Click(object sender, RoutedEventArgs e)
		{

		}

		#endregion

		/// <summary>
		/// The binding first refreshes the enabled states, so a shortcut follows the same rules as
		/// the menu, and it calls the click handler with null arguments only when the item is
		/// enabled and visible; a read-only editor therefore ignores these shortcuts.
		/// </summary>
		private void AddKeyGesture(MenuItem menuItem, EventHandler<RoutedEventArgs> click)
		{
			this.KeyBindings.Add(new KeyBinding
			{
				Command = new SimpleCommand(delegate
				{
					EnableContextMenuButtons();

					if ((menuItem.IsEnabled) && (menuItem.IsVisible))
						click(null, null);
				}),
				Gesture = menuItem.InputGesture
			});
		}

		#region Code completion 

		/// <summary>
		/// Runs after the text is inserted: a letter or underscore, or a space typed right after a
		/// comma, asks for completion, while empty input becomes a null char that opens nothing.
		/// </summary>
		private void TextArea_TextEntered(object sender, TextInputEventArgs e)
		{
			if (ReadOnly)
				return;

			char c = e.Text.Length > 0 ? e.Text[0] : '\0';
			if (char.IsLetter(c) || c == '_' || (c == ' ' && mPrevTextEntered == ","))
				ShowCompletionWindow();

			mPrevTextEntered = e.Text;
		}

		/// <summary>
		/// Unhooking the handler and clearing the field lets ShowCompletionWindow open a fresh
		/// window next time.
		/// </summary>
		private void CompletionWindow_Closed(object sender, EventArgs e)
		{
			mCompletionWindow.Closed -= CompletionWindow_Closed;
			mCompletionWindow = null;
		}

		/// <summary>
		/// Asks the host once for the fragment start, the fragment length and the items; nothing
		/// opens while read-only or while a window is already open.
		/// </summary>
		private void ShowCompletionWindow()
		{
			// With no host listening there are no items, as when it hands back none.
			if (ReadOnly || (mCompletionWindow != null) || (OnCompletionRequest == null))
				return;

			int startOffset;
			int fragmentLength;
			ICollection<CompletionItem> items;
			OnCompletionRequest(this, out startOffset, out fragmentLength, out items);

			if ((items == null) || (items.Count == 0))
				return;

			mCompletionWindow = new CompletionWindow(mTextBox.TextArea);
			mCompletionWindow.Width = 300;
			// Filtering narrows the list as the user keeps typing; StartOffset, set below, marks
			// where the replaced fragment begins.
			mCompletionWindow.CompletionList.IsFiltering = true;
			mCompletionWindow.Closed += CompletionWindow_Closed;
			// Each entry shows its kind's image and its text in its kind's colour.
			mCompletionWindow.CompletionList.DataTemplates.Add(new FuncDataTemplate<CompletionData>((data, _) =>
			{
				var text = new TextBlock() { Text = data.Text, VerticalAlignment = VerticalAlignment.Center };
				if (data.ForeColor != null)
					text.Foreground = data.ForeColor;
				return new StackPanel() { Orientation = Orientation.Horizontal, Children = { new Image() { Source = data.Image, Width = 16, Height = 16, Margin = new Thickness(0, 0, 4, 0) }, text } };
			}));

			mCompletionWindow.StartOffset = startOffset;
			var data = mCompletionWindow.CompletionList.CompletionData;

			foreach (var item in items)
			{
				var completionData = CreateCompletionData(item);
				// Each entry reports back through CompletionInsert when it is chosen, so the host
				// decides the final text and range.
				completionData.OnInsert += CompletionInsert;

				data.Add(completionData);
			}

			mCompletionWindow.Show();

			// The host-supplied start and length give the fragment, whose text picks the matching
			// list item once the window is shown.
			var text = mTextBox.Document.GetText(startOffset, fragmentLength);
			mCompletionWindow.CompletionList.SelectItem(text);
		}

		/// <summary>
		/// Passes the caret offset so the host can work out the range around it; the out segment
		/// and text go back to the completion entry that raised OnInsert.
		/// </summary>
		private void CompletionInsert(string completionText, out ISegment fragment, out string insertionText)
		{
			int startOffset;
			int fragmentLength;
			OnCompletionInsert(this, completionText, mTextBox.CaretOffset, out startOffset, out fragmentLength, out insertionText);

			// The host-supplied start and length give the fragment that the item replaces.
			fragment = new SimpleSegment(startOffset, fragmentLength);
		}

		/// <summary>
		/// Turns one host item into a displayable list entry; a derived editor overrides this to
		/// supply its own entries.
		/// </summary>
		protected virtual CompletionData CreateCompletionData(CompletionItem item)
		{
			return null;
		}
		#endregion

		private void TextArea_KeyDown(object sender, KeyEventArgs e)
		{
			// True only while Space is pressed with Control held; any other key press resets it to
			// false.
			mCtrlSpaceKeyCombinationPressed = (e.Key == Key.Space) && ((e.KeyModifiers & KeyModifiers.Control) == KeyModifiers.Control);
		}

		private void TextArea_KeyUp(object sender, KeyEventArgs e)
		{
			mCtrlSpaceKeyCombinationPressed = false;
		}

		private void TextArea_TextEntering(object sender, TextInputEventArgs e)
		{
			if (ReadOnly)
				return;

			// Either a space typed with Ctrl held or the fixed marker text opens completion, and
			// marking the event handled keeps that text out of the document.
			if ((mCtrlSpaceKeyCombinationPressed && (e.Text == " ")) || (e.Text == "<<<NoSQLManager-Show-Competion-Window>>>"))
			{
				ShowCompletionWindow();
				e.Handled = true;
			}
			else if (e.Text.Length > 0 && mCompletionWindow != null)
			{
				if (!char.IsLetterOrDigit(e.Text[0]))
				{
					// Whenever a non-letter is typed while the completion window is open,
					// insert the currently selected element.
					mCompletionWindow.CompletionList.RequestInsertion(e);
				}
			}
		}
	}
}
