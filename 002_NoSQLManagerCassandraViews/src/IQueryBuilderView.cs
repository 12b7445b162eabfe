/*
 * Declares the query builder window with a CQL text control, an embedded data editor, a settable
 * active page with a change event, and StartLoadData and EndLoadData around a load.
 */
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVP.Views.WindowManager;

namespace NoSQLManager.Cassandra.Views
{
	public interface IQueryBuilderView : IWindowView
	{
		void StartLoadData();
		void EndLoadData(string errorMessage);
		IButtonViewControl ExecuteControl { get; }
		IButtonViewControl AbortControl { get; }
		ITextViewControl CQLControl { get; }
		IDataEditorView DataEditor { get; }
		QueryBuilderViewPage ActivePage { get; set; }
		event QueryBuilderViewPageChanged OnActivePageChanged;
	}
}
