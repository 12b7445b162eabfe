/*
 * Declares a dump window with an objects page and a log page. Check controls choose what to write:
 * keyspace create and drop statements, table metadata and data, UDTs, UDFs, aggregates and views.
 * A text control names the output file, and a run is bracketed by StartExecuting and
 * FinishExecuting around AddLogMessage calls.
 */
namespace NoSQLManager.Cassandra.Views
{
	/// <summary>
	/// ObjectsPage is 0 and LogPage is 1 by declaration order.
	/// </summary>
	public enum CQLDumpViewPage
	{
		ObjectsPage,
		LogPage
	}

	public interface ICQLDumpView : ALRATO.MVP.Views.WindowManager.IWindowView
	{
		ALRATO.MVP.Views.ViewControl.IButtonViewControl   ExecuteControl { get; }
		ALRATO.MVP.Views.ViewControl.IButtonViewControl   Execute2Control { get; }
		ALRATO.MVP.Views.ViewControl.IButtonViewControl   AbortControl { get; }
		ALRATO.MVP.Views.ViewControl.IButtonViewControl   PrevControl { get; }
		ALRATO.MVP.Views.ViewControl.ITextViewControl     FileNameControl { get; }
		ALRATO.MVP.Views.ViewControl.ICheckViewControl    OverwriteExisted { get; }

		ALRATO.MVP.Views.ViewControl.ICheckViewControl AddCreateKeyspace { get; }
		ALRATO.MVP.Views.ViewControl.ICheckViewControl AddDropKeyspace { get; }
		ALRATO.MVP.Views.ViewControl.ICheckViewControl DumpTablesMetadata { get; }
		ALRATO.MVP.Views.ViewControl.ICheckViewControl DumpTablesData { get; }
		ALRATO.MVP.Views.ViewControl.ICheckViewControl DumpUDTs { get; }
		ALRATO.MVP.Views.ViewControl.ICheckViewControl DumpUDFs { get; }
		ALRATO.MVP.Views.ViewControl.ICheckViewControl DumpAggregates { get; }
		ALRATO.MVP.Views.ViewControl.ICheckViewControl DumpViews { get; }

		void StartExecuting();
		void AddLogMessage(string message, bool isError);
		void FinishExecuting();
		void SetActivePage(CQLDumpViewPage page);
	}
}
