/*
 * Defines the table editor window that a presenter drives through methods and controls, and that
 * reports user actions back through events. Columns, indexes and triggers follow one pattern: they
 * are added with a view object, removed and selected by name, and selection changes come back as
 * events that carry the name. The current page is read and set through ActivePage, and a data load
 * is bracketed by StartLoadData and EndLoadData.
 */
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVP.Views.WindowManager;
using System.Collections.Generic;

namespace NoSQLManager.Cassandra.Views
{
	public delegate void TableEditorViewPageChanged();
	/// <summary>
	/// Underlying int values follow declaration order, from Properties at 0 to CQL at 5.
	/// </summary>
	public enum TableEditorViewPage : int
	{
		Properties,
		Columns,
		Indexes,
		Triggers,
		Data,
		CQL
	}
	public delegate void TableEditorViewSelectedColumnChanged(string columnName);
	public delegate void TableEditorViewSelectedIndexChanged(string indexName);
	public delegate void TableEditorViewSelectedTriggerChanged(string triggerName);

	/// <summary>
	/// Name and value both arrive as strings, so option values travel as text whatever their kind.
	/// </summary>
	public delegate void TableEditorViewOptionChanged(string optionName, string newValue);
	public delegate void TableEditorViewOptionValueChangedHandler(string optionName, string value);

	public interface ITableEditorView : IWindowView
	{
		void SetEditMode(bool editMode);
		IButtonViewControl ShowOptions { get; }

		void AddIndex(TableEditorViewIndex index);
		void RemoveIndex(string indexName);
		void SetSelectedIndex(string indexName);

		void AddTrigger(TableEditorViewTrigger trigger);
		void RemoveTrigger(string triggerName);
		void SetSelectedTrigger(string triggerName);

		void SetTriggerSupported(bool triggerSupported);

		void StartLoadData();
		/// <summary>
		/// Ends the load begun by StartLoadData and passes an error message string for its outcome.
		/// </summary>
		void EndLoadData(string errorMessage);

		void AddColumn(TableEditorViewColumn column);
		/// <summary>
		/// The previous name is passed too, because entries are addressed by name and a change may
		/// rename the column.
		/// </summary>
		void ChangeColumn(TableEditorViewColumn column, string oldName);
		void RemoveColumn(string columnName);
		void SetSelectedColumn(string columnName);

		/// <summary>
		/// Whole sequences can be set here, next to the add, change and remove methods that work on
		/// one item.
		/// </summary>
		IEnumerable<TableEditorViewColumn> Columns { get; set; }
		IEnumerable<TableEditorViewIndex> Indexes { get; set; }
		IEnumerable<TableEditorViewTrigger> Triggers { get; set; }
		IEnumerable<TableEditorViewOption> Options { get; set; }

		IButtonViewControl RefreshControl { get; }
		IButtonViewControl ApplyControl { get; }

		IButtonViewControl ExportDataControl { get; }
		IButtonViewControl ImportDataControl { get; }

		IButtonViewControl TruncateTableControl { get; }
		IButtonViewControl DuplicateTableControl { get; }

		IButtonViewControl AddColumnControl { get; }
		/// <summary>
		/// Each column, index and trigger action comes as a pair of button controls, a plain one
		/// and a 2 variant.
		/// </summary>
		IButtonViewControl AddColumnControl2 { get; }
		IButtonViewControl EditColumnControl { get; }
		IButtonViewControl EditColumnControl2 { get; }
		IButtonViewControl DeleteColumnControl { get; }
		IButtonViewControl DeleteColumnControl2 { get; }

		IButtonViewControl AddIndexControl { get; }
		IButtonViewControl AddIndexControl2 { get; }
		IButtonViewControl ViewIndexControl { get; }
		IButtonViewControl ViewIndexControl2 { get; }
		IButtonViewControl DeleteIndexControl { get; }
		IButtonViewControl DeleteIndexControl2 { get; }

		IButtonViewControl AddTriggerControl { get; }
		IButtonViewControl AddTriggerControl2 { get; }
		IButtonViewControl DeleteTriggerControl { get; }
		IButtonViewControl DeleteTriggerControl2 { get; }

		IButtonViewControl AbortDataLoadingControl { get; }
		IButtonViewControl RefreshDataControl { get; }
		INumberViewControl DataLimitControl { get; }

		ITextViewControl TableNameControl { get; }
		ITextViewControl CQLControl { get; }

		IDataEditorView DataEditor { get; }

		TableEditorViewPage ActivePage { get; set; }
		event TableEditorViewPageChanged OnActivePageChanged;
		event TableEditorViewSelectedColumnChanged OnSelectedColumnChanged;
		event TableEditorViewSelectedIndexChanged OnSelectedIndexChanged;
		event TableEditorViewSelectedTriggerChanged OnSelectedTriggerChanged;
		event TableEditorViewOptionChanged OnOptionChanged;
	}
}
