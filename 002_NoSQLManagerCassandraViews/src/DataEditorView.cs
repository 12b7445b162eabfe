/*
 * Declares a data grid's contract: it is given a CassandraDataSet to show and reports row deletes
 * and updates as parallel column-name and value arrays. It also asks for insert, update or delete
 * statements for a batch of rows, each row an object array.
 */
using ALRATO.CassanrdraUtils.Data;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;

namespace NoSQLManager.Cassandra.Views
{
	public delegate void   DataEditorViewRowOperationDelegate(string[] columns, object[] values);
	/// <summary>
	/// Only this row event returns a value, a bool, and isNewRow tells an added row from an edited
	/// one.
	/// </summary>
	public delegate bool   DataEditorViewRowUpdatingDelegate(string[] columns, object[] values, bool isNewRow);
	public delegate void   DataEditorViewRowsOperationDelegate(System.Collections.Generic.IEnumerable<object[]> rowsValues);

	public interface IDataEditorView
	{
		event DataEditorViewRowOperationDelegate RowDeleting;
		event DataEditorViewRowUpdatingDelegate RowUpdating;
		event DataEditorViewRowsOperationDelegate GenerateInsert;
		event DataEditorViewRowsOperationDelegate GenerateUpdate;
		event DataEditorViewRowsOperationDelegate GenerateDelete;
		void SetData(CassandraDataSet dataSet);
		void SetHasTable(bool hasTable);
		bool AllowEdit { get; set; }
		bool HasData { get; }
		IButtonViewControl AddNewRow { get; }
		IButtonViewControl DeleteRow { get; }
		IButtonViewControl ExportData { get; }
	}
}
