/*
 * Defines an editor window with apply, cancel and refresh buttons and a CQL text control.
 */
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVP.Views.WindowManager;

namespace NoSQLManager.Cassandra.Views
{
	public interface IUdfEditorView : IWindowView
	{
		IButtonViewControl ApplyControl { get; }
		IButtonViewControl CancelControl { get; }
		IButtonViewControl RefreshControl { get; }

		ITextViewControl CQLControl { get; }
	}
}
