/*
 * Base contract for script editor windows that hold several script tabs. The presenter reports a
 * run through ExecuteStarted, SetExecuteTime, AppendResult or AppendError and ExecuteCompleted,
 * and manages tabs and favorites by integer id. The view reports edits, tab switches, removals,
 * selection, cursor line and favorite openings through events. For code completion the view raises
 * events whose handlers answer through out parameters.
 */
using System;
using System.Collections.Generic;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVP.Views.WindowManager;
using ALRATO.MVPCommon.ScriptEditor;

namespace ALRATO.MVP.Views
{
	public delegate void ScriptEditorViewScriptValueChangedDelegate(string text);
	public delegate void ScriptEditorViewActiveScriptChangedDelegate(int id);
	public delegate void ScriptEditorViewScriptRemovedDelegate(int id);
	/// <summary>
	/// Carries the selected text and the line index where the selection starts.
	/// </summary>
	public delegate void ScriptEditorViewSelectedTextChangedDelegate(string text, int startLineIndex);
	public delegate void ScriptEditorViewCursorIndexDelegate(int lineIndex);
	public delegate void ScriptEditorViewOpenFavoriteTabDelegate(int id);
	/// <summary>
	/// The handler fills in the start and length of the text fragment to complete and the
	/// completion items to offer.
	/// </summary>
	public delegate void ScriptEditorViewCompletionRequest(out int fragemtStart, out int fragmentLength, out ICollection<CompletionItem> completionList);
	/// <summary>
	/// Given the chosen completion text and the cursor offset, the handler returns the fragment to
	/// replace, as start and length, and the text to insert there.
	/// </summary>
	public delegate void ScriptEditorViewCompletionInsertion(string completionText, int cursorOffset, out int fragmentStart, out int fragmentLength, out string insertionText);

	public interface IScriptEditorViewBase : IWindowView
	{
		IButtonViewControl ExecuteControl { get; }
		IButtonViewControl ExecuteSelectedControl { get; }
		IButtonViewControl ExecuteUnderCursorControl { get; }
		IButtonViewControl AbortControl { get; }
		IButtonViewControl ExecuteFromFileControl { get; }
		IButtonViewControl LoadScriptControl { get; }
		IButtonViewControl SaveScriptControl { get; }
		IButtonViewControl SaveScriptAsControl { get; }
		IButtonViewControl AddScriptControl { get; }
		IButtonViewControl RemoveActiveScriptControl { get; }
		IButtonViewControl AddFavoriteControl { get; }
		IButtonViewControl RemoveFavoriteControl { get; }
		IButtonViewControl ShowOptionsControl { get; }
		ITextViewControl ScriptFileNameControl { get; }
		ICheckViewControl LogToFileControl { get; }
		ITextViewControl LogFileNameControl { get; }
		ICheckViewControl ExecFromFileAbortOnErrorControl { get; }
		ILabelViewControl SaveLogToFileHint { get; }

		void ExecuteStarted(string waitingMsg);
		void SetExecuteTime(TimeSpan time);
		void ExecuteCompleted();
		void AppendResult(string result);
		void AppendError(string error);
		/// <summary>
		/// Ties an error message to a line number of the script.
		/// </summary>
		void SetErrorLine(string error, int lineNumber);
		void SetActiveScript(string text);
		void SetActiveTabId(int id);
		/// <summary>
		/// The id is the same key used by SetActiveTabId, EditTab and RemoveTab and passed back by
		/// ActiveScriptChanged and ScriptRemoved.
		/// </summary>
		void AddTab(int id, string text, string caption, bool isFavorite);
		void RemoveTab(int id);
		void EditTab(int id, string newCaption, bool isFavorite);
		void ShowExecuteFromFileTab(int id);
		void AddFavorite(int id, string caption, string text);
		void RemoveFavorite(int id);
		void SetEditorFont(string fontName, int fontSize);
		int EditorHeight { get; set; }

		event ScriptEditorViewScriptValueChangedDelegate ScriptValueChanged;
		event ScriptEditorViewActiveScriptChangedDelegate ActiveScriptChanged;
		event ScriptEditorViewScriptRemovedDelegate ScriptRemoved;
		event ScriptEditorViewSelectedTextChangedDelegate SelectedTextChanged;
		event ScriptEditorViewCursorIndexDelegate CursorIndexChanged;
		event ScriptEditorViewOpenFavoriteTabDelegate FavoriteTabOpened;
		event ScriptEditorViewCompletionRequest OnCompletionRequest;
        event ScriptEditorViewCompletionInsertion OnCompletionInsert;
	}
}
