/*
 * Declares the table copy window: source table, destination server, keyspace and table, and
 * overwrite and thread count options. Labels show connection state, rows copied and speed. A run
 * is bracketed by StartExecuting and FinishExecuting, with log and error messages in between.
 */
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVP.Views.WindowManager;

namespace NoSQLManager.Cassandra.Views
{
	public interface IDuplicateTableView : IWindowView
	{
		void StartExecuting();
		void AddLogMessage(string message, bool isImportant);
		void AddErrorMessage(string message);
		void FinishExecuting();

		IButtonViewControl ExecuteControl { get; }
		IButtonViewControl AbortControl { get; }

		ITextViewControl SourceTableControl { get; }
		IComboEditViewControl DestinationServerControl { get; }
		ILabelViewControl DestinationServerConnectingControl { get; }
		IComboEditViewControl DestinationKeyspaceControl { get; }
		ITextViewControl DestinationTableControl { get; }
		ICheckViewControl OverwriteExistedControl { get; }
		IComboEditViewControl ThreadCountControl { get; }
		ILabelViewControl CopiedRowsControl { get; }
		ILabelViewControl CopySpeedControl { get; }
	}
}
