/*
 * Defines a window with View and Data pages, a CQL text control, apply and refresh buttons, and
 * data-page controls; a data load is bracketed by StartLoadData and EndLoadData.
 */
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVP.Views.WindowManager;

namespace NoSQLManager.Cassandra.Views
{
	public delegate void ViewEditorViewPageChanged();
	public enum ViewEditorViewPage : int
	{
		View,
		Data
	}


	public interface IViewEditorView : IWindowView
	{
		void StartLoadData();
		/// <summary>
		/// Receives an error message string when the load started by StartLoadData ends.
		/// </summary>
		void EndLoadData(string errorMessage);

		IButtonViewControl ApplyControl { get; }
		IButtonViewControl RefreshControl { get; }

		IButtonViewControl AbortDataLoadingControl { get; }
		IButtonViewControl RefreshDataControl { get; }
		INumberViewControl DataLimitControl { get; }
		IButtonViewControl ExportDataControl { get; }

		ITextViewControl CQLControl { get; }

		IDataEditorView DataEditor { get; }

		ViewEditorViewPage ActivePage { get; set; }
		event ViewEditorViewPageChanged OnActivePageChanged;
	}
}
