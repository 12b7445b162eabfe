/*
 * Declares a window that edits CQL text through one text control, with apply, cancel and refresh
 * buttons.
 */
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVP.Views.WindowManager;

namespace NoSQLManager.Cassandra.Views
{
	public interface IAggregateEditorView : IWindowView
	{
		ITextViewControl CQLControl { get; }
		IButtonViewControl ApplyControl { get; }
		IButtonViewControl CancelControl { get; }
		IButtonViewControl RefreshControl { get; }
	}
}
